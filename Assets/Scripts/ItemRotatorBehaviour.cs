/*
 * Lifts an object at 1.3 units per second until its world height reaches 1.5, pulling its children
 * toward its centre. It then spins the object around Y while the children tumble and drift inward
 * more slowly. When MaxHeight is above 1.5, the object keeps rising and then removes itself and
 * its items.
 */
using UnityEngine;

public class ItemRotatorBehaviour : MonoBehaviour 
{
    public enum poltergeistState
    {
        lifting,
        rotating,
    }

    public poltergeistState state;
    public float rotationSpeed = 50;
    public float MinSpeed = 50;
    public float MaxSpeed = 100;

    public float MaxHeight = 1.5f;

	// Use this for initialization
	void Start () 
    {
        // This overwrites any rotationSpeed set in the inspector. A random value between MinSpeed
        // and MaxSpeed makes each object spin at a different rate.
        rotationSpeed = Random.Range(MinSpeed, MaxSpeed);
	}

    public void SetHeight(float newheight)
    {
        MaxHeight = newheight;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (state == poltergeistState.lifting)
        {
            transform.Translate(new Vector3(0, Time.deltaTime * 1.3f, 0));

            // This uses a fixed threshold of 1.5 rather than MaxHeight. Rising past MaxHeight is
            // handled in the rotating branch.
            if (transform.position.y >= 1.5f)
            {
                state = poltergeistState.rotating;
            }

            // Children move inward at rotationSpeed/100 units per second. At speed 50, that is 0.5
            // units per second. The rotating branch uses /300, which gives about 0.17 units per
            // second.
            foreach (Transform t in transform)
                t.position = Vector3.MoveTowards(t.position, transform.position, Time.deltaTime * rotationSpeed/ 100);
        }
        else
        {
            transform.Rotate(new Vector3(0, Time.deltaTime * rotationSpeed, 0));

            foreach (Transform t in transform)
            {
                t.Rotate(new Vector3(Time.deltaTime * (-rotationSpeed), Time.deltaTime * (rotationSpeed), Time.deltaTime * (-rotationSpeed)));

                t.position = Vector3.MoveTowards(t.position, transform.position, Time.deltaTime * rotationSpeed/ 300);
            }
            // If MaxHeight is 1.5 or lower, the object spins in place forever.
            if(MaxHeight > 1.5f)
            {
                transform.Translate(new Vector3(0, Time.deltaTime * 2.3f, 0));
                if(transform.position.y >= MaxHeight)
                {
                    foreach(Transform t in transform)
                    {
                        if(t.GetComponent<ItemBehaviour>() != null)
                        {
                            // Each child that holds an ItemBehaviour is removed through the level
                            // before the parent is destroyed.
                            GameManager.instance.level.DestroyItem(t.GetComponent<ItemBehaviour>());
                        }
                    }

                    Destroy(gameObject);
                }
            }
        }
	}
}
