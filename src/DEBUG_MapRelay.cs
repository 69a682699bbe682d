/*
 * When triggered with a reference set, makes it the map's default battleroom and reports its name
 * to the test chamber event.
 */
using UnityEngine;

[System.Serializable]
public class DEBUG_MapRelay : MonoBehaviour {

	public bool SetBattleroom = true;
	public GameObject reference;

	public virtual void  Trigger (){
		if(SetBattleroom && reference)
		{
			Game.GetMap().SetDefaultBattleroom(reference);
			DEBUG_TestChamberEvent.GetInstance().BattleroomSet(reference.name);
		}
	}

}
