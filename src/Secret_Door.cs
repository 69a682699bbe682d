/*
 * A hidden door that opens on Unlock, reached directly or through the SecretButton_Pushed message.
 * Opening plays an animation, closes a linked panel, unblocks a navigation node, reveals a loot
 * crate spawned in advance and releases a hiding rare enemy. Start adds a minimap wall tile to the
 * nearest map node and spawns a random inactive crate. The triggered flag makes Unlock act only
 * once; Serialize saves it and LoadFrom reapplies it through an instant Unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Secret_Door : MonoBehaviour
{
	public Animator anim;
	public GameObject door;
	public NavNode_Blocker blocker;
	public BoxCollider coll;
	public Secret_Panel panel;
	bool triggered;
	public bool MakeMiniMapTile = true;
	public GameObject miniMapWall;
	bool tiled;

	public bool spawnsLootCrate = true;
	public List<GameObject> LootCrates = new List<GameObject>();
	GameObject myCrate;
	public GameObject lootCrateLoc;

	public bool hasHidingMob;
	public Enemy_AI_Explore rareMob;
	/// <summary>
	/// Waits one frame, then marks the mob as hiding, freezes it and deactivates it until Unlock
	/// primes it.
	/// </summary>
	public virtual IEnumerator SetRareMob(Enemy_AI_Explore e) {
		yield return null;

		if (e) {
			rareMob = e;
			rareMob.IsHiding = true;
			rareMob.canMove = false;
			rareMob.gameObject.SetActive(false);
		}
	}

	public virtual void Unlock() {
		StartCoroutine (Unlock (false));
	}
	public virtual IEnumerator Unlock (bool instant) {
		if (!triggered) {
			// An instant unlock jumps straight to IdleOpen and skips the sound and the popup.
			if (!instant) {
				if (MusicPlayer.GetInstance()) MusicPlayer.GetInstance().Play3DSound("event:/env/props/doors/secret", gameObject);
				anim.Play("Open");
			}
			else anim.Play("IdleOpen");
			
			triggered = true;
			if (panel) panel.ClosePanel();
			Unblock();
			coll.enabled = false;
			if (myCrate) myCrate.SetActive(true);
			if (!instant) {
				if (PopupMessage.GetInstance()) PopupMessage.GetInstance().ShowMessage_Secret();
			}

			if (rareMob) {
				rareMob.IsHiding = false;
				rareMob.Prime();
				//One second delay
				yield return new WaitForSeconds(1f);
				// The mob may be destroyed during the one-second wait, so it is checked again.
				if (rareMob) rareMob.canMove = true;
			}

		}
	}

	public virtual void Unblock ()
	{
		if (blocker) blocker.SM_SetBlockNode(false);
	}

	public virtual void SecretButton_Pushed ()
	{
		Unlock();
	}

	public virtual void UnlockComplete ()
	{
		coll.enabled = false;
	}

	public virtual void Start () {
		// tiled makes the minimap setup a one-time step.
		if (!tiled) {
			if (MakeMiniMapTile) {
				NavNode mapNode;
				if (!miniMapWall) {
					miniMapWall = Instantiate(Game.GetMiniMap().WallPrefab, door.transform.position, Quaternion.identity);
					miniMapWall.transform.position = door.transform.position;
					float yaw = door.transform.localEulerAngles.y;
					miniMapWall.transform.localEulerAngles = new Vector3(miniMapWall.transform.localEulerAngles.x, yaw, 
					                                                     miniMapWall.transform.localEulerAngles.z);
				}
				miniMapWall.transform.SetParent(Game.GetMiniMap().TileContainer.transform);
				mapNode = Game.GetMap().FindNearestNodeTo(transform.position);
				// The wall is handed to the nearest node's MiniMapEnables list and starts
				// inactive.
				mapNode.MiniMapEnables.Add(miniMapWall);
				mapNode.DeleteChild();

				miniMapWall.SetActive(false);
			}
			tiled = true;
		}

		if (spawnsLootCrate && LootCrates.Count > 0) {
			// Integer Random.Range excludes its upper bound, so with three crates the index is 0,
			// 1 or 2; the crate stays hidden until Unlock activates it.
			if (lootCrateLoc) myCrate = Instantiate(LootCrates[UnityEngine.Random.Range(0, LootCrates.Count)], lootCrateLoc.transform.position, Quaternion.identity);
			else myCrate = Instantiate(LootCrates[UnityEngine.Random.Range(0, LootCrates.Count)], transform.position, Quaternion.identity);
			myCrate.SetActive(false);
		}
	}

	public virtual void OnEnable() {
		// Re-enabling an already opened door snaps it to IdleOpen and lets the rare mob move.
		if (triggered) {
			anim.Play("IdleOpen");
			if (rareMob) rareMob.canMove = true;
		}
	}
	
	public virtual object Serialize() {
		Secret_DoorData data = new Secret_DoorData();
		data.objectName = gameObject.name;
		data.x = gameObject.transform.position.x;
		data.y = gameObject.transform.position.y;
		data.z = gameObject.transform.position.z;
		data.triggered = triggered;
		return data;
	}

	public virtual void LoadFrom(Secret_DoorData data) {
		triggered = data.triggered;
		// triggered is cleared again so Unlock's guard passes, and Unlock(true) then sets it back.
		if (triggered) {
			triggered = false;
			StartCoroutine(Unlock(true));
		}
	}
}
