/*
 * Snaps the character in place and plays "Cracker" with text and sound. After the duration it
 * pops. end checks whether the target is within 1.5 units on the ground plane and, if so, calls
 * SetCracker on its VaseBehaviour or RatBehaviour, chosen by tag.
 */
using UnityEngine;

  public class BratCrackerState : SKState<CharacterBehaviour>
  {
    private float duration;
    private float starttime;
    private GameObject target;

    public BratCrackerState(GameObject target)
    {
      this.target = target;
      this.animation = "Cracker";
      this.duration = 2.3f;
    }

    public override void begin()
    {
      // The clamp keeps the wait at 0.25 seconds or more even if duration were set lower. With the
      // constructor's 2.3 it has no effect.
      this.duration = Mathf.Max(0.25f, this.duration);
      this._machine.context.snapToAngle();
      this._machine.context.snapToGrid();
      this._machine.context.PlayBeatAnimation(this.animation);
      this.starttime = Time.time;
      this._machine.context.DisplayFloatingText("FT_CRACKER");
      this._machine.context.PlaySoundClip("_Cracker", false);
    }

    public override void update(float deltaTime)
    {
      if (Time.time - this.starttime < this.duration)
        return;

      this._machine.popState();
    }

    public override void end()
    {
      // Height is ignored. For example, offsets of 1 in x and 1 in z give about 1.41, which passes
      // the 1.5 limit.
      if (this.distanceTo(this.target) < 1.5f)
      {
        this._machine.context.PlaySoundClip("_Cracker", false);
        // Any other tag still plays the sound but affects nothing.
        switch (this.target.tag)
        {
          case "vase":
            this.target.GetComponent<VaseBehaviour>().SetCracker();
            break;
          case "rat":
            this.target.GetComponent<RatBehaviour>().SetCracker();
            break;
        }
      }
      else
      {
        Debug.LogError("We didn't successfully cracker anything");
      }
    }

    public float distanceTo(GameObject item)
    {
      Vector3 ownPosition = this._machine.context.transform.position;
      Vector3 itemPosition = item.transform.position;
      return Vector3.Distance(new Vector3(ownPosition.x, 0.0f, ownPosition.z), new Vector3(itemPosition.x, 0.0f, itemPosition.z));
    }
  }
