/*
 * Runs a tiki totem that spits a spitball when tapped and lights one more of its four flames each
 * time a flaming arrow hits it, then turns 180 degrees. A stopwatch-driven state machine in
 * FixedUpdate ends spitting after the spit duration and starts the turn after the hit animation.
 * Turning rotates each step until within a degree of the goal, then snaps to a multiple of 90 and
 * unlocks gestures. Once more than three flames are lit, or when shootsFire is set, its spitballs
 * are set on fire. GetTikiAngry lights every remaining flame and then spits a cosmetic fireball
 * every second.
 */
using UnityEngine;

public class TikiBehaviour : ItemBehaviour {

  /// <summary>
  /// Hierarchy paths to the flame objects, walked one segment at a time from this transform by
  /// ToggleFlame.
  /// </summary>
  string _FLAMEPATH1 = "tiki/root/hip1/spine/joint11/joint12/joint13/Fire1";
  string _FLAMEPATH2 = "tiki/root/hip1/spine/joint14/joint15/joint16/Fire2";
  string _FLAMEPATH3 = "tiki/root/hip1/spine/neck/jaw/bottom_lip/Fire3";
  string _FLAMEPATH4 = "tiki/base/Fire4";
  int m_maxFires = 4;
  public int m_timesSetOnFire = 0;
  StopWatch m_stopwatch = new StopWatch();
  
  public enum TikiState {
    idle,
    hitwithfire,
    turning,
    spitting,
    exploding,
    exploded
  };
  
  public TikiState state = TikiState.idle;
  float m_initialRotation;
  float m_goalRotation;
  
  public bool shootsFire;
  
  public override void Start() {
    base.Start();
    m_initialRotation = transform.eulerAngles.y;
    SetInitialFlames();
  }
  
  public void SetInitialFlames() {
    // Counts outside 1 to 4 show no flames; a count of 3, for example, lights Fire3, Fire2 and
    // Fire1.
    if(m_timesSetOnFire < 1 || m_timesSetOnFire > 4)
      return;
    if(m_timesSetOnFire >= 4)
      ToggleFlame(_FLAMEPATH4, true);
    if(m_timesSetOnFire >= 3)
      ToggleFlame(_FLAMEPATH3, true);
    if(m_timesSetOnFire >= 2)
      ToggleFlame(_FLAMEPATH2, true);
    ToggleFlame(_FLAMEPATH1, true);
  }
  // spit out a fireball
  public override void OnTap() 
  {
    // A tap works only once the level's ghost level reaches this item's Level and the tiki is
    // idle.
    if(GameManager.instance.level.ghostLevel < Level || state != TikiState.idle )
      return;
    
    DoTapGhostParticles();
    Spit();
  }
  
  private void Spit() 
  {
    state = TikiState.spitting;
    PlayAnimation("spitting", GLOBALS.TIKISPITDURATION);
    m_stopwatch.Start();
    
    // The spitball spawns half a unit in front of the tiki, at height 0.5, facing the tiki's way.
    Vector3 spawnposition = new Vector3(transform.position.x, 0.5f, transform.position.z);
    Vector3 raydirection = transform.forward;
    float range = 0.5f;
    spawnposition = spawnposition + raydirection.normalized * range;
    GameObject spitball = GameManager.instance.level.SpawnItem("Spitball", spawnposition, "Spitball");
    spitball.transform.rotation = transform.rotation;
    spitball.GetComponent<TikiSpitballBehaviour>().spawningTiki = gameObject;
    
    if(m_timesSetOnFire > 3 || shootsFire) {
      GameManager.instance.PlayClip(GLOBALS.TIKIFIRESPITCLIP);
      spitball.GetComponent<TikiSpitballBehaviour>().SetOnFire(true);
    }
    else {
      GameManager.instance.PlayClip(GLOBALS.TIKISPIRITSPITCLIP);
    }
  }
  
  private void SpitRandomFireball()
  {
    Vector3 spawnposition = new Vector3(transform.position.x, 0.5f, transform.position.z);
    Vector3 raydirection = transform.forward;
    float range = 0.5f;
    spawnposition = spawnposition + raydirection.normalized * range;
    GameObject spitball = GameManager.instance.level.SpawnItem("Spitball", spawnposition, "Spitball");
    // The cosmetic fireball gets a random yaw from 0 to 359 degrees.
    spitball.transform.localEulerAngles = new Vector3(0, Random.Range(0f, 359f), 0);
    spitball.GetComponent<TikiSpitballBehaviour>().spawningTiki = gameObject;
    spitball.GetComponent<TikiSpitballBehaviour>().SetCosmeticFireball();
  }
  
  public void GetHitByFlamingArrow() 
  {
    // Hits while spitting or exploding are ignored; gestures stay locked until the turn ends.
    if(state == TikiState.spitting || state == TikiState.exploding) 
      return;
    
    GameManager.instance.level.lockGestures(gameObject);
    PlayAnimation("lighting", GLOBALS.TIKIGETTINGHITDURATION);
    GameManager.instance.PlayClip(GLOBALS.TIKIROTATECLIP);
    state = TikiState.hitwithfire;
    m_stopwatch.Start();
    ToggleNewFlame();
  }
  
  /// <summary>
  /// Every path segment must exist under the previous one; only the last segment's object is
  /// switched on or off.
  /// </summary>
  private void ToggleFlame( string path, bool toggle ) {
    string[] tokens = path.Split('/');
    int count = 0;
    Transform trans = transform;
    foreach(string s in tokens) {
      count++;
      if(count >= tokens.Length) {
        trans.Find(s).gameObject.SetActive(toggle);
      }
      else {
        trans = trans.Find(s);
      }
    }
  }
  
  private void ToggleNewFlame() {
    // The fourth and any later lighting fall through to the default case and reuse Fire4; reaching
    // m_maxFires also plays the final light-on clip.
    m_timesSetOnFire++;
    if(m_timesSetOnFire >= m_maxFires) {
      GameManager.instance.PlayClip(GLOBALS.TIKIFINALLIGHTONCLIP);
    }
    else {
      GameManager.instance.PlayClip(GLOBALS.TIKILIGHTONCLIP);
    }
    switch(m_timesSetOnFire) {
      case 1:
        ToggleFlame(_FLAMEPATH1, true);
        break;
      case 2:
        ToggleFlame(_FLAMEPATH2, true);
        break;
      case 3:
        ToggleFlame(_FLAMEPATH3, true);
        break;
      default:
        ToggleFlame(_FLAMEPATH4, true);
        break;
    }
  }
  
  private void UpdateRotation() {
    if(state == TikiState.turning) {
      transform.Rotate(new Vector3(0, GLOBALS.TIKITURNSPEED, 0));
      
      float currentyaw = transform.eulerAngles.y;
      // The goal is always in 0 to 360, matching eulerAngles.y. For example, an initial yaw of 270
      // gives 450, which is wrapped to a goal of 90.
      if(Mathf.Abs(currentyaw - m_goalRotation) < 1) {
        state = TikiState.idle;
        stopAnimation();
        PlayAnimation("idle", -1, true, 1f);
        
        // Snapping removes the drift left by the one-degree tolerance; a yaw of 269.6, for
        // example, becomes 270.
        transform.eulerAngles = new Vector3(0, Mathf.Round(currentyaw / 90) * 90 , 0);
        m_initialRotation = transform.eulerAngles.y;
        
        GameManager.instance.level.unlockGestures(gameObject);
      }
    }
  }
  
  // get scared and boom
  public void GetTikiAngry()
  {
    // Each remaining flame is lit through ToggleNewFlame, so each one also plays its light-on
    // clip.
    if(m_timesSetOnFire < m_maxFires) {
      while(m_timesSetOnFire < m_maxFires) {
        ToggleNewFlame();
      }
    }
    
    state = TikiState.exploding;
    PlayAnimation("angry");
    GameManager.instance.PlayClip(GLOBALS.TIKIFINALFIRELOOP, true);
    m_stopwatch.Start();
  }
  
  private void ScareActors()
  {
    GameEventManager.TriggerTikiScare(this);
  }
  
  public override void StartFinalScareSwirl(float height)
  {}
  
  public override void FixedUpdate() 
  {
    base.FixedUpdate();
    
    m_stopwatch.Update();
    
    switch(state) {
      case TikiState.spitting:
        if(m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.TIKISPITDURATION) {
          state = TikiState.idle;
          GameManager.instance.level.unlockGestures(gameObject);
        }
        break;
      
      case TikiState.hitwithfire:
        if(m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.TIKIGETTINGHITDURATION) {
          PlayAnimation("rotating");
          m_goalRotation = m_initialRotation + 180;

          while(m_goalRotation >= 360) {
            m_goalRotation -= 360;
          }

          state = TikiState.turning;
        }
        break;
      
      case TikiState.turning:
        UpdateRotation();
        break;

      case TikiState.exploding:
        // Every second the fire loop's sound channel is culled, a cosmetic fireball is spat, and
        // the stopwatch restarts.
        if(m_stopwatch.RetrieveTimeElapsed() >= 1f)
        {
          GameManager.instance.CullSoundChannel(GLOBALS.TIKIFINALFIRELOOP);
          SpitRandomFireball();
          m_stopwatch.Start();
        }
        break;
      default:
        break;
    }
  }
}
