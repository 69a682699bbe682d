/*
 * While the ability is active, DoBrush spawns the particle prefab unparented and, if it has a
 * FollowTransform, points it at the saw.
 */
using UnityEngine;

public partial class MA_Evisceration_Ratchet : MobAbility_Combat
{
	public GameObject mySaw;
	public GameObject myParticle;



	override public void DoBrush()
	{
		if (!IsActive)
			return;

		if (myParticle)
		{
			GameObject newFX = Instantiate (myParticle);
			FollowTransform fol = newFX.GetComponent<FollowTransform>();
			if (fol)
			{
				fol.targetTransform = mySaw.transform;
			}
			
		}
	}
}
