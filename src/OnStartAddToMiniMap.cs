using UnityEngine;

public class OnStartAddToMiniMap : MonoBehaviour
{       
	public virtual void Start ()
	{
		
	}

	// Update is called once per frame
	public virtual void Update ()
	{

	}
}
