/*
 * Serializable image source choices, where None is zero and CEO_Image is one.
 */
using System;

[Serializable]
public enum ImageTo{
	None 					= 0,
	CEO_Image
}
