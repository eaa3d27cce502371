/*
 * Wraps one AudioSource as a channel, either music or an effects channel from the GameManager's
 * pool. PlayClip loads a clip from Resources/Audio and returns its length. When an effects clip
 * finishes or is stopped, the channel clears its clip and rejoins the unused list. Pause events
 * pause and resume the source, and setting pitching starts a pitch ramp that Update advances.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundChannelBehaviour : MonoBehaviour {

    public bool _MusicSource;

    public bool _pitching = false;
    private bool b_paused = false;

    private bool _ramping = false;
    private float starttime;

    private bool b_isPlaying = false;
    private AudioSource source;

    public bool isPlaying
    {
        get { return b_isPlaying; }
    }

    void Start()
    {
        source = transform.gameObject.GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        GameEventManager.GamePauseEvent += HandleGamePauseEvent;
        GameEventManager.GameUnPauseEvent += HandleGameUnPauseEvent;
    }
    
    void OnDisable()
    {
        GameEventManager.GamePauseEvent -= HandleGamePauseEvent;
        GameEventManager.GameUnPauseEvent -= HandleGameUnPauseEvent;
    }

    void HandleGameUnPauseEvent()
    {
        b_paused = false;
        source.Play();
    }

    void HandleGamePauseEvent()
    {
        b_paused = true;
        source.Pause();
    }

    public float PlayClip(string clipname, bool loop)
    {
        // Returns 0 without playing when the matching sound or music setting is off.
        if ((!GameManager.instance.SOUND_ACTIVE && !_MusicSource) || (!GameManager.instance.MUSIC_ACTIVE && _MusicSource))
            return 0.0f;

        AudioSource audioSource = transform.gameObject.GetComponent<AudioSource>();

        // A busy channel returns -1 rather than interrupting its clip, which callers can tell
        // apart from the 0 of a disabled or missing clip.
        if (audioSource.isPlaying)
            return -1;

        // make sure to set these before the audio source starts playing
        audioSource.volume = _MusicSource ? GameManager.instance.MUSIC_VOLUME : GameManager.instance.SOUND_VOLUME;
        audioSource.clip = Resources.Load("Audio/" + clipname, typeof(AudioClip)) as AudioClip;

        if (audioSource.clip == null)
        {
            Debug.Log("the clip " + clipname + " was not found in the Resource folder");
            return 0.0f;
        }

        audioSource.loop = loop;

        audioSource.Play();
        b_isPlaying = true;
        return audioSource.clip.length;
    }

    public void ResetTrack()
    {
        source.Play();
        b_isPlaying = true;
    }

	public void changePitch(float pitch)
	{
        // Pitch is kept between 0.5 and 1.0, so the ramps can only slow a clip or bring it back to
        // normal.
        pitch = Mathf.Clamp(pitch, 0.5f, 1.0f);

        GetComponent<AudioSource>().pitch = pitch;
	}

	public void restorePitch()
	{
		GetComponent<AudioSource>().pitch = 1.0f;
    }

    public void StopClip()
    {
        b_isPlaying = false;
        restorePitch();

        if (source == null)
            source = transform.gameObject.GetComponent<AudioSource>();

        // A paused clip is stopped too; only a channel with no clip has nothing to stop.
        if (source.clip == null)
            return;

        source.Stop();
        source.clip = null;

        if(!_MusicSource)
        GameManager.instance.m_UnusedSoundChannels.Add(this);
    }

    public void FadeOut()
    {
        transform.gameObject.GetComponent<AudioSource>().volume = 0.0f;
    }

    public void FadeIn()
    {
        transform.gameObject.GetComponent<AudioSource>().volume = _MusicSource ? GameManager.instance.MUSIC_VOLUME : GameManager.instance.SOUND_VOLUME;
    }

    void Update()
    {
        if (source == null)
            source = transform.gameObject.GetComponent<AudioSource>();

        if (_ramping)
        {
            // Setting pitching back-dates starttime by the current pitch, so at pitch 1.0 delta
            // starts at 0.05 and grows by 0.05 per second.
            float delta = (Time.time - starttime) * 0.05f;

            if (pitching)
            {
                // This branch never turns the ramp off; from pitch 1.0, pitch sinks as 1.0 minus
                // delta and reaches the 0.5 floor nine seconds later.
                changePitch(1.0f - delta);
            }
            else
            {
                // Each frame adds half of delta to the current pitch, capped at 1.0; the ramp ends
                // once delta reaches 1, i.e. 20 seconds after the back-dated start.
                changePitch((delta * 0.5f) + GetComponent<AudioSource>().pitch);

                if (delta >= 1.0f)
                    _ramping = false;    
            }
        }

        // A paused source also reports not playing, so b_paused keeps a pause from being taken for
        // a finished clip.
        if (!b_paused && !source.isPlaying && b_isPlaying)
        {
            b_isPlaying = false;
            restorePitch();
            
            if(!_MusicSource)
            {
                source.clip = null;
                GameManager.instance.m_UnusedSoundChannels.Add(this);
            }
        }
    }

    public bool pitching
    {
        get
        {
            return _pitching;
        }
        set
        {
            starttime = Time.time - GetComponent<AudioSource>().pitch;
            _ramping = true;
            _pitching = value;
        }
    }


    public string clip
    {
        get
        {
            AudioSource audio = GetComponent<AudioSource>();
            // Returns the clip name only while the source plays; a paused or stopped channel
            // reports empty.
            if (audio.isPlaying)            
                return GetComponent<AudioSource>().clip.name;
            else
                return string.Empty;            
        }
    }
}
