/*
 * Shows one key-binding row of the controls menu. setKey stores the raw action name and shows
 * readable labels for the action and its key. changePrimaryKey shows a wait panel, asks cInput to
 * change the key in slot 1, and starts waitforKey. That coroutine polls each frame until any key
 * goes down, then hides the panel and refreshes the menu.
 */
using UnityEngine;

public class UI_OptionsControlButton : MonoBehaviour
{
	public UnityEngine.UI.Text keyDisplayName;
	public UnityEngine.UI.Text keyDisplay;
	public UI_Options_Controls controlMenu;
	public GameObject waitPanel;
	public string _keyName;
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	public virtual void setKey(string name, string key)
	{
		// The raw name is stored before the switch rewrites it for display, because
		// changePrimaryKey passes the stored name to cInput.ChangeKey.
		_keyName = name;
		switch (name)
		{
			case "Mouse1":
			name = "Mouse1 (RMB)";
			break;
			case "MoveForward":
			name = "Move Forward";
			break;
			case "MoveBack":
			name = "Move Back";
			break;
			case "TurnLeft":
			name = "Turn Left";
			break;
			case "TurnRight":
			name = "Turn Right";
			break;
			case "StrafeLeft":
			name = "Strafe Left";
			break;
			case "StrafeRight":
			name = "Strafe Right";
			break;
			case "CharacterMenu":
			name = "Character Menu";
			break;
			case "InventoryMenu":
			name = "Inventory Menu";
			break;
			case "AbilityMenu":
			name = "Ability Menu";
			break;
			case "InfoMenu":
			name = "Info Menu";
			break;
			case "MiniMap":
			name = "Open Map";
			break;
		}
		if (keyDisplayName) keyDisplayName.text = name;
		if (keyDisplay)
		{
			keyDisplay.text = key;
			switch (key)
			{
				case "Mouse1":
				keyDisplay.text = "Right Mouse Button";
				break;
				case " ":
				keyDisplay.text = "Space";
				break;
			}
		}
	}
	public virtual void changePrimaryKey()
	{
		waitPanel.SetActive(true);
		cInput.ChangeKey(_keyName, 1, false, true);
		StartCoroutine(waitforKey());
	}
	public virtual void OnEnable()
	{
		Vector3 v = gameObject.transform.localPosition;
		// Each time the row is enabled, its z position is zeroed and its scale reset to one, which
		// undoes any offset or scaling inherited from the parent.
		v.z = 0;
		gameObject.transform.localPosition = v;
		gameObject.transform.localScale = Vector3.one;
	}
	public virtual System.Collections.IEnumerator waitforKey()
	{
		bool isTrue = true;
		bool keypress = false;
		float elapsedTime = 0.001f;
		while (keypress != isTrue)
		{
			if (Input.anyKeyDown)
			{
				waitPanel.SetActive(false);
				controlMenu.Refresh();
				keypress = true;
				yield break;
			}
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
}
