/*
 * Adds nothing to EFFECT_ModTuCosts; only its type name differs.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_FullAutoSlow_ModTuCosts : EFFECT_ModTuCosts
{}
