using System;
using UnityEngine;

/// <summary>
/// Marks a spot where a neutral robot can stand and lets a test item be previewed in its place.
/// </summary>
[Serializable]
public class NeutralRobotLocator : MonoBehaviour
{
	public bool isCraftingRobot;
	GameObject test;
	public GameObject helper;
	public GameObject DEBUG_TestThisItem;
	Room room;

	public virtual Room GetRoom()
	{
		// The room is looked up once from the nearest nav node and then cached.
		if(!room)
			room = Game.GetMap().FindNearestNodeTo(transform.position).GetRoom();
			
		return(room);
	}

	public virtual void PlaceTestItem()
	{
		if(!DEBUG_TestThisItem)
			return;

		// DestroyImmediate lets this run repeatedly from the editor without leaving earlier
		// previews behind.
		if(test)
			DestroyImmediate(test.gameObject);

		test = UnityEngine.Object.Instantiate(DEBUG_TestThisItem);

		if(transform.parent)
			test.transform.SetParent(transform.parent.transform);

		test.transform.position = transform.position;
		test.transform.localEulerAngles = transform.localEulerAngles;

		// So as to not show the helper robo in the scene...
		if(helper)
			helper.SetActive(false);
	}

	public virtual void ClearTestItem()
	{
		if(test)
			DestroyImmediate(test.gameObject);

		// Show the helper robo if it was previously hidden...
		if(helper)
			helper.SetActive(true);
	}
}
