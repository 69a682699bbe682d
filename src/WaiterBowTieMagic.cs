/*
 * Animates a waiter's tie, moustache and buttons by lerping their material colours and spinning
 * them on local z. Inspector flags enrageOn and enrageOff trigger SetIsEnraged once each. While
 * enraged, the colour pulses between the previous default and takeDamageColor. Damage flashes the
 * damage colour and then blends back. The shared lerp field drives both the pulse and the restore
 * blend.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WaiterBowTieMagic : MonoBehaviour {
	public bool isEnraged = false;
	public bool enrageOn= false;
	public bool enrageOff = false;
	public float pulseSpeedMod = 1;
	public Color defaultColor;
	private Color defaultColorBackup;
	public Color takeDamageColor;
	public bool restoreColor = false;
	public bool spinMyTie = false;
	public bool spinMyStache = false;
	public float spinSpeedTie = 800;
	public float spinSpeedStache = 800;
	public GameObject myTie;
	public GameObject myStache;
	public GameObject myButtons;
	public Material myTieMat;
	public Material myStacheMat;
	public Material myButtonsMat;
	private Color storedColor;
	private Color currentColor;
	private float lerp = 0.0f;
	private bool flip = false;
	
	public bool isDiscoMode = false;
	public float discoSpeedMod = 1f;
	public Color[] discoColors;
	
	void Start () {
		// Saves the starting default so leaving rage can bring it back after SetIsEnraged has
		// replaced it with takeDamageColor.
		defaultColorBackup = defaultColor;
		myTieMat = myTie.GetComponent<Renderer>().material;
		myStacheMat = myStache.GetComponent<Renderer>().material;
		myButtonsMat = myButtons.GetComponent<Renderer>().material;
	}
	
	void Update () {
		if(restoreColor == true){
			// The restore blends storedColor toward defaultColor over about one second.
			lerp += Time.deltaTime;
			currentColor = Color.Lerp(storedColor, defaultColor, lerp);
			myTieMat.SetColor("_Color", currentColor);
			myStacheMat.SetColor("_Color", currentColor);
			myButtonsMat.SetColor("_Color", currentColor);
			if(lerp >= 1.0f){
				myTieMat.SetColor("_Color", defaultColor);
				lerp = 0;
				restoreColor = false;
			}
		}
		if(enrageOn == true){
			// Each flag is cleared before use, so setting it acts once rather than every frame.
			enrageOn = false;
			SetIsEnraged(true);
		}
		if(enrageOff == true){
			enrageOff = false;
			SetIsEnraged(false);
		}
		if(isEnraged == true){
			// inhale
			if(flip == true)
				lerp += Time.deltaTime * pulseSpeedMod;
			// exhale
			else lerp -= Time.deltaTime * pulseSpeedMod;
			// calculate
			currentColor = Color.Lerp(storedColor, defaultColor, lerp);
			
			myTieMat.SetColor("_Color", currentColor);
			myStacheMat.SetColor("_Color", currentColor);
			myButtonsMat.SetColor("_Color", currentColor);
			// max pulse
			if(lerp >= 1.0f){
				lerp = 1.0f;
				flip = false;
				
				if(isDiscoMode == true){
					// In disco mode each peak picks a new random colour, and discoColors must then
					// hold at least one entry.
					storedColor = discoColors[Random.Range(0, discoColors.Length)];
					pulseSpeedMod = discoSpeedMod;
				}
			}
			// end pulse
			if(lerp <= 0){
				lerp = 0;
				flip = true;
			}
		}
		
		if(spinMyTie == true){
			Vector3 tieAngles = myTie.transform.localEulerAngles;
			tieAngles.z += Time.deltaTime * spinSpeedTie;
			myTie.transform.localEulerAngles = tieAngles;
		}
		else{
			// When spinning is off, the z angle is reset to 0 every frame.
			Vector3 tieAngles = myTie.transform.localEulerAngles;
			tieAngles.z = 0;
			myTie.transform.localEulerAngles = tieAngles;
		}
		
		if(spinMyStache == true){
			Vector3 stacheAngles = myStache.transform.localEulerAngles;
			stacheAngles.z += Time.deltaTime * spinSpeedStache;
			myStache.transform.localEulerAngles = stacheAngles;
		}
		else{
			Vector3 stacheAngles = myStache.transform.localEulerAngles;
			stacheAngles.z = 0;
			myStache.transform.localEulerAngles = stacheAngles;
		}
	}
	
	void SetIsEnraged(  bool enraged ){
		isEnraged = enraged;
		// storedColor keeps the colour that was default before the change, so the pulse or restore
		// blends from it.
		storedColor = defaultColor;
		// on
		if(isEnraged == true){
			lerp = 0; // reset lerp
			flip = true;
			defaultColor = takeDamageColor;
		}
		// off
		else{
			defaultColor = defaultColorBackup;
			restoreColor = true;
		}
	}
	
	/// <summary>
	/// Shows the damage colour at once, then starts the restore blend one second later from that
	/// colour.
	/// </summary>
	IEnumerator DoDamageMagic (){
		myTieMat.SetColor("_Color", takeDamageColor);
		myStacheMat.SetColor("_Color", takeDamageColor);
		myButtonsMat.SetColor("_Color", takeDamageColor);
		storedColor = takeDamageColor;
		yield return new WaitForSeconds(1.0f);
		restoreColor = true;
	}
	
	void SM_TookDamage (){
		StartCoroutine(DoDamageMagic());
	}
}
