/*
 * Handles mouse input on a combat character. A right-click raycasts and, when this character's
 * collider is hit, opens its battle icon's long inspect list. Left-click, hover and exit pass the
 * character to the CombatTargeting found on the "Main" object. Init must run before Update or the
 * mouse callbacks, because combatManagerScript is used without a check. Each handler first returns
 * when the player cannot act, and all except Update also return while an inspection is open.
 */
using UnityEngine;

public class MobCombatTargeter : MonoBehaviour {
	
	public CombatManager combatManagerScript;
	
	public CombatTargeting CombatTargetingScript;
	
	public Character myCharacter;
	
	public Texture2D cursor_mouseOver_targeting;
	
	public virtual void  Init (CombatManager script, Character chara)
	{
		CombatTargetingScript = GameObject.Find("Main").GetComponent<CombatTargeting>();
		
		combatManagerScript = script;
		
		// Read from this GameObject's own Character component rather than from the chara argument.
		myCharacter = gameObject.GetComponent<Character>();
	}
	
	public virtual void Update ()
	{
        // Every targeter instance polls this, so one right-click raycasts once per character; only
        // the one whose collider is hit acts.
        if (Input.GetButtonDown("Fire2"))
        {
			if( !combatManagerScript.PlayerCanAct() ) return;
			OnRightClick();
        }
	}
	
	public virtual void OnRightClick ()
	{
		if( !combatManagerScript.PlayerCanAct() ) return;
		if(combatManagerScript.GetIsInspecting() == true) return;
		
		if(CombatTargetingScript)
		{
			if(CombatTargetingScript.InPanels()) return;
		}
		
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit)){
            if(myCharacter){
				// Compares against the first Collider on the character's GameObject, so hits on
				// other colliders do not match.
				if(hit.collider == myCharacter.gameObject.GetComponent<Collider>())
				{
                    var b = myCharacter.GetBattleIcon();
                    if(b){
                        b.Inspect_Clear();
                        b.Inspect_LongList();
                    }
				}
			}
		}
		
	}
	
	public virtual void  OnMouseDown ()
	{
		if( !combatManagerScript.PlayerCanAct() ) return;
		if(combatManagerScript.GetIsInspecting() == true) return;
		
		if(CombatTargetingScript)
		{
			if(CombatTargetingScript.InPanels()) return;
			// A click counts as a target choice only while the state string is exactly
			// "targeting".
			if(CombatTargetingScript.state == "targeting")
			{
				CombatTargetingScript.CombatTouch(myCharacter);
			}
		}
	}
	
	public virtual void OnMouseOver ()
	{
		if( !combatManagerScript.PlayerCanAct() ) return;
		if(combatManagerScript.GetIsInspecting() == true) return;
		
		if(CombatTargetingScript)
		{
			if(CombatTargetingScript.InPanels()) return;
			if(CombatTargetingScript.state == "targeting")
			{
				if(myCharacter)
				{
					if(myCharacter.GetBattleIconScript())
						myCharacter.GetBattleIconScript().ToggleHighlight(true);
						
					CombatTargetingScript.KeyTouch(myCharacter);
				}
				
				// The highlight cursor is loaded from Resources on first hover and then kept on
				// this instance.
				if(!cursor_mouseOver_targeting)
					cursor_mouseOver_targeting = (Texture2D)Resources.Load("UI/Cursors/Cursor01Highlight", typeof(Texture2D));
				
				Cursor.SetCursor(cursor_mouseOver_targeting, Vector2.zero, CursorMode.Auto);
				
				CombatTargetingScript.CheckOffScreen(myCharacter);
			}
			// change cursor here
			else PlayerControl.GetInstance().ResetContextCursor();
		}
	}
	
	public virtual void  OnMouseExit ()
	{
		if( !combatManagerScript.PlayerCanAct() ) return;
		if(combatManagerScript.GetIsInspecting() == true) return;
		
		if(myCharacter)
		{
			if(myCharacter.GetBattleIconScript())
				CombatTargetingScript.MouseOffTarget(myCharacter);
		}
		// Runs whether or not the character has a battle icon script, so Init must have found
		// CombatTargeting.
		CombatTargetingScript.HideBattleIconOffScreen(myCharacter);
		
		// change cursor here
		PlayerControl.GetInstance().ResetContextCursor();
	}
	
}
