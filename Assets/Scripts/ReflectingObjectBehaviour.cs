/*
 * An item that turns a quarter step when tapped and reports reflection directions. A tap at a high
 * enough ghost level starts a turn. Each FixedUpdate rotates the object by m_rotateSpeed degrees
 * about Y until it is more than 90 from where the turn began. It then snaps to the nearest
 * multiple of 90, reverses direction for the next tap and records the new starting angle.
 * GetReflectionVector maps an incoming object to one of the mirror's four axis directions. Hitting
 * anything other than a character, floor or carpet stops the object's movement and snaps it to the
 * grid.
 */
using UnityEngine;
using System.Linq.Expressions;
using System;

public class ReflectingObjectBehaviour : ItemBehaviour
{
	public enum ReflectingObjectType
	{
		shield,
		window
	}
	
	public ReflectingObjectType type;
	
	public float m_rotateSpeed = 5;
	public bool b_rotateClockwise = false;
	
	private bool isTurning = false;
	
	private float initialRotation;
	
	public override void Start()
	{
		initialRotation = transform.eulerAngles.y;
		base.Start();
	}
	
	
	public override void OnTap()
	{
		if (Level > GameManager.instance.level.ghostLevel)
			return;
		
		if (isTurning)
			return;
		
		DoTapGhostParticles();

        // Random.Range with ints excludes the maximum, so the offset added is 1 or 2.
        GameManager.instance.PlayClip(GLOBALS.REFLECTINGOBJECTROTATECLIP+UnityEngine.Random.Range(1,3));
        
        isTurning = true;
	}
	
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		UpdateRotation();
	}
	
	private void UpdateRotation()
	{
		if (isTurning)
		{
			int dir = b_rotateClockwise ? 1 : -1;
			// The rotation is a fixed number of degrees per physics step and is not scaled by
			// time.
			transform.Rotate(new Vector3(0, m_rotateSpeed *dir,0 ));
			
			float newAngle = transform.eulerAngles.y;
			// Example clockwise at speed 5 from 0: after 19 steps the angle is 95, the turn stops
			// and Round(95/90)*90 gives 90. Counter-clockwise from 0, eulerAngles wraps to 355,
			// 350 and so on, which lies outside (90, 270). The turn stops at 265, which snaps to
			// 270.
			float angleTurned = newAngle - initialRotation;

            if (Mathf.Abs(angleTurned) > 90 && Mathf.Abs(angleTurned) < 270)
            {
                isTurning = false;
                b_rotateClockwise = !b_rotateClockwise;
                transform.eulerAngles = new Vector3(0, Mathf.Round(newAngle / 90) * 90, 0);
                initialRotation = transform.eulerAngles.y;
            }
		}
	}
	
	public Vector3 GetReflectionVector(GameObject inObject)
	{
		Vector3 outVector = Vector3.zero;
		
		// inVector points back along the incoming object's path. mirrorZVector is the mirror's
		// forward rotated 90 degrees about Y. The 45.01 bound lets exact diagonals match the
		// earlier branch. Example: mirror forward (0,0,1) and object forward (0,0,-1) give
		// inVector (0,0,1), angle 0, so the result is (1,0,0).
		Vector3 inVector= -inObject.transform.forward;
		Vector3 mirrorXVector = transform.forward;//assuming the mirror isnt slanted for now
		Vector3 mirrorZVector = new Vector3(mirrorXVector.z,0,-mirrorXVector.x);
		if (Vector3.Angle(inVector,mirrorXVector) <= 45.01f)
		{
			outVector = mirrorZVector;
		}
		else if(Vector3.Angle(inVector, mirrorZVector) <= 45.01f)
		{
			outVector = mirrorXVector;
		}
		else if(Vector3.Angle(inVector, -mirrorXVector) <= 45.01f)
		{
			outVector = -mirrorZVector;
		}
		else
		{
			outVector = -mirrorXVector;
		}
		
		return outVector;
	}
	
	/// <summary>
	/// Solid collisions go through the same tag check as triggers.
	/// </summary>
	public override void OnCollisionEnter(Collision collision)
	{
		OnTriggerEnter(collision.collider);
	}

    public override void OnTriggerEnter(Collider collision)
    {
        switch (collision.gameObject.tag)
        {
            case "character":
            case "floor":
            case "carpet":
                break;
            default:
                b_isMoving = false;
                snapToGrid();
                break;
        }
    }

    

}
