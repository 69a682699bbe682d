// The credsticks the credit generator scatters (credit locators in the start room, the credstick prefab it loads) and the mission scene's bank widget that counts a pickup; made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class CredstickContent
{
	static GameObject s_stick;

	// The prefab the credit generator loads: a clickable stick.
	public static void Register()
	{
		if (s_stick == null)
		{
			s_stick = EngineHost.NewPrefab("LOOT_Credstick");
			s_stick.AddComponent<CredstickControl>();
			s_stick.AddComponent<InteractiveProp>();
		}
		Resources.Register("Prefabs/Doodads/Loot/Credsticks/LOOT_Credstick", s_stick);
	}

	// Credit locators half a step beside the node, at the given offsets.
	public static void AddTo(GameObject room, string nodeName, params Vector3[] offsets)
	{
		Vector3 node = room.transform.Find(nodeName).localPosition;
		for (int i = 0; i < offsets.Length; i++)
		{
			GameObject locator = Child(room, "CredLocater_" + i);
			locator.transform.localPosition = node + offsets[i];
			locator.AddComponent<CredLocater>();
		}
	}

	// The bank widget: the party's credits in its text.
	public static void AddToScene(List<GameObject> roots)
	{
		UI_BankWidget bank = Root(roots, "UI_BankWidget").AddComponent<UI_BankWidget>();
		bank.creditText = Child(bank.gameObject, "creditText").AddComponent<Text>();
		Placeholders.Fill(bank, 1);
	}
}
