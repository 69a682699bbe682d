/*
 * Declares an empty serializable class with no fields or methods.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
class CharacterData
{
    
}
