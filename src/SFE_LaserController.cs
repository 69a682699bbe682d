/*
 * At start, points both laser line renderers from startPos to targetPos, with both ends set the
 * same on the large and small lines.
 */
using UnityEngine;

[System.Serializable]
public class SFE_LaserController : MonoBehaviour {

    public BoxCollider boxCollider;

    public float damage = 3;

    public GameObject impactEffect;
    public GameObject muzzleEffect;

    public LineRenderer laserLarge;
    public LineRenderer laserSmall;

    public Vector3 startPos = new Vector3(0,0,0);
    public Vector3 targetPos = new Vector3(0,0.3f,-0.5f);

    // Use this for initialization
    void Start() {

        // Index 0 is each line's start and index 1 its end, so each renderer needs at least two
        // positions.
        laserLarge.SetPosition(0, startPos);
        laserSmall.SetPosition(0, startPos);
        
        laserLarge.SetPosition(1, targetPos);
        laserSmall.SetPosition(1, targetPos);

    }

}
