/*
 * ClickButton fires the onClick of each assigned button in array order, skipping empty slots, and
 * warns when no array is set.
 */
using UnityEngine;

public class RemoteButton : MonoBehaviour
{
	public UnityEngine.UI.Button[] TargetButton;
	public virtual void ClickButton()
	{
		if (Boo.Lang.Runtime.RuntimeServices.op_Equality(TargetButton, null)) Debug.LogWarning("RemoteButton needs a target button!"); else
		{
			int i = 0;
			for (int length = TargetButton.Length; i < length; i++) if ((bool) TargetButton[i]) TargetButton[i].onClick.Invoke();
		}
	}
}
