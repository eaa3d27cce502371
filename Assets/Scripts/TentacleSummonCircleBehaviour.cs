/*
 * Drives the marker that shows where a tentacle will strike. It spins every physics step while
 * passing through Growing, then Moving, then Waiting: it scales up to MaxSize at the tentacle's
 * floor position, slides to Target, and then tells the parent tentacle to slam. Die, also reached
 * through ParentTentacleReadyToSlam, switches it to Shrinking. Once the scale reaches zero it
 * clears the parent's summonCircle reference so the tentacle can spawn a new marker, then destroys
 * itself. State starts as Growing, the enum's first value.
 */
using UnityEngine;

public class TentacleSummonCircleBehaviour : ItemBehaviour
{
  public enum SummonState
  {
    Growing,
    Moving,
    Shrinking,
    Waiting
  };

  [HideInInspector]
  public Vector3            Target      { get; set; }
  [HideInInspector]
  public SummonState        State       { get; protected set; }
  [HideInInspector]
  public TentacleSlammingBehaviour    ParentTentacle  { get; set; }

  private readonly float    GrowSpeedPerSec   = 0.5f;
  private readonly float    RotateSpeedPerSec = 60.0f;
  private readonly float    PosY              = 0.01f;

  private readonly Vector3  MaxSize           = new Vector3(0.15f, 0.15f, 0.15f);

  public override void FixedUpdate()
  {
    FixedUpdateRotating();

    switch (State)
    {
      case SummonState.Growing:
        FixedUpdateGrowing();
        break;
      case SummonState.Moving:
        FixedUpdateMoving();
        break;
      case SummonState.Shrinking:
        FixedUpdateShrinking();
        break;
      case SummonState.Waiting:
        break;
    }
  }

  /// <summary>
  /// Called right after instantiation; the marker starts under the tentacle, at the same fixed
  /// height used for the target.
  /// </summary>
  public void Init(TentacleSlammingBehaviour parentTentacle, Vector3 target)
  {
    ParentTentacle = parentTentacle;
    Target = target;

    Vector3 parentPos = parentTentacle.transform.position;
    transform.position = new Vector3(parentPos.x, PosY, parentPos.z);
  }

  private void FixedUpdateRotating()
  {
    float deltaYAngle = (RotateSpeedPerSec * Time.fixedDeltaTime);
    transform.Rotate(Vector3.up, deltaYAngle);
  }

  private void FixedUpdateGrowing()
  {
    // At 0.5 scale units per second, growing from zero to 0.15 takes 0.3 seconds.
    float percentagePerFrame = Time.fixedDeltaTime * GrowSpeedPerSec;
    transform.localScale = Vector3.MoveTowards(transform.localScale, MaxSize, percentagePerFrame);

    if (Vector3.Distance(transform.localScale, MaxSize) <= 0.001f)
    {
      State = SummonState.Moving;
    }
  }

  private void FixedUpdateMoving()
  {
    float movAmountPerFrame = Time.fixedDeltaTime * m_movingSpeed;
    transform.position = Vector3.MoveTowards(transform.position, Target, movAmountPerFrame);

    // The callback fires once, because the state leaves Moving in the same step.
    if (Vector3.Distance(transform.position, Target) <= 0.001f)
    {
      ParentTentacle.SummoningCircleReadyForSlam();
      State = SummonState.Waiting;
    }
  }

  private void FixedUpdateShrinking()
  {
    float percentagePerFrame = Time.fixedDeltaTime * GrowSpeedPerSec;
    transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, percentagePerFrame);

    if (Vector3.Distance(transform.localScale, Vector3.zero) <= 0.001f)
    {
      // The parent reference is cleared before destruction, since the tentacle's Wait checks it to
      // decide whether to spawn a new circle.
      ParentTentacle.summonCircle = null;
      Destroy(gameObject);
    }
  }

  // ------------------------------------------------------------------------
  //  EVENTS
  // ------------------------------------------------------------------------
  public void Die()
  {
    State = SummonState.Shrinking;
  }

  public void ParentTentacleReadyToSlam()
  {
    Die();
  }
}
