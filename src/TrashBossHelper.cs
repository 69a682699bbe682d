/*
 * Spawns an impact-smoke effect at the helper's current position.
 */
using System;
using UnityEngine;

[Serializable]
public class TrashBossHelper : MonoBehaviour
{
    public virtual void HelperImpact()
    {
        // The prefab is loaded from Resources on every call and placed at the origin, then moved
        // to this helper's position.
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Other/TrashBoss/Helper_ImpactSmoke"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        gameObject.transform.position = transform.position;
    }

    public virtual void EyeBeamToggle(int numFlag)
    {
    }
}
