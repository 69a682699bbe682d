/*
 * Toggles the chosen option only when an option is assigned and the passed code exactly matches
 * code.
 */
using UnityEngine;

[System.Serializable]
public class LinkListener_ToggleOption : LinkListener {
	public EventOption OptionToToggle;
	public string code;
	
	public LinkListener_ToggleOption() : base() {
	}
	
	public override void TriggerLink(string passCode) {
		if ((OptionToToggle != null) && passCode == code) {
			OptionToToggle.ToggleIsActive();
		}
	}
}
