/*
 * Sets construct bonuses from the points invested in this passive ability, copies them onto a
 * PASSIVE_MasterBuilder component on the owner's game object, and builds its tooltip text. Init
 * sets the name and marks the ability passive, then calls SetLeveledStats. SetLeveledStats
 * recalculates the values and ends in UpdatePassive, so the component is refreshed on every level
 * change. The text methods read the same fields, so they show the values from the last
 * SetLeveledStats call.
 */
using UnityEngine;

[System.Serializable]
public class Ability_MasterBuilder : Ability
{
	private PASSIVE_MasterBuilder _passiveEffect;
	private float healthMod;
	private float dmgShield;
	private float resist;
	
	public Ability_MasterBuilder() {
		healthMod = 0.1f;
		dmgShield = 0.1f;
		resist = 0.1f;
	}
	
	override public void Init() {
		_name = "Master Builder";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}
	
	override public void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the same values, and only resist grows after that: 0.1, then 0.2 at
		// rank 2 and 0.3 at rank 3. Any other count matches no case, so the fields keep their
		// previous values, which are still pushed.
		switch (points) {
		    case 0:
		    case 1:
			_dmgMod = 0.1f;
			dmgShield = 0.1f;
			healthMod = 0.1f;
			resist = 0.1f;
			break;
		    case 2:
			_dmgMod = 0.1f;
			dmgShield = 0.1f;
			healthMod = 0.1f;
			resist = 0.2f;
			break;
		    case 3:
			_dmgMod = 0.1f;
			dmgShield = 0.1f;
			healthMod = 0.1f;
			resist = 0.3f;
			break;
		}
		UpdatePassive();
	}
	
	override public void UpdatePassive() {
		// Without an owner there is no game object to attach to, so it only logs and leaves the
		// component untouched.
		if(_owner == null) Debug.LogError("Owner is null!");
		else {
			// The component is looked up once and cached, and an existing one is reused before a
			// new one is added.
			if(_passiveEffect == null) {
				_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_MasterBuilder>();
				if(_passiveEffect == null) _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_MasterBuilder>();
			}
			_passiveEffect.level = PointsInvested();
			_passiveEffect.dmgMod = _dmgMod;
			_passiveEffect.dmgShield = dmgShield;
			_passiveEffect.healthMod = healthMod;
			_passiveEffect.resist = resist;
			_passiveEffect.master = _owner;
		}
	}
	
	override public string GetDescriptiveText() {
		string s = string.Empty;
		s += "You're really good at putting these things together!\n";
		// Percentages are rounded from the fractions, so a resist of 0.3 becomes Mathf.Round(30),
		// shown as "30%".
		s += "Boost elemental resistance of constructs "+Mathf.Round(resist*100)+"%"+".\n\n";
		// Each rank line is shown as unlocked with "- " once enough points are invested, and as a
		// "Rank N :" preview otherwise.
		if(PointsInvested() >= 1) s += "- Blasto costs "+"1"+" less "+jigaWord+" to deploy.\n";
		else s += "Rank 1 : Blasto costs 1 less "+jigaWord+" to deploy.\n";
		if(PointsInvested() >= 2) s += "- Thumper costs "+"1"+" less "+jigaWord+" to deploy.\n";
		else s += "Rank 2 : Thumper costs 1 less "+jigaWord+" to deploy.\n";
		if(PointsInvested() >= 3) {
			s += "- Construct health increased "+Mathf.Round(healthMod*100)+"%"+", ";
			s += "deal "+Mathf.Round(_dmgMod*100)+"%"+" extra damage and take "+Mathf.Round(dmgShield*100)+"%"+" less damage.";
		} else {
			s += "Rank 3 : Construct health increased "+Mathf.Round(healthMod*100)+"%, ";
			s += "deal "+Mathf.Round(_dmgMod*100)+"% extra damage and take "+Mathf.Round(dmgShield*100)+"% less damage.";
		}
		return s;
	}
	
	override public string GetMenuText() {
		return GetDescriptiveText();
	}
	
	override public string GetMenuText_NextLevel() {
		string s = string.Empty;
		s += "Boost elemental resistance "+Mathf.Round(resist*100)+"%"+".";
		if(PointsInvested() == 1) s += "Thumper costs 1 less "+jigaWord+" to deploy.";
		if(PointsInvested() == 2) {
			s += "Construct health increased "+Mathf.Round(healthMod*100)+"%, ";
			s += "deal "+Mathf.Round(_dmgMod*100)+"% extra damage and take "+Mathf.Round(dmgShield*100)+"% less damage.";
		}
		return s;
	}
}
