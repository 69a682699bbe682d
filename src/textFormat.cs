/*
 * Serializable text case options: unchanged, lower case or upper case.
 */
using System;
[Serializable]
public enum textFormat{
	None,
	LowerCase,
	UpperCase
}
