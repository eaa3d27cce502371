/*
 * Moves a tiki's spitball projectile. It locks gestures when it starts, moves forward at height
 * 0.5 every physics step, and reacts by tag to whatever trigger it enters. Stop turns it into a
 * gravity-driven solid body that is destroyed after SPITBALLLIFETIME. Cosmetic fireballs ignore
 * contacts and are destroyed after 1.5 seconds. starttime, timefrozen and elapsedtime together
 * leave time spent frozen out of both lifetimes.
 */
using UnityEngine;

public class TikiSpitballBehaviour : ItemBehaviour {

  float starttime;
  float timefrozen;
  float elapsedtime;
  
  
  public enum SpitballState {
    flying,
    stopped
  };
  public enum TikiSpitballType {
    spirit,
    fire
  };

  private bool b_cosmeticFireball = false;
  
  public GameObject spawningTiki;
  public int m_numberofFiresLit = 0;

  public SpitballState state = SpitballState.flying;
  public TikiSpitballType type = TikiSpitballType.spirit;

  public override void Start() {
    base.Start();
    GameManager.instance.level.lockGestures(gameObject);
  }
  
  private void MoveForward() {
    // The goal stays two units ahead each step, so the ball advances a steady 5 units per second,
    // held at height 0.5.
    int lengthtomove = 2;
    Vector3 raydirection = transform.forward;
    Vector3 goaldestination = transform.position + raydirection.normalized * lengthtomove;
    goaldestination.y = 0.5f;
    Vector3 newposition = Vector3.MoveTowards(transform.position, goaldestination, 5 * Time.deltaTime);
    transform.rigidbody.MovePosition(newposition);
  }
  
  public override void FixedUpdate() 
  {
    if (FROZEN)
    {
      // While frozen, timefrozen absorbs the passing time. For example, with a start at 10 and
      // freezing at 12, by time 15 timefrozen is 3, so after unfreezing elapsedtime resumes near
      // 2.
      timefrozen = Time.time - starttime - elapsedtime;
      return; 
    }

    base.FixedUpdate();
    
    if(state == SpitballState.stopped) {
      elapsedtime = Time.time - starttime - timefrozen;
      if(elapsedtime >= GLOBALS.SPITBALLLIFETIME) {
        Destroy(gameObject);
      }
    }
    else if (b_cosmeticFireball) {
      MoveForward();
      elapsedtime = Time.time - starttime - timefrozen;
      if(elapsedtime >= 1.5f) {
        GameManager.instance.level.unlockGestures(gameObject);
        Destroy(gameObject);
      }
    }

    else {
      MoveForward();
    }
  }
  
  public override void OnTriggerEnter(Collider collision) 
  {
    // Stopped balls and cosmetic fireballs ignore every trigger contact.
    if(state == SpitballState.stopped || b_cosmeticFireball) 
      return;
    
    switch(collision.gameObject.tag) 
    {
    case "character":
      // Grandpa is hit only when the current level's first entry is not 5; other characters let
      // the ball pass through.
      if(collision.name == "Grandpa" && GameManager.instance.currentLevel[0] != 5 ) 
	  {
		if( state != SpitballState.stopped)
		{
			collision.GetComponent<CharacterBehaviour>().GetHitByTikiSpitball(this);
			Stop();
		}
      }
	    break;
	    
    case "light":
      LightBehaviour lightextinguished = collision.GetComponent<LightBehaviour>();
      // A fire ball lights an unlit light and keeps flying, so one shot can light several fires.
      if(type == TikiSpitballType.fire && !lightextinguished.isLit()) {
        collision.GetComponent<LightBehaviour>().ToggleLight(true);
        m_numberofFiresLit++;
        GameEventManager.TriggerFireballLitFire(this);
      }
      break;
      
    case "reflectingobject":
      Vector3 newdirection = collision.GetComponent<ReflectingObjectBehaviour>().GetReflectionVector(gameObject);
      // A zero reflection vector stops the ball. Otherwise the ball is moved to the reflector's
      // centre and sent off in the new direction.
      if(newdirection == Vector3.zero) {
        Stop();
      }
      else {
        transform.position = collision.transform.position;
        transform.forward = newdirection;
        collision.GetComponent<ReflectingObjectBehaviour>().PlayAnimation("reflect");
        
        if(type == TikiSpitballType.fire) {
          GameManager.instance.PlayClip(GLOBALS.SPITBALLFIRECRUMBLECLIP);
        }
        else {
          GameManager.instance.PlayClip(GLOBALS.SPITBALLSPIRITCRUMBLECLIP);
        }
      }
      break;
      
    case "chimney":
      Stop();
      collision.gameObject.GetComponent<ChimneyBehaviour>().MakeGoonPeekOut();
      break;
      
    case "wall":
    case "flimsywall":
      if(state != SpitballState.stopped)
        Stop();
      break;
      
    case "punchbowl":
      PunchbowlBehaviour punchbowl = collision.GetComponent<PunchbowlBehaviour>();
      // A poisoned punchbowl is lit without stopping the ball, while a clean one stops it.
      if(punchbowl.IsPoisoned())
      {
        if(!punchbowl.IsOnFire())
        {
          punchbowl.SetOnFire(true);
          m_numberofFiresLit++;
          GameEventManager.TriggerLightOn(punchbowl);
          GameEventManager.TriggerFireballLitFire(this);
        }
      }
      else
      {
        Stop();
      }
      break;
      
    case "tiki":
      // The instance ID comparison keeps a ball from lighting the tiki that spat it.
      if(type == TikiSpitballType.fire && collision.transform.GetInstanceID() != spawningTiki.transform.GetInstanceID()) {
        TikiBehaviour tiki = collision.GetComponent<TikiBehaviour>();
        tiki.GetHitByFlamingArrow();
        m_numberofFiresLit++;
        GameEventManager.TriggerFireballLitFire(this);
        Stop();
      }
      break;
    
    case "powderkeg":
      if(type == TikiSpitballType.fire) {
        collision.GetComponent<PowderkegBehaviour>().Explode();
      }
      // A powder keg always stops the ball, but only a fire ball makes it explode.
      Stop();
      break;

    default:
        break;
     }
  }
  
  public void Stop() {
    if(type == TikiSpitballType.fire) {
      GameManager.instance.PlayClip(GLOBALS.SPITBALLFIRECRUMBLECLIP);
    }
    else {
      GameManager.instance.PlayClip(GLOBALS.SPITBALLSPIRITCRUMBLECLIP);
    }
    state = SpitballState.stopped;
    // Stop restarts the lifetime clock, and the trigger is turned off so the ball lands and rests
    // as a solid body.
    starttime = Time.time;
    timefrozen = 0;
    rigidbody.constraints = RigidbodyConstraints.None;
    rigidbody.useGravity = true;
    collider.isTrigger = false;
    GameManager.instance.level.unlockGestures(gameObject);
  }
  
  public void RedirectTo(Vector3 newDirection) 
  {
    transform.LookAt(transform.position + newDirection);
  }
  
  public void SetCosmeticFireball() {
    type = TikiSpitballType.fire;
    transform.Find("SpiritSpitBall").gameObject.SetActive(false);
    base.SetOnFire(true);
    b_cosmeticFireball = true;
    
    
    // The clock starts here so the 1.5-second cosmetic lifetime counts from setup.
    starttime = Time.time;
  }
  
  public override void SetOnFire(bool isOn) {
    type = TikiSpitballType.fire;
    transform.Find("SpiritSpitBall").gameObject.SetActive(false);
    base.SetOnFire(isOn);
  }
}
