/*
 * When Activate is set, every transform under this object, itself included, is compared against
 * five required names. Each match is logged as found, and then an error line is logged for each
 * name with no match. The flag resets itself, so each set runs the check once. Matches use exact,
 * case-sensitive GameObject names.
 */
using UnityEngine;

[System.Serializable]
public class JasonsBoneChecker : MonoBehaviour {
	/// <summary>
	/// Set from the Inspector to request a check; Update clears it before scanning.
	/// </summary>
	public bool Activate = false;

	private bool found_Root = false;
	private bool found_Head = false;
	private bool found_Eye = false;
	private bool found_Hit_FX = false;
	private bool found_shieldFx = false;

	/// <summary>
	/// These strings are the exact GameObject names the check requires, so editing one changes what
	/// counts as present.
	/// </summary>
	private string name_Root = "Root";
	private string name_Head = "Head";
	private string name_Eye = "Eye";
	private string name_Hit_FX = "Hit_FX";
	private string name_shieldFx = "shieldFx";

	// START
	public virtual void Start()
	{
	}

	// UPDATE
	public virtual void Update () {
		if (Activate == true)
		{
			Activate = false;

			// Reset our flags
			found_Root = false;
			found_Head = false;
			found_Eye = false;
			found_Hit_FX = false;
			found_shieldFx = false;

			// Get all of our transforms
			Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>();

			// Iterate through all of our transforms
			foreach (Transform t in transforms)
			{
				// Every transform is tested against all five names. A name that appears more than
				// once logs an OK line for each copy but still counts once.
				if (t.gameObject.name == name_Root)
				{
					found_Root = true;
					Debug.Log("Found bone: " + name_Root + " - OK!");
				}

				if (t.gameObject.name == name_Head)
				{
					found_Head = true;
					Debug.Log("Found bone: " + name_Head + " - OK!");
				}

				if (t.gameObject.name == name_Eye) {
					found_Eye = true;
					Debug.Log("Found bone: " + name_Eye + " - OK!");
				}

				if (t.gameObject.name == name_Hit_FX) {
					found_Hit_FX = true;
					Debug.Log("Found bone: " + name_Hit_FX + " - OK!");
				}

				if (t.gameObject.name == name_shieldFx) {
					found_shieldFx = true;
					Debug.Log("Found bone: " + name_shieldFx + " - OK!");
				}
			}

			// Warn the console if we do not find one of our bones!
			if (!found_Root) Debug.Log("ERROR - did not find bone: " + name_Root) ;
			// Missing names are reported with Debug.Log rather than Debug.LogError, so they appear
			// as ordinary console messages.
			if (!found_Head) Debug.Log("ERROR - did not find bone: " + name_Head) ;
			if (!found_Eye) Debug.Log("ERROR - did not find bone: " + name_Eye);
			if (!found_Hit_FX) Debug.Log("ERROR - did not find bone: " + name_Hit_FX);
			if (!found_shieldFx) Debug.Log("ERROR - did not find bone: " + name_shieldFx);
		}
	}
}
