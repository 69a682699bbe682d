/*
 * Marks the nearest map node as closed to mobs through its FLAG_blockMobEnter flag, at Start when
 * blockOnStart is set. SM_SetBlockNode toggles the flag later, and destruction clears it when
 * unblockOnDestroy is set. Destruction is logged with the map, except while leaving a mission or
 * quitting.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NavNode_MobBlocker : MonoBehaviour
{
    private NavNode nodeToBlock;
    public bool blockOnStart;
    public bool unblockOnDestroy;
    public GameObject mapMarker;

    public NavNode_MobBlocker()
    {
        blockOnStart = true;
        unblockOnDestroy = true;
        if ((bool)Game.GetMapFoo())
        {
            Game.GetMapFoo().RegisterComponent(this, "NavNode_MobBlocker");
        }
    }

    public virtual void Start()
    {
        // The node is looked up only here, so nodeToBlock stays unset until Start runs.
        nodeToBlock = Game.GetMap().FindNearestNodeTo(transform.position);
        if (blockOnStart)
        {
            nodeToBlock.FLAG_blockMobEnter = true;
        }
        if ((bool)mapMarker)
        {
            UnityEngine.Object.Destroy(mapMarker);
        }
    }

    public virtual void SM_SetBlockNode(bool block)
    {
        if (block)
        {
            nodeToBlock.FLAG_blockMobEnter = true;
        }
        else
        {
            nodeToBlock.FLAG_blockMobEnter = false;
        }
    }

    public virtual void OnDestroy()
    {
        bool isSet = true;
        if ((object)GetType() != null && (Game.IsLeavingMission == isSet || Game.IsQuitting == isSet))
        {
            return;
        }
        if ((object)GetType() != null && (bool)Game.GetMap())
        {
            Game.GetMap().LogDestruction(gameObject, this);
        }
        // Skipped when Start never found a node.
        if (unblockOnDestroy && (bool)nodeToBlock)
        {
            nodeToBlock.FLAG_blockMobEnter = false;
        }
    }

    public virtual void Main()
    {
    }
}
