/*
 * A tappable character that speaks once the level's ghost level reaches its Level. On each tap it
 * plays a Talking animation and a random voice clip chosen by species, then passes its queue of
 * dialogue lines to GameManager.ShowTalkie. The lines are loaded when the LevelLanguageLoaded
 * event fires. A TalkieStop event returns it to Idle. A random delay of up to one second, drawn in
 * Start, staggers the first Idle animation across instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TalkieBehaviour : ItemBehaviour
{
	public enum TalkieType {
		raven=0,
		moose,
		cat,
		gargoyle
	};
	public int index;
	public TalkieType type;
    StopWatch m_watch = new StopWatch();
    /// <summary>
    /// ReadFile only adds to this queue, and OnTap passes the same queue object to ShowTalkie.
    /// </summary>
    private Queue<string> messageQueue = new Queue<string>();
    public Talkie.Portrait portrait = Talkie.Portrait.MOOSE;
    public string talkieName = string.Empty;
    /// <summary>
    /// Seconds, from [0, 1], that FixedUpdate waits before the first Idle play.
    /// </summary>
    private float m_idleanimationrandomstarttime;
    /// <summary>
    /// Once this is set, FixedUpdate stops ticking m_watch and does only the base work.
    /// </summary>
    private bool b_startedIdleAnimation;

    #region Event Subscription
    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.TalkieStop += HandleTalkieStop;
        GameEventManager.LevelLanguageLoaded += HandleLevelLanguageLoaded;
    }
    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.TalkieStop -= HandleTalkieStop;
        GameEventManager.LevelLanguageLoaded -= HandleLevelLanguageLoaded;
    }
    private void HandleLevelLanguageLoaded()
    {
        ReadFile();
    }
    #endregion

    public override void HandleGhostLeveled()
    {
        // Uses the same threshold as OnTap, so the clickable highlight appears exactly when taps
        // start to work.
        if (GameManager.instance.level.ghostLevel >= Level)
        {
            ShowClickableEffect(true);
        }
    }

	// Use this for initialization
	public override void Start ()
	{
        base.Start();
        m_watch.Start(false);
        m_idleanimationrandomstarttime = Random.Range(0f, 1f);
	}
    private void ReadFile()
    {
        // Enum-to-string gives the member name, so portrait MOOSE with index 2 looks up
        // "_TALKIE_MOOSE_2_".
        string talkietext = GameManager.instance.level.GetLevelText("_TALKIE_"+portrait+"_"+index+"_");
        // "A//B////C" gives A, B and C, because empty pieces are dropped. An empty text adds
        // nothing, and OnTap then skips the dialogue.
        string[] messages = talkietext.Split(new string[] { "//" }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string message in messages)
        {
            messageQueue.Enqueue(message);
        }
    }
    public void HandleTalkieStop()
    {
        this.stopAnimation();
        this.PlayAnimation("Idle");
    }
    public void DoTalkieSound(){
        // Random.Range on ints excludes its maximum, so this picks suffix 1 to 3. The moose case
        // lowers the count to 2, giving suffix 1 or 2.
        int numberOfTalkieSoundVariations = 3;
        switch (type) {
        case TalkieType.raven: GameManager.instance.PlayClip(GLOBALS.TALKIERAVENSPEECHCLIP+Random.Range(1, numberOfTalkieSoundVariations+1) ,false); break;
        case TalkieType.moose: numberOfTalkieSoundVariations = 2; GameManager.instance.PlayClip(GLOBALS.TALKIEMOOSESPEECHCLIP+Random.Range(1, numberOfTalkieSoundVariations+1) ,false); break;
        case TalkieType.cat: GameManager.instance.PlayClip(GLOBALS.TALKIECATSPEECHCLIP+Random.Range(1, numberOfTalkieSoundVariations+1) ,false); break;
        case TalkieType.gargoyle: GameManager.instance.PlayClip(GLOBALS.TALKIEGARGOYLESPEECHCLIP+Random.Range(1, numberOfTalkieSoundVariations+1) ,false); break;
        }
    }
	public override void OnTap ()
	{
		// Below the required ghost level, a tap does nothing at all: no particles and no
		// animation.
		if(GameManager.instance.level.ghostLevel < Level)
			return;
		DoTapGhostParticles();
		
        this.stopAnimation();
        // The Talking animation starts even with an empty queue. Only the sound and the dialogue
        // need queued messages.
        this.PlayAnimation("Talking", -1f, true);
        
		if (messageQueue.Count > 0) {
            DoTalkieSound();
            GameManager.instance.ShowTalkie(this.gameObject, talkieName, messageQueue, portrait);
		}
	}

	public override void FixedUpdate () {
        base.FixedUpdate();
        if (b_startedIdleAnimation) return;
        m_watch.Update();
        if (m_watch.RetrieveTimeElapsed() >= m_idleanimationrandomstarttime)
		{
            b_startedIdleAnimation = true;
            this.PlayAnimation("Idle");
		}
	}
}
