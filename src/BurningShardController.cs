/*
 * Spawns a random number of shard objects at this object's position when SM_Activate is called,
 * and launches each one with the configured forces.
 */
using System;
using UnityEngine;

[Serializable]
public class BurningShardController : MonoBehaviour
{
    public GameObject shard;
    public int shard_min;
    public int shard_max;
    public float shardYPower;
    public float explosionPower;
    public float shardYOffset;

    public BurningShardController()
    {
        shard_min = 1;
        shard_max = 5;
        explosionPower = 1f;
        shardYOffset = 0.1f;
    }

    public void SM_Activate()
    {
        // Integer Random.Range excludes its upper bound, so the +1 makes shard_max reachable. With
        // 1 and 5, the count is from 1 to 5.
        int shardCount = UnityEngine.Random.Range(shard_min, shard_max + 1);
        int i = 0;
        GameObject shardInstance = null;
        for (; i < shardCount; i++)
        {
            BurningShardParticle shardComponent = null;
            shardInstance = Instantiate<GameObject>(shard, gameObject.transform.position + new Vector3(0, shardYOffset), Quaternion.identity);
            shardComponent = shardInstance.GetComponent<BurningShardParticle>();
            shardComponent.yForce = shardYPower;
            shardComponent.explosionPower = explosionPower;
            // Each shard is parented to the combat manager's battle box before its explosive force
            // is triggered.
            shardInstance.transform.parent = CombatManager.GetInstance().BattleBox.transform;
            shardComponent.TriggerExplosiveForce();
        }
    }

    public void Main()
    {
    }
}
