/*
 * Shows short-lived "complete" and "new" markers on an objective row. ShowComplete and ShowNew
 * only set flags, and the next OnEnable turns each flagged marker on and destroys it after half a
 * second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ObjectiveItema : MonoBehaviour
{
	public Text objectiveText;
	public Image checkbox;

	public GameObject complete;
	public GameObject newObj;

	public bool comp = false;
	public bool isNew = false;

	public virtual void ShowComplete()
	{
		comp = true;
	}

	public virtual void ShowNew()
	{
		isNew = true;
	}

	public virtual void OnEnable()
	{
		if ( comp )
		{
			if ( complete )
			{
				complete.SetActive( true );
				Destroy( complete, 0.5f );
			}
		}

		if ( isNew )
		{
			if ( newObj )
			{
				newObj.SetActive( true );
				Destroy( newObj, 0.5f );
			}
		}
	}
}
