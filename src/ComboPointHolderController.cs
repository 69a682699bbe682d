/*
 * Keeps the set of combo points at a followed bone's position, raised by a vertical offset each
 * frame.
 */
using System;
using UnityEngine;

[Serializable]
public class ComboPointHolderController : MonoBehaviour
{
    public ComboPointController[] comboArray;
    public GameObject FollowBone;
    public float offset;

    public ComboPointHolderController()
    {

    }

    public virtual void Update()
    {
        if (!(bool)FollowBone)
            return;
        this.transform.position = FollowBone.transform.position;
        // Copies the bone position, then adds offset to its height: a bone at y 2 with offset 0.5
        // puts the holder at y 2.5.
        float y = this.transform.position.y+ offset;
        Vector3 position = this.transform.position;
        position.y = y;
        transform.position = position;
    }

    public virtual void Main()
    {
    }
}
