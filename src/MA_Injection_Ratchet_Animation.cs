/*
 * While the ability is active, MistSpray spawns the cast particle as a child of the needle and
 * resets its local transform so it sits at the needle's origin.
 */
using UnityEngine;

public partial class MA_Injection_Ratchet : MobAbility_Combat
{
	public GameObject myNeedle;
	public GameObject castParticle;

	override public void MistSpray()
	{
		if (!IsActive)
			return;

		if (castParticle)
		{
			GameObject newFX = Instantiate (castParticle);
			newFX.transform.parent = myNeedle.transform;
			newFX.transform.localScale = Vector3.one;
			newFX.transform.localPosition = Vector3.zero;
			newFX.transform.localEulerAngles = Vector3.zero;
			
		}
	}
}
