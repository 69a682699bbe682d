/*
 * Serializable damage and element categories, numbered in declaration order.
 */
using System;

[Serializable]
public enum ElementType{
	Physical	= 0,
	/// <summary>
	/// Only Physical has an explicit value, so each later member is one more than the previous one:
	/// Energy is 1 and Cryo is 14.
	/// </summary>
	Energy                       ,
	Fire                         ,
	Chemical                     ,
	Nanite                       ,
	Void                         ,
	
	Weapon                       ,
	Multi                        ,
	Null                         ,
	Meta                         ,
	Security                     ,
	
	Corruption                   ,
	Deception                    ,
	Masking                      ,
	Cryo
}
