/*
 * Uses Vectrosity to draw a sight line from the character toward a target, adding one point every
 * 0.1 seconds. When the line is finished, it holds for one second and pops. end destroys the line.
 */
using UnityEngine;
using Vectrosity;

  public class LookingAtState : SKState<CharacterBehaviour>
  {
    private Vector3 origin;
    private Vector3 target;
    /// <summary>
    /// The fixed buffer caps the line at 500 points.
    /// </summary>
    private Vector3[] pathpoints = new Vector3[500];
    private float starttime;
    private float distance;
    private float pointseparation;
    private int index;
    private VectorLine sightline;
    private bool lineDrawn;

    public LookingAtState(GameObject target)
    {
      if (target == null)
      {
        // No target, no line: the state only holds for its last second, then pops.
        this.lineDrawn = true;
      }
      else
      {
        this.target = target.transform.position;
      }
    }

    public LookingAtState(Vector3 target)
    {
      this.target = target;
    }

    public override void begin()
    {
      this.origin = this._machine.context.transform.position;
      this.distance = Vector3.Distance(this.origin, this.target);
      // The first point sits 0.5 units from the origin, and each later point is 1 unit further
      // along.
      this.pointseparation = 0.5f;
      Material material = Resources.Load("Materials/LineMaterial") as Material;
      this.sightline = new VectorLine("sightLine", this.pathpoints, material, 12f, LineType.Continuous);
      this.starttime = Time.time;
    }

    public override void update(float deltaTime)
    {
      if (this.lineDrawn)
      {
        if (Time.time - this.starttime < 1f)
          return;
        this._machine.popState();
      }
      else
      {
        if (Time.time - this.starttime < 0.1f)
          return;

        this.plotPoint();
        this.starttime = Time.time;
      }
    }

    private void plotPoint()
    {
      // This interpolates x and z at the height of the origin. For example, with distance 4 the
      // points fall at 0.5, 1.5, 2.5 and 3.5 units, and the next at 4.5 stops the line.
      float fraction = this.pointseparation / this.distance;
      float x = fraction * this.target.x + (1f - fraction) * this.origin.x;
      float z = fraction * this.target.z + (1f - fraction) * this.origin.z;
      Vector3 point = new Vector3(x, this.origin.y, z);
      ++this.pointseparation;
      // Once a point would pass the target or the buffer is full, the line stops growing and
      // starttime restarts the one-second hold.
      if (Vector3.Distance(this.origin, point) > this.distance || this.index >= 500)
      {
        this.starttime = Time.time;
        this.lineDrawn = true;
      }
      else
      {
        this.pathpoints[this.index++] = point;
        // A line needs two points, so drawing starts with the second.
        if (this.index < 2)
          return;

        // maxDrawIndex limits drawing to the filled part of the array.
        this.sightline.maxDrawIndex = this.index - 1;
        this.sightline.Draw();
        this.sightline.SetTextureScale(1f);
      }
    }

    public override void end()
    {
      VectorLine.Destroy(ref this.sightline);
    }
  }
