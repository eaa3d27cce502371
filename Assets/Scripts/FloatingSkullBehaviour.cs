/*
 * Drives one skull in the skull pool through timed states. Init sets its material, plays the
 * reveal animation and a note, and switches it to laughing. Update keeps it facing the main camera
 * and raises it while laughing. After GLOBALS.FLOATINGSKULLDURATION it either raises the
 * floating-skull-appeared event or destroys a fake credit skull. HandleHUDSkullsFinishedSinging
 * switches it to singing, and Update raises the finished-singing event after the singing clip's
 * length. One stopwatch times both states and is restarted on entering each.
 */
using UnityEngine;

// Used for the skulls that appear in the Skull Pool
public class FloatingSkullBehaviour : MonoBehaviour 
{
	public enum FloatingSkullState
	{
		dormant,			// Idle Small Skull
		laughing,			// Skull rises after being revealed
		singing,			// Small Skull --> Skull is singing
		finishedsinging		// done singing
	}
	
	private float m_AnimationDuration;
	private float m_newY;
	
	private HUDBehaviour.HUDSkullType type;
	private bool b_FakeCreditSkull = false;
	
	StopWatch watch = new StopWatch();
	
	public FloatingSkullState state = FloatingSkullState.dormant;
	
	private void OnEnable()
	{
	}
	
	private void OnDisable()
	{
	}

	public void Init(HUDBehaviour.HUDSkullType type, GameObject context, bool fakeSkull = false)
	{
		this.type = type;
		SetTexture(type);
		this.b_FakeCreditSkull = fakeSkull;
		PlayAnimation("reveal");
		
		if(!fakeSkull)
		{
			int note = 1;
			
			if(type == HUDBehaviour.HUDSkullType.evil)
			{
				// The note rises with the number of skulls of this kind already highlighted,
				// capped at 6. For example, 2 highlighted gives NOTE3 and 7 gives NOTE6. Evil
				// skulls count butler skulls instead.
				note = Mathf.Min(6, GameManager.instance.GetComponent<HUDBehaviour>().HighlightedButlerSkulls + 1);
			}
			else
			{
				note = Mathf.Min(6, GameManager.instance.GetComponent<HUDBehaviour>().HighlightedSkulls + 1);
			}

			GameManager.instance.PlayClip("Skulls/"+type.ToString().ToUpper()+"SKULL_NOTE"+note, false);
		}
		else
		{
			// Random.Range with int arguments excludes the upper bound, so fake skulls play note 1
			// or 2.
			GameManager.instance.PlayClip("Skulls/NORMALSKULL_NOTE"+Random.Range(1, 3).ToString(), false);
		}

        state = FloatingSkullState.laughing;
	}
	
	private void SetTexture(HUDBehaviour.HUDSkullType type)
	{
		transform.Find("skull").transform.Find("R:jaw").renderer.material = Resources.Load(GLOBALS.SKULLMATERIALPATH + type.ToString()) as Material;
		transform.Find("skull").transform.Find("R:jaw").Find("R:pSphere6").renderer.material = Resources.Load(GLOBALS.SKULLMATERIALPATH + type.ToString()) as Material;
		transform.Find("skull").transform.Find("R:skull1").renderer.material = Resources.Load(GLOBALS.SKULLMATERIALPATH + type.ToString()) as Material;
	}	
	
	private void PlayAnimation(string animationname)
	{
		Animation anim = transform.Find("skull").GetComponent<Animation>();
		// Keeps the clip length so Update can end the singing state once that much time has
		// elapsed.
		m_AnimationDuration = anim[animationname].length;
		watch.Start(false);
		anim.Play(animationname);
	}
	 
	private void HandleHUDSkullsFinishedSinging(GameObject character, HUDBehaviour.HUDSkullType skulltype)
	{
		PlayAnimation("singing");
		// Earned skulls plus one, clamped to 1..6; with 0 earned it plays NOTE1.
		GameManager.instance.PlayClip("Skulls/"+type.ToString().ToUpper()+"SKULL_NOTE"+Mathf.Clamp(GameManager.instance.level.earnedSkulls+1, 1, 6), false);
		state = FloatingSkullState.singing;
		
		watch.Start(false);
	}
		
	void Update () 
	{
		transform.LookAt(Camera.main.transform);
		
		// In these two states the stopwatch stops advancing, and only the camera-facing turn
		// continues.
		if(state == FloatingSkullState.dormant || state == FloatingSkullState.finishedsinging)
			return;
		
		watch.Update();
		
		switch (state) {
		case FloatingSkullState.laughing:
		
			if(watch.RetrieveTimeElapsed() < GLOBALS.FLOATINGSKULLDURATION)
			{
				// Dividing by 2/3 makes the skull reach max height after about 0.67 s; at 0.33 s
				// it is halfway. Lerp clamps t, so it holds there until the duration ends.
				m_newY = Mathf.Lerp(0, GLOBALS.FLOATINGSKULLMAXHEIGHT, watch.RetrieveTimeElapsed() / (2.0f / 3.0f));
				transform.localPosition = new Vector3(0.0f, m_newY, 0.0f);
			}
			else
			{
				// Leaving laughing first keeps the event or Destroy from happening again on later
				// frames.
				state = FloatingSkullState.dormant;
				
				if(!b_FakeCreditSkull)
				{
					GameEventManager.TriggerFloatingSkullAppeared(gameObject, type);
				}
				else
				{
					Destroy(gameObject);
				}
			}
			
			break;
		case FloatingSkullState.singing:
			
			if(watch.RetrieveTimeElapsed() >= m_AnimationDuration)
			{
				state = FloatingSkullState.finishedsinging;
				GameEventManager.TriggerFloatingSkullFinishedSinging(gameObject, type);
			}
			break;		
		}
	}
}
