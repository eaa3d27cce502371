/*
 * Slides a vanity when a bumper or a curtained window pushes it, and scares Mom if she is idle
 * nearby. It stops at the first trigger contact other than a carpet or curtained window, then
 * rescans the graph, snaps to the grid, resets its anchor and raises an event.
 */
using UnityEngine;

public class VanityBehaviour : ItemBehaviour {
  
  public enum VanityState {
    idle,
    moving
  };

  public VanityState state = VanityState.idle;
  public float m_vanitySlideSpeed = 1;
  
  public override void HandleBumper(ItemBehaviour item)
  {
    if(!b_isMovable)
      return;
      
    BumperBehaviour bumper = item.gameObject.GetComponent<BumperBehaviour>();
    
    // The push works only when the bumper's hit zone is within 0.5 units; the vanity then slides
    // along the bumper's facing.
    if(DistanceTo(bumper.hitzone) <= 0.5f) {
      StartSliding((bumper.transform.forward.normalized * m_vanitySlideSpeed ));
      if(GameManager.instance.level.levelcharacters.ContainsKey("Mom")) {
        CharacterBehaviour momchar = GameManager.instance.level.levelcharacters["Mom"];
        Debug.Log(momchar.distanceTo(gameObject));
        // If Mom is still idle within 1.1 units after sliding starts, she is scared directly and
        // the chest-sliding scare event is raised.
        if(momchar.distanceTo(gameObject) <= 1.1f && momchar.GetState() == "IdleState" ) {
          momchar._machine.changeState<ScaredState>(new object[] {"Scared", true, 3f});

          GameEventManager.TriggerCharScaredByChestSliding( 
                                                           momchar );
        }
      }
    }
  }
  
  public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit) 
  {
    // The window pushes the vanity only when the two are within 0.5 units on either the z axis or
    // the x axis.
    if(Mathf.Abs(transform.position.z - item.transform.position.z) <= 0.5f || Mathf.Abs(transform.position.x - item.transform.position.x) <= 0.5f)
      StartSliding((item.transform.forward.normalized * m_vanitySlideSpeed));
  }
  
  
  public void StartSliding(Vector3 velocityVector)
  {
    state = VanityState.moving;
    // The rigidbody is made non-kinematic so the assigned velocity actually moves it.
    rigidbody.isKinematic = false;
    rigidbody.velocity = velocityVector;
    
    b_isMoving = true;

    if(GameManager.instance.level.levelcharacters.ContainsKey("Mom")) {
      CharacterBehaviour momchar = GameManager.instance.level.levelcharacters["Mom"];
      if(momchar.distanceTo(gameObject) <= 1  && momchar.GetState() == "IdleState") {
        // Mom within one unit is first surprised, and a queued scared state follows.
        momchar._machine.changeState<SurprisedState>(new object[] {3f});
        momchar._machine.AddToQueue<ScaredState>(new object[] {"Scared", true, 3f});
      }
    }
  }

  public void StopSliding()
  {
    state = VanityState.idle;
    rigidbody.velocity = Vector3.zero;
    BuildGraph.instance.DynamicScan();
    b_isMoving = false;
    snapToGrid();
    SetAnchorPosition();

    GameEventManager.TriggerSlidingItemHasStopped(this);
  }

  public override void OnTriggerEnter(Collider collider) 
  {
    // Carpets and curtained windows are slid across; any other trigger ends a slide in progress.
    switch(collider.tag) 
    {
    case "carpet":
    case "curtainedwindow":    
      break;

    default: 
      if(state == VanityState.moving)
        StopSliding();
      break;
    }
  }
  
  public override void ShowClickableEffect(bool clickable) {
  }
}
