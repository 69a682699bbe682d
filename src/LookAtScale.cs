/// <summary>
/// Points this object at a target object or a fixed position every frame and can stretch it along
/// local Z to span the distance. Up to two materials keep their texture tiling matched to that
/// length. Start fetches the materials once from matOn and matOnB; Update does the aiming and
/// scaling.
/// </summary>
[System.Serializable]
public class LookAtScale : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject target;
    public UnityEngine.Vector3 targetOffset = new UnityEngine.Vector3(0f, 0f, 0f);
    public bool scaleToLength = true;
    private float dist;
    public float scaleOffset;
    private UnityEngine.Material matToScale;
    private UnityEngine.Material matToScaleB;
    public UnityEngine.GameObject matOn;
    public UnityEngine.GameObject matOnB;
    public float matScalar = 1f;
    public bool lookAtPosition;
    public UnityEngine.Vector3 pos = new UnityEngine.Vector3(0f, 0f, 0f);

    public virtual void Start()
    {
        if (this.matOn)
        {
            // Materials are fetched only here, so assigning matOn or matOnB later has no effect.
            this.matToScale = this.matOn.GetComponent<UnityEngine.Renderer>().material;
        }
        if (this.matOnB)
        {
            this.matToScaleB = this.matOnB.GetComponent<UnityEngine.Renderer>().material;
        }
    }

    public virtual void Update()
    {
        // A set lookAtPosition wins over target. With it unset and no target, Update does nothing.
        if (this.target && this.lookAtPosition == false)
        {
            this.gameObject.transform.LookAt(this.target.transform.position + this.targetOffset);
            if (this.scaleToLength)
            {
                // Distance is measured to the target's position without targetOffset, though the
                // aim includes the offset. Distance 4 with scaleOffset -0.5 sets Z scale to 3.5;
                // matScalar 2 then sets texture tiling Y to 7, so the texture repeats along the
                // length.
                this.dist = UnityEngine.Vector3.Distance(this.gameObject.transform.position, this.target.transform.position);
                float length = this.dist + this.scaleOffset;
                UnityEngine.Transform objTrans = this.gameObject.transform;
                objTrans.localScale = new UnityEngine.Vector3(objTrans.localScale.x, objTrans.localScale.y, length);
                length = this.gameObject.transform.localScale.z * this.matScalar;
                if (this.matToScale)
                {
                    this.matToScale.mainTextureScale = new UnityEngine.Vector2(this.matToScale.mainTextureScale.x, length);
                }
                if (this.matToScaleB)
                {
                    this.matToScaleB.mainTextureScale = new UnityEngine.Vector2(this.matToScaleB.mainTextureScale.x, length);
                }
            }
        }
        else if (this.lookAtPosition == true)
        {
            // Same aiming and stretching as above, against the fixed pos.
            this.gameObject.transform.LookAt(this.pos + this.targetOffset);
            if (this.scaleToLength)
            {
                this.dist = UnityEngine.Vector3.Distance(this.gameObject.transform.position, this.pos);
                float length = this.dist + this.scaleOffset;
                UnityEngine.Transform objTrans = this.gameObject.transform;
                objTrans.localScale = new UnityEngine.Vector3(objTrans.localScale.x, objTrans.localScale.y, length);
                length = this.gameObject.transform.localScale.z * this.matScalar;
                if (this.matToScale)
                {
                    this.matToScale.mainTextureScale = new UnityEngine.Vector2(this.matToScale.mainTextureScale.x, length);
                }
                if (this.matToScaleB)
                {
                    this.matToScaleB.mainTextureScale = new UnityEngine.Vector2(this.matToScaleB.mainTextureScale.x, length);
                }
            }
        }
    }
}
