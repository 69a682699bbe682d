/*
 * Holds an inspector-set array of manufacturers, each paired with an integer weight.
 */
using UnityEngine;

[System.Serializable]
public class ManufacturerList : MonoBehaviour
{
	public ManufacturerListItem[] manufacturers;
}

[System.Serializable]
public class ManufacturerListItem
{
	public Manufacturer manufacturer;
	public int weight;
}
