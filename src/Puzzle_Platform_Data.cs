/*
 * Saved state: object name, current local position (coordinatesx/y/z) and starting position (x, y,
 * z).
 */
using System;

[Serializable]
public class Puzzle_Platform_Data
{
	public string objectName;

	public float coordinatesx;

	public float coordinatesy;

	public float coordinatesz;

	public float x;

	public float y;

	public float z;
}
