/*
 * Each mouse click on this object switches between two UI views through the shared
 * UIViewTransitioner, tracking locally which view it last showed. OnMouseDown needs a collider on
 * the object.
 */
using UnityEngine;

[System.Serializable]
public class TEST_UIViewTransitioner : UnityEngine.MonoBehaviour
{
	public UIView	View1				;
	public UIView	View2				;
	public float	TransitionDuration	= 5.0f;

	private UIView _currentView	;

	public TEST_UIViewTransitioner()
	{
	}

	public virtual void Awake()
	{
		// Assumes View1 is showing at start, so the first click goes to View2.
		_currentView	= View1;
	}

	public virtual void OnMouseDown()
	{
		if ( _currentView == View1 )
		{
			UIViewTransitioner.GetInstance().TransitionTo( View2, TransitionDuration );
			_currentView	= View2;
		}
		else
		{
			UIViewTransitioner.GetInstance().TransitionTo( View1, TransitionDuration );
			_currentView	= View1;
		}
		Debug.Log( "TEST_UIViewTransitioner: Got Clicked at " + Time.time );
	}

	public virtual void Main()
	{
	}
}
