/*
 * Serializable holder for three floats that copies a Unity Vector3 in through SetValue, which both
 * constructors use, and rebuilds one with ToVector3.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class S_Vector3
{
	public S_Vector3(Vector3 vector) {
		SetValue(vector.x, vector.y, vector.z);
	}
	
	public S_Vector3(float a, float b, float c) {
		SetValue(a, b, c);
	}
	
	public float x;
	public float y;
	public float z;
	public virtual void SetValue(float a, float b, float c) {
		x = a;
		y = b;
		z = c;
	}
	
	public virtual Vector3 ToVector3() {
		return new Vector3(x, y, z);
	}
	
	public override string ToString()
	{
		// Prints as (x,y,z) using each float's default string form.
		return "(" + this.x + "," + this.y + "," + this.z + ")";
	}
}
