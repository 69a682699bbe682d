/*
 * On death, eases the object's uniform scale from its current size back to the size recorded in
 * Start over about one second, and sends SM_EvieFaint to every mob in combat.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MA_Evie : MobAbility_Combat
{

	bool fainted = false;
	float scaleCurrent;
	public float scaleTarget;

	float lerp = 0f;
	public MA_Evie()
	{
	}
	
    public override void Start()
    {
		NotSelectable = true;
		scaleTarget = this.gameObject.transform.localScale.x;
	}
	
    public override void Update()
    {
			if (fainted)
			{
				// With lerp advancing by deltaTime, it reaches 1 after roughly one second, and the
				// scale is then snapped exactly to the target and the animation stops.
				lerp += Time.deltaTime;
				
				float i = Mathf.Lerp(scaleCurrent, scaleTarget, lerp);
				this.gameObject.transform.localScale = new Vector3(i, i, i);
				
				if (lerp >= 1)
				{
					lerp = 0f;
					scaleCurrent = scaleTarget;
					this.gameObject.transform.localScale = new Vector3(scaleCurrent, scaleCurrent, scaleCurrent);
					fainted = false;
					
				}
			}		
	}
	
	public override void SM_Died() 
	{
		scaleCurrent = this.gameObject.transform.localScale.x;
		fainted  = true;
		lerp = 0f;
		foreach (Character ui in CombatManagerScript.mobArray)	
		{ 
			if (ui != null)
			{
				ui.SendMessage("SM_EvieFaint", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
