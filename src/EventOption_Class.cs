/*
 * Event choice that is offered only when the party has a required class, and optionally enough
 * points in one of that character's ability trees. When chosen, it rolls among weighted outcome
 * events to decide where the event goes next. Validate is the gate: it checks class, syndrome,
 * party size and tree points, puts a requirement tag before the button text, and hides listed
 * sibling options when it passes. EvaluateChoice either closes the event or rolls a result, lets a
 * syndrome override that result, and hands the calling event's popup and names to the chosen event
 * before entering it. Outcome weights are changed in place after each roll, so later rolls depend
 * on earlier ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public partial class EventOption_Class : EventOption
{
	#region Variables
	[Serializable]
	public enum ClassCategory
	{
		None,
		Soldier,
		CyberNinja,
		Hacker,
		VoidPsyker,
		Engineer,
		ForcePsyker,
		Smuggler,
		Prototype,
	}

	/// <summary>
	/// None skips every class and tree check, and Validate then returns true.
	/// </summary>
	public ClassCategory needsClass = ClassCategory.None;		// What class the PC must have to select this option

	/// <summary>
	/// Holds whatever party member the last Validate found for the required class; EvaluateChoice
	/// reads it for the syndrome override and the lighting colour.
	/// </summary>
	Character character;
	public bool addReqText;										// Add class & skill tree text to the option button

	// Ability Tree Requirement
	public AbilityTree.TreeName_Label needsAbilityTree;
	/// <summary>
	/// Turned off each time Validate passes, together with every entry of the list below.
	/// </summary>
	public EventOption ifValidated_turnOff;
	public List<EventOption> ifValidated_turnOff_also = new List<EventOption>();
	/// <summary>
	/// Set by HasMinSkill to the matched tree so that AffixSkill can print its name and points.
	/// </summary>
	AbilityTree tree;
	public int minPointsInTree;

	public int bonusPercentPerPoint;							// Amount of the bonus that is rewarded per point sunk into the requisite skill tree
	public bool turnOffOnUse = true;
	/// <summary>
	/// Copy of mainText taken in Awake; Validate restores mainText from it before adding a prefix,
	/// so repeated validations do not stack tags.
	/// </summary>
	string cacheText;


	// Additional Possible Results
	[Serializable]
	public class Option
	{
		public EventClass Result;
		/// <summary>
		/// Raised to at least 1 when the roll is made, and the raised value is kept.
		/// </summary>
		public int Weight = 1;
		/// <summary>
		/// Added to Weight each time another outcome wins, with the sum kept at 1 or more, so a
		/// positive value makes an outcome likelier after each loss and a negative one shrinks it
		/// toward 1.
		/// </summary>
		public int ifNotChosenModWeightBy;
		public bool BenefitFromBonusPoints;
	}

	public Option[] outcomes;

	public bool exitOnSelect;									// If true, closes the screen instead of using an event

	bool DEBUG_showChanges;
	/// <summary>
	/// When the named-class check fails, Validate also scans the living party for a class whose
	/// internal name matches NeedsClassToString.
	/// </summary>
	public bool UseAllUnlockedClasses = false;
	/// <summary>
	/// When false, the option fails if one living character or fewer remains.
	/// </summary>
	public bool AllowIfOnlyCharacter = true;
	/// <summary>
	/// Editor only: replaces the rolled result after the weights have already been adjusted.
	/// </summary>
	public EventClass DEBUG_PickThis;


	/// <summary>
	/// Validation fails if the required-class character has this syndrome; an empty string turns
	/// the check off.
	/// </summary>
	public string REQ_MustNotHaveSyndrome = "";
	/// <summary>
	/// If the character has this syndrome, EvaluateChoice goes to syndromeOption instead of the
	/// rolled outcome and leaves this option active.
	/// </summary>
	public string ifHasSyndrome = "";
	public EventClass syndromeOption;
	bool synOptionUsed;
	#endregion


	#region Main functions
	public override void Awake()
	{
		cacheText = mainText;
	}

	protected override void DrawChildGizmos()
	{
		if (!Application.isEditor)
			return;

		Gizmos.color = Color.cyan;
		// The box is drawn 20 units wider and taller than the option's rect, and the same padding
		// sets the edge offsets below.
		Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));

		Vector3 fromPos = new Vector3();
		Vector3 toPos = new Vector3();


		if (onSelect != null)
		{
			fromPos = transform.position;
			// Lines to onSelect and syndromeOption run from 10.5 times the x scale right of this
			// option to the same distance left of the target.
			fromPos.x = transform.position.x + transform.localScale.x * 10.5f;

			toPos = onSelect.transform.position;
			toPos.x = onSelect.transform.position.x - onSelect.transform.localScale.x * 10.5f;

			DrawGizmoLine(fromPos, toPos, LineType.OnSelect);
		}

		if (syndromeOption != null)
		{
			fromPos = transform.position;
			fromPos.x = transform.position.x + transform.localScale.x * 10.5f;

			toPos = syndromeOption.transform.position;
			toPos.x = syndromeOption.transform.position.x - syndromeOption.transform.localScale.x * 10.5f;

			DrawGizmoLine(fromPos, toPos, LineType.OnSelect);
		}


		if (outcomes != null && outcomes.Length > 0)
		{
			Gizmos.color = Color.cyan;


			foreach (Option o in outcomes)
			{
				if (o.Result != null)
				{
					fromPos = transform.position;
					// Half-extents of the padded boxes decide which side a line leaves from; the
					// first matching case wins.
					float height = (trans.rect.height + 20) * 0.5f;
					float width = (trans.rect.width + 20) * 0.5f;

					toPos = o.Result.transform.position;
					float height2 = (o.Result.GetTrans().rect.height + 20) * 0.5f;
					float width2 = (o.Result.GetTrans().rect.width + 20) * 0.5f;

					//if this is a coordinate that generally matches to, e.g. the right of our main event
					if (o.Result.transform.position.x > transform.position.x + width)
					{
						//set the from line position to exit the right side of the main event
						fromPos.x = transform.position.x + width;

						//set the to line position to be 50 units to the right of that
						toPos.x = fromPos.x + 50;
						toPos.y = fromPos.y;

						//draw the 'right side' mini-line
						DrawGizmoLine(fromPos, toPos, LineType.Default);

						//next, the vertical line (components)
						fromPos.x = toPos.x;
						fromPos.y = toPos.y;
						toPos.y = o.Result.transform.position.y;
						toPos.x = fromPos.x;

						DrawGizmoLine(fromPos, toPos, LineType.Default);

						//finally, the horizontal continuation to the target
						fromPos.x = toPos.x;
						fromPos.y = toPos.y;
						toPos.x = o.Result.transform.position.x - width2; //move outside by half the 'width'
					}
					else if (o.Result.transform.position.x < transform.position.x - width)
					{
						fromPos.x = transform.position.x - width;
						toPos.x = o.Result.transform.position.x + width2;
					}
					else if (o.Result.transform.position.y > transform.position.y + height)
					{
						fromPos.y = transform.position.y + height;
						toPos.y = o.Result.transform.position.y - height2;
					}
					else if (o.Result.transform.position.y < transform.position.y - height)
					{
						fromPos.y = transform.position.y - height;
						toPos.y = o.Result.transform.position.y + height2;
					}


					// If the target overlaps this option's padded box on both axes, no case
					// matches and the line joins the two centres.
					DrawGizmoLine(fromPos, toPos, LineType.Default);
				}
				else
				{
					// An outcome with no Result redraws this option's box in red.
					Gizmos.color = Color.red;
					Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));
				}
			}
		}
	}

	/// <summary>
	/// Prefix built by AffixClass or AffixSkill; Validate clears it on every call before rebuilding
	/// it.
	/// </summary>
	string affixText = string.Empty;
	bool affixingClass;
	bool affixingSkill;
	public override bool Validate()
	{
		base.Validate();

		affixingClass = false;
		affixingSkill = false;
		affixText = string.Empty;

		bool shouldValidate = false;

		// Each class maps to the name REQ_DoesPartyContainClass expects; with None the code skips
		// to the end, where the option validates.
		if (needsClass != ClassCategory.None)
		{
			switch (needsClass)
			{
				case ClassCategory.Soldier:
					shouldValidate = REQ_DoesPartyContainClass("Soldier");
					break;
				case ClassCategory.CyberNinja:
					shouldValidate = REQ_DoesPartyContainClass("Cyberninja");
					break;
				case ClassCategory.Hacker:
					shouldValidate = REQ_DoesPartyContainClass("Hacker");
					break;
				case ClassCategory.VoidPsyker:
					shouldValidate = REQ_DoesPartyContainClass("VoidPsyker");
					break;
				case ClassCategory.ForcePsyker:
					shouldValidate = REQ_DoesPartyContainClass("ForcePsyker");
					break;
				case ClassCategory.Engineer:
					shouldValidate = REQ_DoesPartyContainClass("Engineer");
					break;
				case ClassCategory.Smuggler:
					shouldValidate = REQ_DoesPartyContainClass("Smuggler");
					break;
				case ClassCategory.Prototype:
					shouldValidate = REQ_DoesPartyContainClass("Prototype");
					break;
				default:
					shouldValidate = false;
					break;
			}

			if (UseAllUnlockedClasses && !shouldValidate)
			{
				List<PlayerCharacter> pcs = Game.GetPlayerInfo().Party.GetAllCharacters_Living();
				foreach (PlayerCharacter pc in pcs)
				{
					if (pc && pc.Class.InternalName.ToString() == NeedsClassToString())
					{
						shouldValidate = true;
						break;
					}
				}
			}

			if (!shouldValidate)
				return false;


			// character may be null here, and the syndrome and party-size checks below are then
			// skipped.
			character = Game.GetPlayerInfo().Party.GetClass(needsClass.ToString());
			if (character && shouldValidate && REQ_MustNotHaveSyndrome != string.Empty && character.HasSyndrome(REQ_MustNotHaveSyndrome))
			{
				Debug.Log(this + " did not validate - " + character.GetName() + " has syndrome " + REQ_MustNotHaveSyndrome + "!");
				return false;
			}

			// Example: with AllowIfOnlyCharacter false and a single living character, the option
			// is hidden.
			if (character && !AllowIfOnlyCharacter && Game.GetPlayerInfo().Party.GetAllCharacters_Living().Count <= 1)
				return false;


			if (needsAbilityTree != AbilityTree.TreeName_Label.NONE)
			{
				// The tree test replaces the class result, so a class match with too few points in
				// the tree still fails.
				shouldValidate = HasMinSkill();

				mainText = cacheText;
				if (shouldValidate && addReqText)
				{
					AffixSkill();

					if (affixText != string.Empty)
						mainText = affixText + mainText;
				}


				if (shouldValidate && ifValidated_turnOff)
					ifValidated_turnOff.SetIsActive(false);

				if (shouldValidate && ifValidated_turnOff_also.Count > 0)
				{
					foreach (EventOption eo in ifValidated_turnOff_also)
					{
						if (eo)
							eo.SetIsActive(false);
					}
				}

				// Returns here, so when a tree is required the tree prefix is used and the class
				// prefix below is never added.
				return shouldValidate;
			}
		}


		// Reached when no class is needed (shouldValidate is false, so there is no prefix or
		// turn-off) or when the class passed with no tree requirement.
		mainText = cacheText;
		if (shouldValidate && addReqText)
		{
			AffixClass();

			if (affixText != string.Empty)
				mainText = affixText + mainText;
		}

		if (shouldValidate && ifValidated_turnOff)
			ifValidated_turnOff.SetIsActive(false);

		if (shouldValidate && ifValidated_turnOff_also.Count > 0)
		{
			foreach (EventOption eo in ifValidated_turnOff_also)
			{
				if (eo)
					eo.SetIsActive(false);
			}
		}

		return true;
	}


	void AffixClass()
	{
		string str = string.Empty;

		switch (needsClass)
		{
			case ClassCategory.Soldier:
				str = "<i>[Soldier]  </i>";
				break;
			case ClassCategory.CyberNinja:
				str = "<i>[Cyberninja]  </i>";
				break;
			case ClassCategory.Hacker:
				str = "<i>[Hacker]  </i>";
				break;
			case ClassCategory.VoidPsyker:
				str = "<i>[Void Psyker]  </i>";
				break;
			case ClassCategory.ForcePsyker:
				str = "<i>[Force Psyker]  </i>";
				break;
			case ClassCategory.Smuggler:
				str = "<i>[Smuggler]  </i>";
				break;
			case ClassCategory.Engineer:
				str = "<i>[Engineer]  </i>";
				break;
			case ClassCategory.Prototype:
				str = "<i>[Prototype]  </i>";
				break;
			default:
				str = "";
				break;
		}

		affixText = str;
	}


	void AffixSkill()
	{
		string str = string.Empty;

		if (tree)
			str = "<i>[" + tree.TreeName + " " + NeedsClassToString() + " : " + tree.PointsInvested() + "]  </i>";

		affixText = str;
	}


	/// <summary>
	/// Name used for the party scan and for the character lookups in HasMinSkill and
	/// CalculateBonusPoints; it is "null" for None.
	/// </summary>
	string NeedsClassToString()
	{
		string className = "null";

		if (needsClass != ClassCategory.None)
		{
			switch (needsClass)
			{
				case ClassCategory.Soldier:
					className = "Soldier";
					break;
				case ClassCategory.CyberNinja:
					className = "Cyberninja";
					break;
				case ClassCategory.Hacker:
					className = "Hacker";
					break;
				case ClassCategory.VoidPsyker:
					className = "VoidPsyker";
					break;
				case ClassCategory.ForcePsyker:
					className = "ForcePsyker";
					break;
				case ClassCategory.Engineer:
					className = "Engineer";
					break;
				case ClassCategory.Smuggler:
					className = "Smuggler";
					break;
				case ClassCategory.Prototype:
					className = "Prototype";
					break;
			}
		}

		return className;
	}


	/// <summary>
	/// Finds the required-class character's trees among its child components and tests the one
	/// named needsAbilityTree, treating a negative minimum as 0. A tree below the minimum ends the
	/// search with false, and if no tree matches the result is also false.
	/// </summary>
	bool HasMinSkill()
	{
		bool isValid = false;

		PlayerCharacter pc = Storyteller.GetPlayerMain().GetCharacterByClassName(NeedsClassToString()) as PlayerCharacter;
		AbilityTree[] trees = pc.GetComponentsInChildren<AbilityTree>();
		int minPoints = minPointsInTree;

		if (minPoints < 0)
			minPoints = 0;

		foreach (AbilityTree at in trees)
		{
			if (at.TreeName_Internal == needsAbilityTree)
			{
				tree = at;
				if (tree.PointsInvested() >= minPoints)
					isValid = true;
				else
				{
					isValid = false;
					break;
				}
			}
		}

		return isValid;
	}


	/// <summary>
	/// Bonus weight is the points above minPointsInTree times bonusPercentPerPoint, taken from the
	/// first matching tree in the character's AbilitySet. For example, 6 points with a minimum of 4
	/// and 5 per point gives 10. A negative per-point value is reset to 0 on the field itself, and
	/// no matching tree gives 0.
	/// </summary>
	int CalculateBonusPoints(Option option)
	{
		int bonus = 0;
		AbilityTree tree = null;
		PlayerCharacter pc = Storyteller.GetPlayerMain().GetCharacterByClassName(NeedsClassToString()) as PlayerCharacter;
		AbilitySet aSet = pc.GetComponentInChildren<AbilitySet>();
		AbilityTree[] trees = aSet.AbilityTrees;

		if (bonusPercentPerPoint < 0)
			bonusPercentPerPoint = 0;

		foreach (AbilityTree at in trees)
		{
			tree = at;

			if (tree && tree.TreeName_Internal == needsAbilityTree)
			{
				bonus = (tree.PointsInvested() - minPointsInTree) * bonusPercentPerPoint;
				break;
			}
		}

		return bonus;
	}


	public override void EvaluateChoice(EventClass callingEvent)
	{
		callingEvent.isEnabled = true;

		// Closes the event, unlocks player control and resets the cursor without rolling any
		// outcome.
		if (exitOnSelect)
		{
			callingEvent.Resolve();
			PlayerControl.SetIsLocked(false);
			PlayerControl.GetInstance().ResetContextCursor();
		}
		else
		{
			if(ChromaControl.Using() && character && character as PlayerCharacter)
				ChromaControl.AllColorToBlack((character as PlayerCharacter).Class.GetClassColor(), 0.5f, 1f);

			int maxWeight = 0;

			foreach (Option o in outcomes)
			{
				if (o == null)
					continue;

				if (o.Weight < 1)
					o.Weight = 1;

				maxWeight = maxWeight + o.Weight;

				// The bonus is computed again in the pick loop, so both loops see the same band
				// sizes as long as tree points do not change between them.
				if (o.BenefitFromBonusPoints)
					maxWeight = maxWeight + CalculateBonusPoints(o);
			}


			// Random.Range on ints excludes the upper bound, so the roll lies in 1..maxWeight;
			// with weights 2 and 3 it yields 1-5, and a single outcome of weight 1 always rolls 1.
			int rndPick = Random.Range(1, maxWeight + 1);
			int minWeight = 0;
			EventClass PreResolveEvent = null;
			Option selectedOption = null;

			foreach (Option o in outcomes)
			{
				if (o == null) continue;
				
				int weight = o.Weight;
				if (o.BenefitFromBonusPoints)
					weight = weight + CalculateBonusPoints(o);

				// Both ends of each band are inclusive, so a roll equal to a band's upper edge
				// goes to the earlier outcome; with weights 2 and 3, rolls 1-2 pick the first and
				// 3-5 the second.
				if (rndPick >= minWeight && rndPick <= minWeight + weight)
				{
					selectedOption = o;
					PreResolveEvent = o.Result;
					break;
				}

				minWeight = minWeight + weight;
			}


			//Adjust the weight of every option that was not chosen
			foreach (Option o in outcomes)
			{
				if (o == null)
					continue;

				if (o != selectedOption)
				{
					// Example: weights 2 and 3 with ifNotChosenModWeightBy 1 on the first; if the
					// second wins, the first becomes 3 for the next roll.
					o.Weight = o.Weight + o.ifNotChosenModWeightBy;

					if (o.Weight < 1)
						o.Weight = 1;
				}
			}


			if (DEBUG_showChanges)
				Debug.Log("Rolled " + rndPick + " out of " + maxWeight + " to get " + PreResolveEvent.gameObject);


			if (PreResolveEvent == null)
				print(this + "ERROR! Went to select result (" + rndPick + ") but found null!");


			//Debug
			if (DEBUG_PickThis && Application.isEditor)
			{
				PreResolveEvent = DEBUG_PickThis;
				Debug.Log("DEBUG : Choosing class option locked to : " + PreResolveEvent, this.gameObject);
			}


			//Check for stuff.
			synOptionUsed = false;

			// The syndrome check runs after the debug override, so a matching syndrome wins over
			// both the roll and DEBUG_PickThis.
			if (ifHasSyndrome != string.Empty && character && character.HasSyndrome(ifHasSyndrome))
			{
				Debug.Log(character.GetName() + " has " + ifHasSyndrome);
				PreResolveEvent = syndromeOption;
				synOptionUsed = true;
			}
			//END Check


			onSelect = PreResolveEvent;
			base.EvaluateChoice(callingEvent);

			// Moves the calling event's state to the result and copies names, trigger and popup;
			// the popup script is pointed at the result before SM_Enter so that it shows the new
			// event.
			callingEvent.TransferTo(onSelect);
			onSelect.nameRandom_cached = callingEvent.nameRandom_cached;
			onSelect.trigger = trigger;
			onSelect.nameCached = callingEvent.nameCached;
			onSelect.popUp = callingEvent.popUp;
			onSelect.popUpScript = callingEvent.popUpScript;
			onSelect.popUpScript.@event = onSelect;
			onSelect.SM_Enter();

			// A syndrome detour leaves this option active so that it can be chosen again.
			if(!synOptionUsed)
			{
				if (turnOffOnUse)
					SetIsActive(false);
			}
		}
	}


	/// <summary>
	/// Copies the trigger, cached name and popup to onSelect and enters it, like the end of
	/// EvaluateChoice but without TransferTo or the random-name copy.
	/// </summary>
	void DoSuccess(EventClass callingEvent)
	{
		onSelect.trigger = trigger;
		onSelect.nameCached = callingEvent.nameCached;
		onSelect.popUp = callingEvent.popUp;
		onSelect.popUpScript = callingEvent.popUpScript;
		onSelect.popUpScript.@event = onSelect;
		onSelect.SM_Enter();
	}

	#endregion
}
