/*
 * A keg that starts rolling when a bumper or curtained window pushes it, and stops when it hits
 * most other objects. The dynamite type also explodes on that stop or when it rolls into a
 * character. Any keg explodes when a charging character touches it or when it meets a tentacle.
 * Explode acts at most once: it raises the explosion event, stops the keg, removes its box
 * collider and marks it exploded so later pushes are ignored.
 */
using UnityEngine;

public class PowderkegBehaviour : ItemBehaviour {
	private bool b_isExploded;
	public PowderKegType type;

	public override void SetItemID() {
		m_itemID = tag + type.ToString();
		if(tag == "Untagged"){
			Debug.LogWarning(name + "doesn't have a tag");
		}
	}

	public override void OnCollisionEnter(Collision collision) {
		OnTriggerEnter(collision.collider);
	}

	public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit) {
		if (b_isExploded)
			return;
		
		b_isMoving = true;
		m_movementDirection = item.transform.forward;
		PlayAnimation("moving", -1, true);
		GameManager.instance.PlayClip(GLOBALS.POWDERKEGROLLCLIP, false);
		if (type == PowderKegType.dynamite)
			GameManager.instance.PlayClip(GLOBALS.POWDERKEGFUSECLIP, true);
	}

	public override void HandleBumper(ItemBehaviour item) {
		if (b_isExploded)
			return;

		BumperBehaviour bumper = item.gameObject.GetComponent<BumperBehaviour>();

		// Only a keg within 0.5 units of the bumper's hit zone gets pushed.
		if (DistanceTo(bumper.hitzone) <= 0.5f) {
			m_movementDirection = bumper.transform.forward;
			b_isMoving = true;
			PlayAnimation("moving", -1, true);
			GameManager.instance.PlayClip(GLOBALS.POWDERKEGROLLCLIP, false);
			if (type == PowderKegType.dynamite)
				GameManager.instance.PlayClip(GLOBALS.POWDERKEGFUSECLIP, true);
		}
	}


	public override void OnTriggerEnter(Collider collision) {
		switch(collision.gameObject.tag){
			case "character":
				// A charging character sets off either type, and a dynamite keg also goes off when
				// it rolls into a character.
				if(collision.gameObject.GetComponent<CharacterBehaviour>().GetState() == "ChargeState" || (b_isMoving && type == PowderKegType.dynamite)){
					StopMoving();
					Explode(GLOBALS.POWDERKEGPARTICLE);
				}
				break;
			case "floor":
			case "carpet":
			// These tags pass through without stopping the keg.
			case "boxingglove":        
			case "flappingobject":
			case "chimney":
			case "filth":
				break;
			case "tentacle":
				// The tentacle and the keg both explode.
				collision.GetComponent<ItemBehaviour>().Explode(GLOBALS.POWDERKEGPARTICLE);
				Explode(GLOBALS.POWDERKEGPARTICLE);
				break;
			default:
				if (b_isMoving){
					StopMoving();
					if (type == PowderKegType.dynamite)
						Explode(GLOBALS.POWDERKEGPARTICLE);
				}
				break;
		}
	}
	
	private void StopMoving() {
		if (!b_isMoving)
			return;
		
		stopAnimation();
		snapToGrid();
		b_isMoving = false;
		rigidbody.velocity = Vector3.zero;
		
		BuildGraph.instance.DynamicScan();
	}

	public override void Explode(string particleEffect = "Prefabs/Particles/ExplosionFX") {
		if (!b_isExploded) {

			base.Explode(GLOBALS.POWDERKEGPARTICLE);
			GameEventManager.TriggerExplosion(this);
			StopMoving();
			Destroy(GetComponent<BoxCollider>());
			PlayAnimation("explode", -1, true);
			// Stops the looping fuse sound that started when a dynamite keg began rolling.
			GameManager.instance.CullSoundChannel(GLOBALS.POWDERKEGFUSECLIP);
			GameManager.instance.PlayClip(GLOBALS.POWDERKEGEXPLODECLIP, false);
			b_isExploded = true;
		}
	}

	public enum PowderKegType {
		powder,
		dynamite
	}
}
