/*
 * Moves the object from its start position to translateTo, and can turn its local rotation to
 * rotateTo, over 1 / moveSpeed seconds. It then removes the component unless DEBUG_DoNotDestroy is
 * set.
 */
using UnityEngine;

public class OnStart_TranslateTo : MonoBehaviour
{
	public Vector3 translateTo = new Vector3(0,0,0);
	public bool useLocalPosition = true;
	private Vector3 startRot;
	public Vector3 rotateTo = new Vector3(0,0,0);
	public bool doRotation;
	public float moveSpeed = 1f;
	private float lerp;

	Vector3 startPos;

	public bool DEBUG_DoNotDestroy;

	public virtual void Start()
	{
		startRot = this.transform.localEulerAngles; 
		if ( useLocalPosition )
			startPos = this.transform.localPosition;
		else
			startPos = this.transform.position;
	}

	// Update is called once per frame
	public virtual void Update()
	{
		if ( lerp < 1f )
		{
			// With moveSpeed 2, lerp reaches 1 after 0.5 seconds, and the clamp stops the last
			// frame from overshooting.
			lerp += Time.deltaTime * moveSpeed;
			if ( lerp > 1f )
				lerp = 1f;

			if ( useLocalPosition )
			{
				this.transform.localPosition = Vector3.Lerp( startPos, translateTo, lerp ); 
				if ( doRotation )
				{
					// Euler angles are interpolated per axis, so going from 350 to 10 turns the
					// long way through 180.
					this.transform.localEulerAngles = Vector3.Lerp( startRot, rotateTo, lerp );
				}
			}
			else
			{
				this.transform.position = Vector3.Lerp( startPos, translateTo, lerp ); 
				if ( doRotation )
				{
					this.transform.localEulerAngles = Vector3.Lerp( startRot, rotateTo, lerp );
				}
			}
			if ( lerp >= 1f && !DEBUG_DoNotDestroy )
				Destroy( this );
		}
	}
}
