/*
 * Swaps the mouse cursor and shows a shared hover label when the pointer is over this object,
 * picking an in-reach or out-of-reach cursor from the player's distance. The label object, its
 * Text and its Animator are static, so every instance shares one label, found by name or loaded
 * from a prefab on first use. Mouse enter and over choose the cursor, while exit, disable and
 * destroy reset it. SetCursor passes a cursor to CursorManager only while PREF_PermLook is 0, but
 * the static clears and OnDestroy call CursorManager directly.
 */
using System;
using Corale.Colore.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object=UnityEngine.Object;

[Serializable]
public class ContextualCursor : MonoBehaviour
{
	public SCCursor ContextCursor;
	public SCCursor OutOfRangeCursor;
	public string ContextText = "";
	[NonSerialized] static GameObject ContextTextObject;
	[NonSerialized] static Text ContextTextField = null;
	[NonSerialized] static Animator ContextAnimator;
	/// <summary>
	/// PlayerIsWithinReach compares against this, so a distance of 151 still counts as in reach.
	/// </summary>
	public float ContextRange = 151;
	
	/// <summary>
	/// Hover handlers return early once MaxRange finds the player at 500 units or more.
	/// </summary>
	private float maxRange = 500;
	
	
	public bool _isActive = true;
	public EventTrigger eventTrigger;
	public Room room;
	
	public bool useMaxRange = true;

	public bool isHub;
	public Text hubText;

	public virtual void Enable()
	{
		_isActive = true;
	}

	public virtual void Disable()
	{
		_isActive = false;
		SetCursor(null);
		ClearContextText();
	}

	public virtual void OnDisable()
	{
		SetCursor(null);
		ClearContextText();
	}

	public static Canvas GetContextCanvas()
	{
		if(!ContextTextObject) {
			ContextTextObject = GameObject.Find("ContextText");
			
			if (!ContextTextObject) {
				// Renamed so later GameObject.Find calls reuse this copy instead of loading
				// another.
				ContextTextObject = Instantiate(Resources.Load("UI/Cursors/ContextTextPrefab", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				ContextTextObject.name = "ContextText";
			}
			
			ContextTextField = ContextTextObject.GetComponentInChildren<Text>();
		}
		
		return ContextTextObject ? ContextTextObject.GetComponent<Canvas>() : null;
	}

	/// <summary>
	/// Set at the end of OnDestroy so hover handlers do nothing afterwards; it stays false when
	/// OnDestroy returns early.
	/// </summary>
	private bool destroying = false;
	public virtual void Start ()
	{
		// Without a ContextCursor, no textures, label or room are set up.
		if(ContextCursor == null)
		    return; 
		
		if(!ContextCursor.CursorTexture)
			ContextCursor.CursorTexture = Resources.Load("UI/Cursors/Cursor02_Active", typeof(Texture2D)) as Texture2D;
		
		if(!OutOfRangeCursor.CursorTexture)
			OutOfRangeCursor.CursorTexture = Resources.Load("UI/Cursors/Cursor02_Inactive", typeof(Texture2D)) as Texture2D;
		
		if(!ContextTextObject) {
			ContextTextObject = GameObject.Find("ContextText");
			
			if (!ContextTextObject) {
				ContextTextObject = Instantiate(Resources.Load("UI/Cursors/ContextTextPrefab", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				ContextTextObject.name = "ContextText";
			}
			
			ContextTextField = ContextTextObject.GetComponentInChildren<Text>();
		}


		if (isHub)
			return;

		// The room of the nearest nav node lets MaxRange treat a disabled room as out of range.
		if (Game.GetMap())
		{
			NavNode nearNode = Game.GetMap().FindNearestNodeTo(transform.position);
			if (nearNode)
				room = nearNode.GetRoom();
		}
	}

	/// <summary>
	/// Returns true only when useMaxRange is on, a player exists, and the player is 500 or more
	/// units away or the room is disabled. For example, 499 units in an enabled room gives false.
	/// </summary>
	public virtual bool MaxRange()
	{
		if (useMaxRange)
		{
			if (PlayerControl.GetInstance() && (Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) >= maxRange || (room && !room.GetIsEnabled())))
				return true;
		}
		else
			return false;
		
		return false;
	}

	public virtual void OnMouseEnter()
	{
		if (destroying)
			return;

		if (hubText)
			hubText.text = ContextText;
		else
		{
			if (PlayerControl.GetInstance() && _isActive == true && !PlayerControl.IsLocked())
			{
				if (MaxRange())
					return;

				if(ContextTextObject) {
					if (!ContextAnimator)
						ContextAnimator = ContextTextObject.GetComponent<Animator>();
				
					// An empty ContextText shows no label but still sets the cursor below.
					if(ContextText != string.Empty) {
						if (!ContextTextField)
							ContextTextField = ContextTextObject.GetComponentInChildren<Text>();
						ContextTextObject.SetActive(true);
						if (ContextAnimator)
							ContextAnimator.Play("Activate");
						ContextTextField.text = ContextText;
						MusicPlayer.GetInstance().PlayUiSound("event:/ui/gameplay_roll");
						
						if (UIView_ExploreMode.GetInstance())
							UIView_ExploreMode.GetInstance().FreeLook_Over();
					}
				}
				
				// With ContextRange 151, a player 120 units away gets ContextCursor and one 200
				// away gets OutOfRangeCursor.
				if (PlayerIsWithinReach())
				{
					UIView_ExploreMode.GetInstance().FreeLook_Inspecting();
					SetCursor(ContextCursor);
				}
				else
					SetCursor(OutOfRangeCursor);
			}
			// Runs outside the checks above, so with useMaxRange off the context cursor is set
			// even when the player is locked, inactive or out of reach.
			if (!useMaxRange)
				SetCursor(ContextCursor);
		}
	}

	/// <summary>
	/// Runs every frame while hovered, so the current cursor is compared first to avoid setting it
	/// again.
	/// </summary>
	public virtual void OnMouseOver()
	{
		if (destroying)
			return;

		if (isHub)
		{
			SetCursor(ContextCursor);
		}
		else if (_isActive == true && !PlayerControl.IsLocked())
		{
			if (MaxRange())
				return;
					
			
			
			if (PlayerIsWithinReach())
			{
				UIView_ExploreMode.GetInstance().FreeLook_Inspecting();
				if (CursorManager.GetCursor() != ContextCursor)
					SetCursor(ContextCursor);
			}
			else
			{
				if(CursorManager.GetCursor() != OutOfRangeCursor)
					SetCursor(OutOfRangeCursor);
			}
		}
	}

	public virtual void Button_MouseExit()
	{
		if (hubText)
			hubText.text = "";
		SetCursor(null);
	}

	/// <summary>
	/// The hub text is always cleared, but the cursor is reset only when active and not locked.
	/// </summary>
	public virtual void OnMouseExit()
	{
		if (hubText)
			hubText.text = "";
		if (_isActive && !PlayerControl.IsLocked())
		{
			SetCursor(null);
			if (UIView_ExploreMode.GetInstance())
				UIView_ExploreMode.GetInstance().FreeLook_Out();
		}
	}

	/// <summary>
	/// Skipped when this instance has no text, so it does not blank a label another instance set.
	/// </summary>
	public virtual void ClearContextText(){
		if(ContextText != string.Empty && ContextTextObject) {
			if (ContextAnimator)
				ContextAnimator.Play("InactiveIdle");
			if (ContextTextField)
				ContextTextField.text = "";
		}
	}

	public static void ClearContextTextImmediate()
	{
		if (ContextTextObject)
		{
			if (ContextAnimator)
				ContextAnimator.Play("InactiveIdle");
			if (ContextTextField)
				ContextTextField.text = "";
		}
	}

	/// <summary>
	/// A destroyed object tests false, so the next Start or GetContextCanvas finds or loads a new
	/// label.
	/// </summary>
	public static void DestroyContextObject()
	{
		if (ContextTextObject)
			Destroy(ContextTextObject);
	}
	
	public static void ClearImmediate()
	{
		ClearCursorImmediate();
		ClearContextTextImmediate();
	}

	public static void ClearCursorImmediate()
	{
		CursorManager.SetCursor(null);
		
		if (UIView_ExploreMode.GetInstance())
			UIView_ExploreMode.GetInstance().FreeLook_Out();
		if (PlayerControl.GetInstance())
			PlayerControl.GetInstance().SetLooking(false);
	}


	/// <summary>
	/// Destroys only this component, which also runs OnDestroy's reset.
	/// </summary>
	public virtual void SM_DestroyContextCursor()
	{
		if (UIView_ExploreMode.GetInstance())
			UIView_ExploreMode.GetInstance().FreeLook_Out();
		if (PlayerControl.GetInstance())
			PlayerControl.GetInstance().SetLooking(false);
		Destroy(this);
	}


	/// <summary>
	/// Cleanup is skipped while quitting or leaving or loading a mission.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (Game.IsQuitting)
			return;

		if (Game.IsLeavingMission || Game.IsLoadingMission)
			return;
		
		if (hubText)
			hubText.text = "";

		ClearContextTextImmediate();
		CursorManager.SetCursor (null);
		
		if (UIView_ExploreMode.GetInstance())
			UIView_ExploreMode.GetInstance().FreeLook_Out();
		if (PlayerControl.GetInstance())
			PlayerControl.GetInstance().SetLooking(false);
		destroying = true;
	}

	public virtual bool PlayerIsWithinReach()
	{
		if (PlayerControl.GetInstance())
		{
			return Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) <= ContextRange;
		}

		// With no player, every hover counts as in reach.
		return true;
	}


	private void SetCursor(SCCursor cursor)
	{
		if (cursor == null)
			ClearContextText();
		// PlayerPrefs.GetInt gives 0 for a missing key, so cursors change until the preference is
		// set nonzero.
		if (PlayerPrefs.GetInt("PREF_PermLook") == 0)
			CursorManager.SetCursor(cursor);
	}
}
