/*
 * A serializable component whose Start and Update hooks do nothing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InfectedShell : MonoBehaviour
{	
	void Start ()
	{}
	
	void Update ()
	{}
}
