/*
 * Defines a selectable choice inside an event: it holds display text, an optional next event and
 * the EventEffect components on its GameObject, and hands control to that next event when chosen.
 * Callers check Validate to decide whether to show it, read its text through GetMainText, then
 * call EvaluateChoice and ApplyEffects when it is picked. In the editor, OnDrawGizmos keeps a Text
 * component and mainText in step and draws boxes and lines linking options to their target events.
 * Subclasses override DrawChildGizmos, Validate and EvaluateChoice to branch to other events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class EventOption : MonoBehaviour
{
	/// <summary>
	/// Picks the line colour in DrawGizmoLine: Default is white, OnSelect green and OnFail red.
	/// </summary>
	[System.Serializable]
	public enum LineType
	{
		Default = 0,
		OnSelect = 1,
		OnFail = 2 
	}

	public bool drawGizmos = true;
	/// <summary>
	/// Overwritten by each REQ_DoesPartyContainClass call, so it holds the last party list that was
	/// checked.
	/// </summary>
	protected List<PlayerCharacter> playerParty = new List<PlayerCharacter>();
	public string mainText = "* NO TEXT FOUND *";
	public bool isSpecial;
	public EventClass onSelect;
	public bool isActive = true;
	public bool showIfOnlyPartMember = true;
	public Text textInput;

	protected RectTransform trans;
	public EventTrigger trigger;
	public bool disableWhenSelected;

	/// <summary>
	/// Cached from the EventEffect components on this GameObject, filled in Start or lazily by
	/// ApplyEffects.
	/// </summary>
	protected EventEffect[] effects;
	/// <summary>
	/// Set by the first DumpEditorComponents call so that later calls do nothing.
	/// </summary>
	protected bool dumped = false;

	public EventOption()
	{
		// Registers with the map object under the name "EventOption" when one exists at
		// construction; with none, no registration happens.
		if (Game.GetMapFoo())
			Game.GetMapFoo().RegisterComponent(this, "EventOption");
	}

	public virtual void Start()
	{
		effects = gameObject.GetComponents<EventEffect>();
	}

	public virtual void Awake()
	{
		// Caches or creates the RectTransform early so that gizmo drawing can read trans.
		GetTrans();
	}

	public virtual void SetIsActive(bool active)
	{
		// Every change is passed to the map's LogEventOption; with no map, only the field changes.
		isActive = active;
		if(Game.GetMap() != null)
			Game.GetMap().LogEventOption(this, active);
	}

	public virtual void ToggleIsActive()
	{
		SetIsActive(!isActive);
	}

	public virtual string GetMainText(EventClass caller)
	{
		// With a calling event, the text goes through its replacements first and then its string
		// parsing, so the parser sees the already-replaced text; without a caller the raw text is
		// returned.
		if(caller)
		{
			string customText = caller.CheckReplace(mainText);
			customText = caller.ParseString(customText);
			return customText;
		}
		else
			return mainText;
	}

	public virtual RectTransform GetTrans()
	{
		// Returns the cached transform; otherwise it fetches one and adds a RectTransform if the
		// GameObject has none, so the result is not null.
		if(trans)
			return trans;
		else
		{
			trans = gameObject.GetComponent<RectTransform>();
			if(!trans)
				trans = gameObject.AddComponent<RectTransform>();
			return trans;
		}
	}

	public virtual void DumpEditorComponents()
	{
		if(dumped)
			return;
		// Turns off the editor-only helpers: the Text used for authoring and the gizmo drawing.
		dumped = true;
		if(textInput)
			textInput.enabled = false;
		drawGizmos = false;
	}

	public virtual void OnDrawGizmos()
	{
		if(!drawGizmos)
			return;

		// Makes sure a Text component exists, seeding it from mainText only when it is first found
		// or added.
		if(!textInput)
		{
			textInput = gameObject.GetComponent<Text>();
			if(!textInput)
				textInput = gameObject.AddComponent<Text>();
			textInput.text = mainText;
			textInput.transform.localScale = Vector3.one;
		}

		// The Text acts as the editing surface: whatever is typed into it is copied back into
		// mainText on each draw.
		if(textInput)
			mainText = textInput.text;

		if(!trans)
			trans = gameObject.GetComponent<RectTransform>();

		// Skips drawing while the RectTransform exists and has not moved or resized.
		if(trans && !trans.hasChanged)
			return;

		if(!drawGizmos)
			return;

		DrawChildGizmos();
	}

	protected virtual void DrawChildGizmos()
	{
		if(!Application.isEditor)
			return;

		// Draws a box 20 units wider and taller than the rect, then connects it to onSelect.
		Gizmos.color = Color.grey;
		Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));

		Vector3 lineStart;
		Vector3 lineEnd;

		if(onSelect != null)
		{
			lineStart = transform.position;
			float childHeight = (trans.rect.height + 20) * 0.5f;
			float childWidth = (trans.rect.width + 20) * 0.5f;
			lineEnd = onSelect.transform.position;
			float endWidth = (onSelect.GetTrans().rect.width + 20) * 0.5f;
			float endHeight = (onSelect.GetTrans().rect.height + 20) * 0.5f;
			// Anchors the line to facing box edges. For example, this box at x 0 with width 100
			// has half-width 60, and a target at x 200 with width 80 has half-width 50, so the
			// line runs from x 60 to x 150. A horizontal offset wins over a vertical one, and if
			// the boxes overlap on both axes the centres are joined.
			if(onSelect.transform.position.x > transform.position.x + childWidth)
			{
				lineStart.x = transform.position.x + childWidth;
				lineEnd.x = onSelect.transform.position.x - endWidth;
			}
			else if(onSelect.transform.position.x < transform.position.x - childWidth)
			{
				lineStart.x = transform.position.x - childWidth;
				lineEnd.x = onSelect.transform.position.x + endWidth;
			}
			else if(onSelect.transform.position.y > transform.position.y + childHeight)
			{
				lineStart.y = transform.position.y + childHeight;
				lineEnd.y = onSelect.transform.position.y - endHeight;
			}
			else if(onSelect.transform.position.y < transform.position.y - childHeight)
			{
				lineStart.y = transform.position.y - childHeight;
				lineEnd.y = onSelect.transform.position.y + endHeight;
			}

			DrawGizmoLine(lineStart, lineEnd, LineType.Default);
		}
	}

	protected virtual void DrawConnection(EventClass item)
	{
		DrawConnection(item, LineType.Default);
	}

	/// <summary>
	/// Uses the same edge anchoring as DrawChildGizmos, coloured by lineType; nothing is drawn for
	/// a null item.
	/// </summary>
	protected virtual void DrawConnection(EventClass item, LineType lineType)
	{
		Vector3 lineStart;
		Vector3 lineEnd;
		float childHeight = (trans.rect.height + 20) * 0.5f;
		float childWidth = (trans.rect.width + 20) * 0.5f;
		lineStart = transform.position;
		float endWidth;
		float endHeight;

		if(item)
		{
			lineEnd = item.transform.position;
			endWidth = (item.GetTrans().rect.width + 20) * 0.5f;
			endHeight = (item.GetTrans().rect.height + 20) * 0.5f;
			if(item.transform.position.x > transform.position.x + childWidth)
			{
				lineStart.x = transform.position.x + childWidth;
				lineEnd.x = item.transform.position.x - endWidth;
			}
			else if(item.transform.position.x < transform.position.x - childWidth)
			{
				lineStart.x = transform.position.x - childWidth;
				lineEnd.x = item.transform.position.x + endWidth;
			}
			else if(item.transform.position.y > transform.position.y + childHeight)
			{
				lineStart.y = transform.position.y + childHeight;
				lineEnd.y = item.transform.position.y - endHeight;
			}
			else if(item.transform.position.y < transform.position.y - childHeight)
			{
				lineStart.y = transform.position.y - childHeight;
				lineEnd.y = item.transform.position.y + endHeight;
			}
			DrawGizmoLine(lineStart, lineEnd, lineType);
		}
	}

	protected virtual void DrawGizmoLine(Vector3 lineStart, Vector3 lineEnd, LineType lineType = LineType.Default)
	{
		// Only these three values change the colour; any other value leaves the current Gizmos
		// colour.
		if(lineType == LineType.Default)
			Gizmos.color = Color.white;
		if(lineType == LineType.OnSelect)
			Gizmos.color = Color.green;
		if(lineType == LineType.OnFail)
			Gizmos.color = Color.red;
		Gizmos.DrawLine(lineStart, lineEnd);
	}

	protected virtual bool REQ_DoesPartyContainClass(string className)
	{
		bool isAlive = true;
		// During a mission only the selected characters are checked; otherwise every living
		// character is.
		if(Game.GetMission())
			playerParty = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		else
			playerParty = Game.GetPlayerInfo().Party.GetAllCharacters_Living();

		bool classCheck = false;
		foreach(PlayerCharacter p in playerParty)
		{
			// The result is true if any non-null member has a matching class internal name and is
			// alive; an empty party gives false.
			if(p != null && p.Class.InternalName.ToString() == className && p.GetIsAlive() == isAlive)
				classCheck = true;
		}
		return classCheck;
	}

	public virtual void ApplyEffects(EventClass @event)
	{
		if(transform.gameObject)
		{
			// Fetches the effects here when Start has not run yet.
			if(effects == null)
				effects = transform.gameObject.GetComponents<EventEffect>();

			if(effects != null)
			{
				for(int ui = 0; ui < effects.Length; ui++)
				{
					// Null entries are skipped, and each effect is triggered before its trigger is
					// logged.
					if(effects[ui])
					{
						effects[ui].TriggerEffect(@event);
						effects[ui].LogTrigger();
					}
				}
			}
		}
	}

	public virtual bool Validate()
	{
		// Parses as (showIfOnlyPartMember || count > 1) ? isActive : false. With
		// showIfOnlyPartMember off and one living selected member it returns false; with two it
		// returns isActive.
		return showIfOnlyPartMember || Game.GetPlayerInfo().Party.GetSelectedCharacters_Living().Count > 1 ? isActive : false;
	}

	public virtual bool ChoiceIsValid()
	{
		return true;
	}

	public virtual void EvaluateChoice(EventClass callingEvent)
	{
		// With no onSelect the choice does nothing here. The name cache, trigger and encounter AI
		// are copied onto onSelect before TransferTo, so the next event starts with them.
		if(onSelect != null)
		{
			onSelect.nameRandom_cached = callingEvent.nameRandom_cached;
			onSelect.trigger = trigger;
			onSelect.SetEncounterAI(callingEvent.GetEncounterAI());
			callingEvent.TransferTo(onSelect);
			if(disableWhenSelected)
				SetIsActive(false);
		}
	}

	protected virtual void DrawGizmoConnection(EventClass target)
	{
		DrawGizmoConnection(target, Color.white);
	}

	protected virtual void DrawGizmoConnection(EventClass target, Color c)
	{
		// Unlike DrawConnection, this also requires the target to yield a RectTransform before
		// drawing.
		if(target && target.GetTrans())
		{
			Vector3 lineStart;
			Vector3 lineEnd;
			lineStart = transform.position;
			float childHeight = (trans.rect.height + 20) * 0.5f;
			float childWidth = (trans.rect.width + 20) * 0.5f;
			lineEnd = target.transform.position;
			float endWidth = (target.GetTrans().rect.width + 20) * 0.5f;
			float endHeight = (target.GetTrans().rect.height + 20) * 0.5f;
			if(target.transform.position.x > transform.position.x + childWidth)
			{
				lineStart.x = transform.position.x + childWidth;
				lineEnd.x = target.transform.position.x - endWidth;
			}
			else if(target.transform.position.x < transform.position.x - childWidth)
			{
				lineStart.x = transform.position.x - childWidth;
				lineEnd.x = target.transform.position.x + endWidth;
			}
			else if(target.transform.position.y > transform.position.y + childHeight)
			{
				lineStart.y = transform.position.y + childHeight;
				lineEnd.y = target.transform.position.y - endHeight;
			}
			else if(target.transform.position.y < transform.position.y - childHeight)
			{
				lineStart.y = transform.position.y - childHeight;
				lineEnd.y = target.transform.position.y + endHeight;
			}

			DrawGizmoLine(lineStart, lineEnd, c);
		}
	}

	protected virtual void DrawGizmoLine(Vector3 lineStart, Vector3 lineEnd, Color c)
	{
		// Black acts as a keep-current marker: the line then uses whatever Gizmos colour is
		// already set.
		if(c != Color.black)
			Gizmos.color = c;
		Gizmos.DrawLine(lineStart, lineEnd);
	}

	/// <summary>
	/// Empty hooks that subclasses can override to accept codes.
	/// </summary>
	public virtual void SM_SetOptionCode(string code) {}
	public virtual void SM_SetUnlockCode(string code) {}
}
