/*
 * Serializable horizontal docking positions (center, right or left), numbered zero to two.
 */
using System;
[Serializable]
public enum DockType{
	Center		 = 0,
	Right		 = 1,
	Left		 = 2
}
