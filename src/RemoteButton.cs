using UnityEngine;

public class RemoteButton : MonoBehaviour
{
	public UnityEngine.UI.Button[] TargetButton;
	public virtual void ClickButton()
	{
		// A null array only logs a warning; empty entries in the array are skipped.
		if (Boo.Lang.Runtime.RuntimeServices.op_Equality(TargetButton, null)) Debug.LogWarning("RemoteButton needs a target button!"); else
		{
			int num = 0;
			UnityEngine.UI.Button[] array = TargetButton;
			for (int i = array.Length; num < i; num++) if ((bool) array[num]) array[num].onClick.Invoke();
		}
	}
}
