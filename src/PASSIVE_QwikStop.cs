/*
 * At combat start, gives every player in combat its own EFFECT_QwikStop, configured from this
 * passive's accuracy and damage values with master as caster. Level 2 adds crit and level 3 adds
 * dmgBoost; level 0 or below gives nothing.
 */
using Boo.Lang;
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Stat-feature passive container
/// </summary>
[Serializable]
public class PASSIVE_QwikStop : MonoBehaviour
{
    /// <summary>
    /// Passive level
    /// </summary>
    public int level;

    public Character master;

    public int acc;

    public int accMin;

    public int accDrop;

    public float dmg;

    public float dmgMin;

    public float dmgDrop;

    public float dmgBoost;

    public float crit;

    /// <summary>
    /// Apply team effect at combat init
    /// </summary>
    public void SM_Init()
    {
        if (level <= 0)
        {
            return;
        }

        // master is always re-read from this GameObject, replacing any value set beforehand.
        master = gameObject.GetComponent<Character>();
        var playerArray = CombatManager.GetInstance().GetPlayerArray();
        var count = playerArray.Length;
        for (var i = 0; i < count; i++)
        {
            if (playerArray[i])
            {
                var effectQwikStop = playerArray[i].gameObject.AddComponent<EFFECT_QwikStop>();
                effectQwikStop.target = playerArray[i];
                effectQwikStop.caster = master;
                effectQwikStop.acc = acc;
                effectQwikStop.accMin = accMin;
                effectQwikStop.accDrop = accDrop;
                effectQwikStop.dmg = dmg;
                effectQwikStop.dmgMin = dmgMin;
                effectQwikStop.dmgDrop = dmgDrop;
                // Below level 2, crit and dmgBoost are left at whatever the new effect starts
                // with.
                if (level >= 2)
                {
                    effectQwikStop.crit = crit;
                }

                if (level >= 3)
                {
                    effectQwikStop.dmgBoost = dmgBoost;
                }

                // Init is called only after every value has been copied in.
                effectQwikStop.Init();
            }
        }
    }
}
