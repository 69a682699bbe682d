/*
 * Moves a water plane between three preset heights: SM_MoveTo picks height A, B or C and Update
 * lerps the plane's local Y there, then snaps. Start records the starting position and registers
 * with the map; Serialize stores the current and starting positions in a Puzzle_Platform_Data, and
 * LoadFrom restores the current one.
 */
using System;
using UnityEngine;

[Serializable]
public class Puzzle_SewerWater : MonoBehaviour
{
	public GameObject waterPlane;

	private float currentHeight;

	private float targetHeight;

	public float height_A;

	public float height_B;

	public float height_C;

	public float moveSpeed;

	private float lerp;

	private bool doUpdate;

	private Vector3 initPosition;

	public Puzzle_SewerWater()
	{
		moveSpeed = 1f;
	}

	public virtual void Start()
	{
		currentHeight = waterPlane.transform.localPosition.y;
		// Kept for Serialize; LoadFrom does not overwrite it.
		initPosition = new Vector3(waterPlane.transform.localPosition.x, waterPlane.transform.localPosition.y, waterPlane.transform.localPosition.z);
		if ((bool)Game.GetMap())
		{
			Game.GetMap().RegisterComponent(this, "Puzzle_SewerWater");
		}
	}

	public virtual void SM_MoveTo(string setting)
	{
		string text = setting;
		switch (text)
		{
		case "A":
			targetHeight = height_A;
			break;
		case "B":
			targetHeight = height_B;
			break;
		case "C":
			targetHeight = height_C;
			break;
		}
		lerp = 0f;
		doUpdate = true;
		// Sampling the current Y makes a new move start from wherever an earlier move left the
		// plane.
		currentHeight = waterPlane.transform.localPosition.y;
	}

	public virtual void Update()
	{
		if (doUpdate && !(lerp > 1f))
		{
			// lerp grows by moveSpeed per second, so moveSpeed 1 takes one second and 2 takes half
			// a second; the final frame then sets Y to targetHeight exactly.
			lerp += Time.deltaTime * moveSpeed;
			float y = Mathf.Lerp(currentHeight, targetHeight, lerp);
			Vector3 vector = waterPlane.transform.localPosition;
			vector.y = y;
			waterPlane.transform.localPosition = vector;
			if (!(lerp < 1f))
			{
				Vector3 snappedPosition = waterPlane.transform.localPosition;
				snappedPosition.y = targetHeight;
				waterPlane.transform.localPosition = snappedPosition;
				doUpdate = false;
				lerp = 0f;
			}
		}
	}

	public virtual object Serialize()
	{
		Puzzle_Platform_Data puzzle_Platform_Data = new Puzzle_Platform_Data();
		puzzle_Platform_Data.objectName = gameObject.name;
		puzzle_Platform_Data.coordinatesx = waterPlane.transform.localPosition.x;
		puzzle_Platform_Data.coordinatesy = waterPlane.transform.localPosition.y;
		puzzle_Platform_Data.coordinatesz = waterPlane.transform.localPosition.z;
		puzzle_Platform_Data.x = initPosition.x;
		puzzle_Platform_Data.y = initPosition.y;
		puzzle_Platform_Data.z = initPosition.z;
		return puzzle_Platform_Data;
	}

	public virtual void LoadFrom(Puzzle_Platform_Data data)
	{
		if (data != null)
		{
			Debug.Log("Loading position", gameObject);
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data.coordinatesx, null))
			{
				float x = data.coordinatesx;
				Vector3 position = waterPlane.transform.localPosition;
				position.x = x;
				waterPlane.transform.localPosition = position;
			}
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data.coordinatesy, null))
			{
				float y = data.coordinatesy;
				Vector3 position = waterPlane.transform.localPosition;
				position.y = y;
				waterPlane.transform.localPosition = position;
				// Updating currentHeight makes a move already in progress continue from the loaded
				// height.
				currentHeight = waterPlane.transform.localPosition.y;
			}
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data.coordinatesz, null))
			{
				float z = data.coordinatesz;
				Vector3 position = waterPlane.transform.localPosition;
				position.z = z;
				waterPlane.transform.localPosition = position;
			}
		}
	}
}
