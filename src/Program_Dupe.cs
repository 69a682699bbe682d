/*
 * Summons a clone of the caster and gives it part of the caster's strength. Execute is a
 * coroutine: it plays optional camera, particle and sound cues, waits 0.3 seconds, and spawns the
 * clone through CombatManagerScript. It then sets up the clone's attack ability and construct AI,
 * scales the clone's health from the caster's, and copies selected Deception buffs from the caster
 * onto the clone before calling Complete. GetTooltip fills the program's tooltip and returns its
 * time-unit cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Program_Dupe : Program_Generic
{
	public GameObject cloneCastParticle;
	
	public Character clonePrefab;
	public Character clone;
	private AI_Engineer_Construct cloneAi;
	private NPCA_DeceptionClone cloneAbility;
		
	/// <summary>
	/// Fills in the time-unit cost, name and description, hides the crit text and blanks the damage
	/// header. The tooltip is stored in tooltipCreated, and the same cost is returned.
	/// </summary>
	override public int GetTooltip(FloatingTooltipController tooltip)
	{
		var tuCost = GetTuCost();
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = GetName();
		tooltip.text_special.text = GetDescriptiveText();

		tooltip.Hide_CritText();						
		tooltip.SetDamageHeader(string.Empty);						
		tooltipCreated = tooltip;	
		
		return tuCost;
	}
	
	override public IEnumerator Execute()
	{
		if (PROG_camAnimation != string.Empty) 
			Game.PlayBattleCamAnim(PROG_camAnimation);
		
		var particle = UnityEngine.Object.Instantiate<GameObject>(cloneCastParticle); 
		// The particle is parented to the battle box and placed at its local origin, not at the
		// caster.
		particle.transform.SetParent(CombatManagerScript.BattleBox.transform);
		particle.transform.localPosition = new Vector3(0,0,0);
		
		if (PROG_attackSound != string.Empty) PlaySound(PROG_attackSound);
						
		yield return new WaitForSeconds(0.3f);
		
		clone = CombatManagerScript.AddNpc(clonePrefab.gameObject, 5, true);
		cloneAbility = clone.gameObject.GetComponent<NPCA_DeceptionClone>();
		// The clone's damage comes from this program's damage with _dmgMod, and referenceAbil
		// links the clone's ability back to this program.
		cloneAbility.attackDamage = GetProgramDamage(_dmgMod);
		
		cloneAbility.referenceAbil = this;

		cloneAi = clone.gameObject.GetComponent<AI_Engineer_Construct>();
		cloneAi.IsPersistent = true;
		cloneAi.Duration = 100;
		cloneAi.master = _caster;
		
		yield return null;
												
		// Health is the caster's maximum scaled by _dmgModAlt and rounded, with a floor of 1. For
		// example, 40 max HP with 0.6 gives 24, while 1 HP with 0.4 rounds to 0 and is raised to
		// 1.
		clone.hP_max = (int)Mathf.Round(_caster.hP_max * _dmgModAlt);
		if (clone.hP_max < 1) clone.hP_max = 1;
		
		clone.hP_current = clone.hP_max;
				
		yield return null;
		
		var masterEffects = _caster.GetBuffs();
		
		// Only Deception effects named BEGUILE, AMP or AMBUSH are copied. Each copy is a new
		// component on the clone with the source's amount and names and a duration one longer. An
		// effect whose type does not match its name is logged and skipped.
		foreach (Effect effect in masterEffects) {

			if (effect != null && effect.elementType == ElementType.Deception) {
				if (effect.internal_name == "BEGUILE") {
					var v_buffDodge = effect as EFFECT_ModDodge;

					if (v_buffDodge != null) {
						var buffDodge = clone.gameObject.AddComponent<EFFECT_ModDodge>();
						buffDodge.Init(clone, clone, v_buffDodge.amount, v_buffDodge.GetDuration() + 1);
						
						buffDodge.isBuff = true;
						buffDodge.display_description = "Chance to Evade boosted " + Mathf.Abs(v_buffDodge.amount) + "%.";
						
						buffDodge.elementType = ElementType.Deception;
						
						buffDodge.display_name = v_buffDodge.display_name;
						buffDodge.internal_name = v_buffDodge.internal_name;
					}
					else {
						Debug.Log("Could not cast " + effect + " to EFFECT_ModDodge");
					}						
				}
				else if (effect.internal_name == "AMP") {
					var v_buffCrit = effect as EFFECT_ModCrit;

					if (v_buffCrit != null) {
						var buffCrit = clone.gameObject.AddComponent<EFFECT_ModCrit>();
						buffCrit.isBuff = true;
						// The crit amount is a fraction, so it is multiplied by 100 for the
						// percent text, while the dodge amount above is shown as it is.
						buffCrit.display_description = "Chance to Crit boosted " + Mathf.Abs(Mathf.Round(v_buffCrit.amount*100)) + "%.";
						
						buffCrit.elementType = ElementType.Deception;
						
						buffCrit.display_name = v_buffCrit.display_name;
						buffCrit.internal_name = v_buffCrit.internal_name;
						
						buffCrit.Init(clone, clone, v_buffCrit.amount, v_buffCrit.GetDuration() + 1);
					}
					else {
						Debug.Log("Could not cast " + effect + " to EFFECT_ModCrit");
					}						
				}
				else if (effect.internal_name == "AMBUSH") {
					var v_shadowfall = effect as EFFECT_Shadowfall;

					if (v_shadowfall != null) {
						var shadowfall = clone.gameObject.AddComponent<EFFECT_Shadowfall>();
						shadowfall.display_name = v_shadowfall.display_name;
						shadowfall.elementType = ElementType.Deception;
						shadowfall.referenceHack = v_shadowfall.referenceHack;
						shadowfall.duration = v_shadowfall.duration + 1;		
						shadowfall.internal_name = v_shadowfall.internal_name;
						
						shadowfall.Init();
					}
					else {
						Debug.Log("Could not cast " + effect + " to EFFECT_Shadowfall");
					}											
				}
			}
		}	
						
		clone.UpdateTab();
		
		Complete(0.1f);
	}
}
