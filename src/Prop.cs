/*
 * Holds two inspector-set GameObject arrays, nodes_dataPad and nodes_suitcase, and has no logic of
 * its own.
 */
using System;
using UnityEngine;

[Serializable]
public class Prop : MonoBehaviour
{
	public GameObject[] nodes_dataPad;
	public GameObject[] nodes_suitcase;
}
