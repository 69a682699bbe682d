/*
 * Flips a battle room between a top version and an upside-down version. State-machine hooks start
 * the swap, switch on a phase-three object, or tell one of two object groups to spin. Swap shakes
 * the background camera, plays a whisper sound and a camera animation, and fades out. It then
 * toggles isUpsideDown, turns on the matching room and battle song, fades back in and shakes
 * again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BattleRoomScript_VoidChamber : BattleRoomScript {

	public GameObject UT_room;
	public MusicPlayer.SongName UT_song;

	public GameObject UD_room;
	public MusicPlayer.SongName UD_song;

	private MusicPlayer mp;
	private CameraFader fader;
	private BattleCamShaker shaker;
	public float shake = 0.02f;

	public bool DEBUG_toggle;

	/* enables and disables room geometry etc for a room swap */
	public bool isUpsideDown = true;
	public GameObject[] spinObjectsA;
	public GameObject[] spinObjectsB;

	public GameObject enablePhaseThree;

	public override void Update(){
			base.Update();
			// The flag is cleared before the swap starts, so a single inspector tick starts
			// exactly one swap.
			if(DEBUG_toggle){
				DEBUG_toggle = false;
				StartCoroutine(Swap());
			}
	}

	public override void SM_Swap(){
		StartCoroutine(Swap());
	}

	public override void SM_VoidSpirit(){
		if (enablePhaseThree) enablePhaseThree.SetActive(true);
	}

	public override void SM_SpinA(){
		foreach (GameObject ui in spinObjectsA){
			// Null entries are skipped, and objects without an EnableSpin handler are ignored.
			if (ui) ui.SendMessage("EnableSpin", SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void SM_SpinB(){
		foreach (GameObject ui in spinObjectsB){
			if (ui) ui.SendMessage("EnableSpin", SendMessageOptions.DontRequireReceiver);
		}
	}


	public override IEnumerator Swap() {

		// The music player and fader are used below without checks, so both must be found here.
		if (!mp) mp = MusicPlayer.GetInstance();
		if (!fader) fader = CameraFader.GetInstance();
		if (!shaker) shaker = GameObject.Find("BattleBgCamera").GetComponent<BattleCamShaker>();
		if (shaker) {
			shaker.ShakeIntensity = shake;
			shaker.ShakeDuration = 0.9f;
			shaker.DoShake();
		}

		mp.PlayUiSound("event:/abilities/void_psyker/whispers",5);

		Game.PlayBattleCamAnim("BattleCam_UpsideDown");

		fader.FadeOut();

		yield return new WaitForSeconds(1);

		// isUpsideDown starts as true, so the first swap turns on UT_room and plays UT_song.
		isUpsideDown = !isUpsideDown;

		// swap rooms
		if(isUpsideDown){
			//if the room is now upside-down, enable the bottom half of the room.
			UT_room.SetActive(false);
			UD_room.SetActive(true);
			mp.PlayBattleSong(UD_song);
		} else {
			//if it is NOT upside-down, enable the top of the room.
			UT_room.SetActive(true);
			UD_room.SetActive(false);
			mp.PlayBattleSong(UT_song);
		}

		fader.FadeIn();

		if (shaker) {
			shaker.ShakeIntensity = shake;
			shaker.ShakeDuration = 0.9f;
			shaker.DoShake();
		}

		yield return new WaitForSeconds(1);
	}
}
