/*
 * Apple barrel tied at Start to one of two scene twins found by name, chosen by forBlueTwin.
 * Tapping plays a spit animation and, once caramelized, sends that twin to this barrel's anchor.
 * Caramelize runs once and recolours the model. Lever and pressure-plate triggers are ignored.
 */
using UnityEngine;

	public class AppleBarrelBehaviour : ItemBehaviour
	{
		public bool hasCaramel { private get; set; }
		private TwinBehaviour twin;
		public bool forBlueTwin = false;

		public override void Start()
		{
			base.Start();
			twin = forBlueTwin ?
				GameObject.Find("Bluetwin").GetComponent<TwinBehaviour>() :
				GameObject.Find("Pinktwin").GetComponent<TwinBehaviour>();
		}

		public override void OnTap()
		{
			// The base tap runs even when the ghost-level check below rejects the tap.
			base.OnTap();
			if (GameManager.instance.level.ghostLevel < Level)
			{
				return;
			}
			GameManager.instance.PlayClip(GLOBALS.APPLEBARRELDROPAPPLECLIP);
			PlayAnimation("spit", -1.0f);
			if (hasCaramel)
			{
				twin.GoToAppleBarrel(m_anchor.gameObject);
			}
		}

		public void Caramelize()
		{
			// Repeat calls do nothing, so sound, animation and material swap happen once.
			if (hasCaramel)
			{
				return;
			}
			hasCaramel = true;
			GameManager.instance.PlayClip(GLOBALS.APPLEBARRELCARAMELCLIP);
			RewindAnimation("spit");
			PlayAnimation("caramelize", -1.0f);
			Material caramelMaterial = Resources.Load(@"Models/Items/Materials/barrelapplecaramel") as Material;
			//change all children's materials
			foreach (Transform child in transform.Find(m_itemID))
			{
				if (child.renderer != null)
				{
					child.renderer.material = caramelMaterial;
				}
				// The material reaches only three levels below the model node; deeper descendants
				// keep their own.
				foreach (Transform child1 in child)
				{
					if (child1.renderer != null)
					{
						child1.renderer.material = caramelMaterial;
					}
					foreach (Transform child2 in child1)
					{
						if (child2.renderer != null)
							{
								child2.renderer.material = caramelMaterial;	
							}
					}
				}
			}
		}
		public override void OnTriggerEnter(Collider collision)
		{
			switch (collision.tag)
			{
			// These tags skip the base trigger handling.
			case "lever":
			case "pressureplate":
				break;
			default:
				base.OnTriggerEnter(collision);
					break;
			}
		}
	}
