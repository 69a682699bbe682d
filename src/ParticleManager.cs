/*
 * Spawns and positions combat visual effects for characters inside the battle scene. Effects are
 * loaded from Resources and instantiated. Depending on the call, they are then parented to the
 * BattleBox object, to a bone of the target, to the player's tab or to the battle camera.
 * CreateParticle is the name-based entry point and routes shield names to the dedicated shield
 * methods, which track the live shield object through target.myShieldEffect and the playerShield
 * field. Sounds go through a lazily found MusicPlayer, and other code reaches the component
 * through the GetInstance lookup.
 */
using Boo.Lang.Runtime;

#pragma warning disable 168, 219, 618
#pragma warning disable 108  // new keyword hides inherited member
#pragma warning disable 114  // new keyword hides inherited member
#pragma warning disable 108 // hides inherited member
#pragma warning disable 114 // hides inherited member
[System.SerializableAttribute()]
public class ParticleManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Holds the most recently created effect. Every create method overwrites it, so it only refers
    /// to the latest spawn.
    /// </summary>
    private UnityEngine.GameObject particle;
    public UnityEngine.GameObject battleBox;
    public UnityEngine.GameObject battleCam;
    public UnityEngine.GameObject playerShield;
    public UnityEngine.GameObject shieldShatter;
    public UnityEngine.GameObject playerShieldObject;
    public UnityEngine.GameObject shieldSphereObject;
    private MusicPlayer mp;
    [System.NonSerializedAttribute()]
    //Singleton
    private static ParticleManager _instance;

    private void PlaySound(string s)
    {
        PlaySound(s, null);
    }

    private void PlaySound(string s, Character c)
    {
        // The MusicPlayer is looked up on first use, and again on each call until one exists. With
        // none in the scene the sound is silently skipped.
        if ((!(bool)mp))
            mp = MusicPlayer.GetInstance();
        if (((bool)mp))
        {
            // The character overload is used only when a live character was given.
            if (((bool)c))
                mp.PlaySound(s, c);
            else 
                mp.PlaySound(s);
        }
    }
    public virtual void Start()
    {
        if ((!(bool)battleBox))
            battleBox = UnityEngine.GameObject.Find("BattleBox");
        return;
    }

    /// <summary>
    /// Returns null if the target is missing or dead, the path does not load, or the loaded asset
    /// is not a GameObject. The effect is parented to BattleBox with unit scale, and mirrored on x
    /// when flipParticle is set and the target's x scale is negative. It is then moved to the
    /// target's hit bone, offset 0.1 toward negative z; with no hit bone it stays at the target's
    /// root position.
    /// </summary>
    public virtual UnityEngine.GameObject CreateParticleByPath(string path, Character target, bool flipParticle)
    {
        if (!((bool)target))
        {
            return null;
        }
        if (!target.GetIsAlive())
        {
            return null;
        }
        UnityEngine.Object loaded = UnityEngine.Resources.Load(path);
        if (!((bool)loaded))
        {
            return null;
        }
        particle = (UnityEngine.Object.Instantiate(loaded, target.transform.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject);
        if (!((bool)particle))
        {
            return null;
        }
        particle.transform.SetParent(battleBox.transform);
        particle.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
        if (flipParticle)
        {
            if (!(target.gameObject.transform.localScale.x >= 0))
            {
                UnityEngine.Vector3 flipped = particle.transform.localScale;
                flipped.x = -flipped.x;
                particle.transform.localScale = flipped;
            }
        }
        if ((target.myHitFx != null))
        {
            particle.transform.position = target.myHitFx.transform.position + new UnityEngine.Vector3(0, 0, -0.1f);
        }
        else
        {
            UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("No Hit_Fx bone found on: ", target), " - FIX IT!"));
        }
        return particle;
    }

    public virtual UnityEngine.GameObject CreatePlayerWeaponParticle(Character player, Character target)
    {
        if (!((bool)target))
        {
            return null;
        }
        if (!((bool)player))
        {
            return null;
        }
        if (!((bool)target.myHitFx))
            UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("No Hit_FX (capital FX!) bone found on: ", target), " - FIX IT!"));

        Item_Weapon s = player.Inventory.GetWeapon();
        // Falls back to the target root when there is no hit bone.
        UnityEngine.Vector3 hitPos = ((bool)target.myHitFx) ? target.myHitFx.transform.position : target.transform.position;

        // Scale the particle 
        float r = s.ShotDeviation;

        // AttackOnTarget weapons spawn the effect at the hit point and scale it by ShotDeviation
        // on x and y with z flattened to 0, so 0.5 gives (0.5, 0.5, 0). The effect is also
        // mirrored when the target's x scale is negative.
        if (s.AttackOnTarget)
        {
            particle = UnityEngine.Object.Instantiate(s.GetAttackParticle(), hitPos, UnityEngine.Quaternion.identity);
            if (((bool)particle))
            {
                particle.transform.SetParent(battleBox.transform);
                particle.transform.localScale = new UnityEngine.Vector3(r, r, 0);
            }

            if (!(target.gameObject.transform.localScale.x >= 0))
            {
                UnityEngine.Vector3 flipped = particle.transform.localScale;
                flipped.x = -flipped.x;
                particle.transform.localScale = flipped;
            }
            if (((bool)particle))
            {
                particle.transform.position = hitPos + new UnityEngine.Vector3(0, 0, -0.1f);
            }
        }
        else
        {
            // Dumb shit for cone trajectory to work properly wtf unity
            particle = UnityEngine.Object.Instantiate(s.GetAttackParticle(), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
            // Other weapons spawn at the world origin with unit scale. The prefab's LookAt
            // component, when present, is pointed at the target's hit bone.
            particle.transform.SetParent(battleBox.transform);
            particle.transform.localScale = UnityEngine.Vector3.one;
            particle.transform.position = UnityEngine.Vector3.zero;
            LookAt look = particle.GetComponent<LookAt>();
            if (((bool)look))
                look.target = target.myHitFx;
        }
        return particle;
    }

    /// <summary>
    /// Parents the effect to the given bone with zero local offset and rotation and unit scale, so
    /// it follows the bone as it moves. Returns null on a missing or dead target or a missing bone.
    /// </summary>
    public virtual UnityEngine.GameObject CreateParticleOnBone(UnityEngine.GameObject part, Character target, UnityEngine.GameObject bone)
    {
        #region Early outs
        if (!((bool)target))
        {
            return null;
        }
        if (!target.GetIsAlive())
        {
            return null;
        }
        if (!((bool)bone))
        {
            return null;
        }
        #endregion
        particle = UnityEngine.Object.Instantiate(part, bone.transform.position, UnityEngine.Quaternion.identity);
        particle.transform.parent = bone.transform;						// Attach it to the target's body as a parent
        particle.transform.localPosition = UnityEngine.Vector3.zero;					// Just go ahead and zero it out for convenience
        particle.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
        particle.transform.localEulerAngles = new UnityEngine.Vector3(0, 0, 0);
        return particle;
    }

    public virtual UnityEngine.GameObject CreateParticleOnBone(UnityEngine.GameObject part, Character target, string boneName)
    {
        if (!((bool)target))
        {
            return null;
        }
        if (!target.GetIsAlive())
        {
            return null;
        }
        // Falls back to the hit bone when no child has the name; if that is missing too, the
        // overload returns null.
        UnityEngine.GameObject bone = FindBone(target, boneName);
        if (!((bool)bone))
            bone = target.myHitFx;
        return CreateParticleOnBone(part, target, bone);
    }

    private UnityEngine.GameObject FindBone(Character target, string boneName)
    {
        if (!((bool)target))
        {
            return null;
        }
        UnityEngine.GameObject found = null;
        // GetComponentsInChildren includes the target's own transform and skips inactive children.
        // The first exact, case-sensitive name match wins.
        UnityEngine.Transform[] targetChildren = target.gameObject.GetComponentsInChildren<UnityEngine.Transform>();
        int _i = 0;
        var _list = targetChildren;
        int _l = _list.Length;
        while (_i < _l)
        {
            UnityEngine.Transform c = _list[_i];
            if (c.name == boneName)
            {
                found = c.gameObject;
                break;
            }
            _i++;
        }
        return found;
    }

    public virtual UnityEngine.GameObject CreateParticle(string name, Character target, UnityEngine.Vector3 loc)
    {
        if (!((bool)target))
        {
            return null;
        }
        // The name checks run in order. A PlayerCharacter (exact type, not subclasses) with
        // PlayerShield gets the camera shield, and an NPC with PlayerShield gets nothing. A mob's
        // EnemyShield or ShieldBreak is handled by the shield methods. Each of these cases returns
        // null without loading a prefab.
        if ((RuntimeServices.EqualityOperator(target.GetType(), typeof(PlayerCharacter)) && name == "PlayerShield"))
        {
            DoPlayerShield(target);
            return null;
        }
        if ((true && (target.GetIsNpc() == true && name == "PlayerShield")))
        {
            return null;
        }
        if ((true && (target.GetIsMob() == true && name == "EnemyShield")))
        {
            DoEnemyShield(target);
            return null;
        }
        if (((target.GetIsMob() == true && name == "ShieldBreak")))
        {
            DoEnemyShieldShatter(target);
            return null;
        }
        // A non-mob ShieldBreak only adds the break sound, then falls through to load
        // Prefabs/EFX/ShieldBreak like any other name.
        if (((!target.GetIsMob() && name == "ShieldBreak")))
        {
            PlaySound("event:/combat/player/shield_break");
        }
        particle = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(RuntimeServices.op_Addition("Prefabs/EFX/", name)), target.transform.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject);
        if (((bool)particle))
        {
            // For a non-NPC player, the effect is parented to the tab object and placed at loc in
            // local space; loc is used nowhere else.
            if (RuntimeServices.EqualityOperator(target.GetType(), typeof(PlayerCharacter)))
            {
                PlayerCharacter p = target as PlayerCharacter;
                if (!p.isNPC)
                {
                    particle.transform.parent = p.GetTab().transform;
                    particle.transform.localPosition = loc;
                    return particle;
                }
            }
            // Need to check for lost bone!
            if (((bool)target.myHitFx))
            {
                // Otherwise the effect is parented to the target and moved to its hit bone.
                // Without a hit bone it stays unparented at the target's position.
                particle.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                particle.transform.parent = target.transform;
                particle.transform.position = target.myHitFx.transform.position;
            }
        }
        return particle;
    }


    public virtual void DoEnemyShield(Character target)
    {
        if (!((bool)target))
        {
            return;
        }
        // A shield component with no capacity left means no sphere; a target with no Item_Shield
        // still gets one.
        Item_Shield hasShield = target.GetComponent<Item_Shield>();
        if (hasShield != null && hasShield.CurrentCapacity <= 0)
            return;
        // Already did shield
        if ((target.myShieldEffect != null))
        {
            return;
        }

        target.myShieldEffect = null;
        // The prefab is loaded once and cached in shieldSphereObject.
        if (!((bool)shieldSphereObject))
            shieldSphereObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/EFX/shieldSphere_mesh");
        particle = UnityEngine.Object.Instantiate(shieldSphereObject, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);

        // Use Locator Instead of locating via name or some shit for speed
        PlaySound("event:/combat/enemy/shield_hit", target);
        // The sphere starts at zero scale and ShieldSphere grows it to shieldScalar. With a shield
        // locator it also follows that locator every frame; otherwise it sits at the target's
        // origin.
        if (((target.myShieldFx != null)))
        {
            particle.transform.parent = target.transform;
            particle.transform.position = target.myShieldFx.transform.position;
            particle.transform.localScale = UnityEngine.Vector3.zero;
            particle.GetComponent<ShieldSphere>().shieldLocator = target.myShieldFx;
            particle.GetComponent<ShieldSphere>().targetScale = target.shieldScalar;
        }
        else
        {
            UnityEngine.Debug.Log("SHIELD BONE NOT FOUND - FIX THIS!");
            particle.transform.parent = target.transform;
            particle.transform.localPosition = UnityEngine.Vector3.zero;
            particle.transform.localScale = UnityEngine.Vector3.zero;
            particle.GetComponent<ShieldSphere>().targetScale = target.shieldScalar;
        }
        // Recording the sphere here makes later calls for this target return early while
        // myShieldEffect is set.
        target.myShieldEffect = particle;
        return;
    }

    public virtual void DoPlayerShield(Character target)
    {
        // Only one player shield exists at a time: the call does nothing while the previous
        // instance still exists. A destroyed object tests false, so a new shield can be created
        // once the old one is gone.
        if (((bool)playerShield))
            return;
        if (!((bool)target))
            return;
        Item_Shield hasShield = target.GetComponent<Item_Shield>();
        if (hasShield != null && hasShield.CurrentCapacity <= 0)
            return;
        if (!((bool)playerShieldObject))
            playerShieldObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/EFX/playerShield");
        playerShield = UnityEngine.Object.Instantiate(playerShieldObject, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        // The shield is attached to the background camera at local z 0.6 with depth squashed to
        // 0.1, so it stays fixed in view. Without that camera it is still created, but left
        // unparented and silent.
        if (!((bool)battleCam))
            battleCam = UnityEngine.GameObject.Find("BattleBgCamera");
        if (((bool)battleCam))
        {
            PlaySound("event:/combat/player/shield_hit");
            playerShield.transform.SetParent(battleCam.transform);
            playerShield.transform.localScale = new UnityEngine.Vector3(1, 1, 0.1f);
            playerShield.transform.localPosition = new UnityEngine.Vector3(0, 0, 0.6f);
        }
        return;
    }

    public virtual void DoEnemyShieldShatter(Character target)
    {
        // When the PREF_beautify preference is 1, no shatter is shown and the existing sphere is
        // left in place.
        if ((UnityEngine.PlayerPrefs.HasKey("PREF_beautify") && UnityEngine.PlayerPrefs.GetInt("PREF_beautify") == 1))
            return;
        // The sphere is removed and the shatter effect takes its place in myShieldEffect.
        // DoEnemyShield therefore returns early for this target while that field is set.
        if ((target.myShieldEffect != null))
            UnityEngine.Object.Destroy(target.myShieldEffect);
        target.myShieldEffect = null;
        if ((!(bool)this.shieldShatter))
            this.shieldShatter = (UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/EFX/Shield_Shatter_02");
        particle = UnityEngine.Object.Instantiate(this.shieldShatter, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);

        //Use Locator Instead of locating via name or some shit for speed
        PlaySound("event:/combat/enemy/shield_break", target);
        if (((target.myShieldFx != null)))
        {
            particle.transform.parent = target.transform;
            particle.transform.position = target.myShieldFx.transform.position;
            particle.transform.localScale = UnityEngine.Vector3.zero;
            particle.transform.localEulerAngles = new UnityEngine.Vector3(0, 0, 0);
            particle.GetComponent<shieldShatter>().targetScale = target.shieldScalar;
        }
        else
        {
            UnityEngine.Debug.Log("SHIELD BONE NOT FOUND - FIX THIS!");
            particle.transform.parent = target.transform;
            particle.transform.localPosition = UnityEngine.Vector3.zero;
            particle.transform.localScale = UnityEngine.Vector3.zero;
            particle.GetComponent<shieldShatter>().targetScale = target.shieldScalar;
        }
        target.myShieldEffect = particle;
        return;
    }

    /// <summary>
    /// Caches the first ParticleManager found in the scene. When none exists the error is logged,
    /// null is returned, and the search repeats on the next call.
    /// </summary>
    public static ParticleManager GetInstance()
    {
        if ((_instance == null))
        {
            _instance = (ParticleManager)UnityEngine.Object.FindObjectOfType(typeof(ParticleManager));
            if ((_instance == null))
                UnityEngine.Debug.LogError("ParticleManager.GetInstance(): No ParticleManager component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }
        return _instance;
    }
    public virtual void Main()
    {
    }
}
#pragma warning restore 168, 219, 618
#pragma warning restore 108  // new keyword hides inherited member
#pragma warning restore 114  // new keyword hides inherited member
#pragma warning restore 108 // hides inherited member
#pragma warning restore 114 // hides inherited member
