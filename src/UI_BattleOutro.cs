/*
 * Builds the end-of-battle debrief. Add creates one card per character under the layout grid and
 * records it in a list. Display plays each card's intro in turn. The first clickUpdate after
 * Summary finishes every card and closes the screen. The card list is the shared state: Clear
 * destroys the cards and replaces the list. Closing tells CombatManager that the outro is done.
 */
using UnityEngine;

public class UI_BattleOutro : SCMenu
{
	public UICharacter_Debrief characterPrefab;
	public UnityEngine.UI.HorizontalLayoutGroup characterGrid;
	public float XPCountdownDuration;
	public GameObject outroPanel;
	private bool _isAnimatingIntro;
	private int _clickCount;
	private System.Collections.Generic.List<UICharacter_Debrief> _profileList;
	private bool clicked;
	public float displayDelay;
	public UI_BattleOutro()
	{
		XPCountdownDuration = 3;
		_profileList = new System.Collections.Generic.List<UICharacter_Debrief>();
		displayDelay = 0.15f;
	}
	public virtual void FleeCombat()
	{
	}
	public virtual void Add(PlayerCharacter c, float xp)
	{
		UICharacter_Debrief ui = Object.Instantiate<UICharacter_Debrief>(characterPrefab);
		ui.SetCharacter(c);
		// Parenting with worldPositionStays false keeps the prefab's local values. Scale and
		// position are then reset so the layout group controls where the card sits.
		ui.transform.SetParent(characterGrid.transform, false);
		ui.transform.localScale = Vector3.one;
		ui.transform.localPosition = Vector3.zero;
		// The XP is cast to int, so any fraction is dropped: 12.9 becomes 12.
		ui.AddCharacter(c, (int) xp);
		_profileList.Add(ui);
	}
	public virtual System.Collections.IEnumerator Display()
	{
		UnityEngine.Animator anim = null;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_profileList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is UICharacter_Debrief)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
			UICharacter_Debrief value = (UICharacter_Debrief) current;
			if (value)
			{
				// Each card waits displayDelay (0.15 s by default) before its intro, so with three
				// cards the last starts about 0.45 s in. The card is checked again after the wait
				// because Clear may have destroyed it in the meantime.
				yield return new WaitForSeconds(displayDelay);
				if (value)
				{
					anim = value.GetComponent<UnityEngine.Animator>();
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, value);
					if (anim)
					{
						anim.enabled = true;
						// An animator that has not initialised yet is rebound so that Play can
						// find the Intro state.
						if (!anim.isInitialized) anim.Rebind();
						anim.Play("Intro");
					}
				}
			}
		}
	}
	public virtual void Summary()
	{
		Clear();
		outroPanel.SetActive(true);
		clicked = false;
	}
	public override void Clear()
	{
		UICharacter_Debrief ui;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_profileList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is UICharacter_Debrief)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
			ui = (UICharacter_Debrief) current;
			if (ui)
			{
				Object.Destroy(ui.gameObject);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, ui);
			}
		}
		_profileList = new System.Collections.Generic.List<UICharacter_Debrief>();
	}
	public override void clickUpdate()
	{
		UI_BattleOutro self_ = this;
		// The flag makes later clicks do nothing until Summary resets it.
		if (clicked) return;
		clicked = true;
		UICharacter_Debrief ui;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_profileList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is UICharacter_Debrief)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
			ui = (UICharacter_Debrief) current;
			if (ui)
			{
				ui.Complete();
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, ui);
			}
		}
		self_.Exit();
	}
	private void Exit()
	{
		Clear();
		enabled = false;
		gameObject.SetActive(false);
		CombatManager.GetInstance().BattleOutroComplete();
	}
}
