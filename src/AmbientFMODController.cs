using UnityEngine;

public class AmbientFMODController : MonoBehaviour
{
    /// <summary>
    /// The emitter is fetched once in Awake; with no emitter on this object, enabling and disabling
    /// do nothing.
    /// </summary>
    private FMODUnity.StudioEventEmitter fmod_see;
    public bool Play_OnEnable = true;

    public void Awake()
    {
        fmod_see = this.gameObject.GetComponent<FMODUnity.StudioEventEmitter>();
    }

    public void OnEnable()
    {
        //sound starts playing this object's parent gets enabled
        if (fmod_see && Play_OnEnable == true) { fmod_see.Play(); }
    }

    public void OnDisable()
    {
        //sound stops playing when this object's parent gets disabled

        if (fmod_see) { fmod_see.Stop(); }
    }
}
