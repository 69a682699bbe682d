/// <summary>
/// Sets the event's main text and left portrait from the classes present in the party. Each time
/// the event is entered, `Apply` marks every `ClassText` whose class the party contains, then
/// either picks one of those entries at random or falls back to `DefaultText`. It can then swap in
/// the portrait of a party member of that class. `SetLabelText` previews a chosen entry's text on a
/// `UI.Text` label, using the `EDITOR_SetClassText` index.
/// </summary>
public class EventClass_ByClass : EventClass
{
	public bool UseRandomClassText;
	public string DefaultText;
	public ClassText[] ClassTexts;
	public bool UseClassPortait;
	public int EDITOR_SetClassText;
	/// <summary>
	/// When set, the chosen class text is added after `DefaultText` instead of replacing it.
	/// </summary>
	public bool appendClassText;
	
	public EventClass_ByClass()
	{
		UseRandomClassText = true;
		UseClassPortait = true;
		// -1 is outside the valid index range, so the label preview shows `DefaultText`.
		EDITOR_SetClassText = -1;
	}
	
	public override void SM_Enter_Parent(EventTrigger trigger)
	{
		// `Apply` runs before the base enter so that `mainText` and `imageLeft` are already set
		// when the base code runs.
		Apply();
		base.SM_Enter_Parent(trigger);
	}
	
	public override void SM_Enter()
	{
		Apply();
		base.SM_Enter();
	}
	
	/// <summary>
	/// Rewrites `mainText` and possibly `imageLeft` from the `ClassTexts` whose class is in the
	/// party.
	/// </summary>
	private void Apply()
	{
		var foundClass = false;
		ClassText classText = null;
		string className = null;
		// The flags persist on the serialized entries, so they are cleared first; otherwise
		// entries matched on an earlier entry would stay valid.
		foreach( ClassText ct in ClassTexts )
		{
			ct.isValid = false;
		}
		if( appendClassText ) mainText = DefaultText;
		foreach( ClassText ct in ClassTexts )
		{
			if( REQ_DoesPartyContainClass( ct.NeedsClass.ToString() ) )
			{
				foundClass = true;
				ct.isValid = true;
				className = ct.NeedsClass.ToString();
			}
		}
		if( !foundClass ) mainText = DefaultText;
		else
		{
			if( UseRandomClassText )
			{
				// `Range(int, int)` excludes the upper bound, so the draw is 0 to Length-1. It
				// redraws until it hits a valid entry, which exists because `foundClass` is true.
				// For example, with three entries and only index 1 valid, draws of 0 or 2 are
				// repeated.
				classText = ClassTexts[UnityEngine.Random.Range( 0, ClassTexts.Length )];
				while( !classText.isValid ) classText = ClassTexts[UnityEngine.Random.Range( 0, ClassTexts.Length )];
				if( appendClassText ) mainText += classText.Text;
				else mainText = classText.Text;
				className = classText.NeedsClass.ToString();
			}
			// With random text off, className is the last valid entry found in the loop. The lookup
			// searches the same party as REQ_DoesPartyContainClass, so it finds that character.
			if( UseClassPortait )
			{
				var classImage = GetPlayerCharacterByClass( className, !Game.GetMission() ).Class.DefaultEventImage;
				if( classImage ) imageLeft = classImage;
			}
		}
	}
	
	public override void SetLabelText()
	{
		if( !textInput )
		{
			textInput = gameObject.AddComponent<global::UnityEngine.UI.Text>();
			textInput.text = mainText;
			textInput.transform.localScale = UnityEngine.Vector3.one;
		}
		if( textInput )
		{
			if( ClassTexts != null )
			{
				// An index outside the array range, such as the default -1, shows the default
				// text.
				if( EDITOR_SetClassText >= ClassTexts.Length || EDITOR_SetClassText < 0 ) textInput.text = DefaultText;
			}
			if( EDITOR_SetClassText < ClassTexts.Length && EDITOR_SetClassText >= 0 && ClassTexts[EDITOR_SetClassText] != null ) textInput.text = ClassTexts[EDITOR_SetClassText].Text;
			mainText = textInput.text;
		}
	}
}
/// <summary>
/// One class-specific line of event text. `isValid` is recomputed on every `Apply`.
/// </summary>
[System.Serializable]
public class ClassText
{
	public EventOption_Class.ClassCategory NeedsClass;
	public string Text;
	
	public bool isValid;
	
	public ClassText()
	{
		Text = "UNDEFINED";
	}
}
