/*
 * Plays a timed effect and then destroys itself. Start moves it under the object named BattleBox
 * and starts TickTockTrigger. That coroutine turns the core round in steps, then speeds up the
 * spinner and the particles, and starts EndEffect, which stops the emissions and destroys the
 * object after a delay. With the defaults, the core is set to 90, 60, 30 and 0 degrees, each held
 * for 1 s. Then come 0.5 s, 1 s of fast motion and a 3 s fade, about 8.5 s in all.
 */
using System.Collections;
using UnityEngine;
using UnityScript;

[global::System.Serializable]
public class HackerHasteController : MonoBehaviour
{
  public GameObject core;
  public ParticleSystem handParticle;
  public ParticleSystem ringParticle;
  public ParticleSystem handBarParticle;
  public bool goFast;
  public DemoSpinner spinner;
  public int spinner_fastSpeed;
  public int ring_fastRate;
  public float ring_startSpeed;
  public int hand_fasteRate;
  public float goFastTime;
  public float tickDelay;
  public int tocks;
  public float tockDelay;
  public float coreRotationZ;
  public int tockRotationAmount;
  public float destroyDelay;

  public HackerHasteController()
  {
    this.spinner_fastSpeed = -1000;
    this.ring_fastRate = 400;
    this.ring_startSpeed = -0.5f;
    this.hand_fasteRate = 200;
    this.goFastTime = 1f;
    this.tickDelay = 1f;
    this.tocks = 4;
    this.tockDelay = 0.5f;
    this.coreRotationZ = 90f;
    this.tockRotationAmount = 30;
    this.destroyDelay = 3f;
  }

  public virtual void Start()
  {
    this.transform.parent = GameObject.Find("BattleBox").transform;
    this.StartCoroutine(this.TickTockTrigger());
  }

  private IEnumerator TickTockTrigger()
  {
    int tock = 0;
    while (tock < this.tocks)
    {
      Vector3 angles = this.core.transform.localEulerAngles;
      angles.z = this.coreRotationZ;
      this.core.transform.localEulerAngles = angles;
      yield return new WaitForSeconds(this.tickDelay);
      // The angle is stepped after the wait, so the first tick shows coreRotationZ unchanged. The
      // field itself is changed, so it is not reset for another run.
      this.coreRotationZ -= tockRotationAmount;
      ++tock;
    }
    yield return new WaitForSeconds(this.tockDelay);
    // The fast speed is negated; the default of -1000 gives +1000 on z.
    this.spinner.SpinSpeed = new Vector3(0f, 0f, -this.spinner_fastSpeed);
    this.ringParticle.startSpeed = this.ring_startSpeed;
    this.ringParticle.emissionRate = ring_fastRate;
    this.handParticle.emissionRate = hand_fasteRate;
    yield return new WaitForSeconds(this.goFastTime);
    this.StartCoroutine(this.EndEffect());
  }

  private IEnumerator EndEffect()
  {
    this.ringParticle.emissionRate = 0f;
    this.handParticle.emissionRate = 0f;
    this.handBarParticle.emissionRate = 0f;
    yield return new WaitForSeconds(this.destroyDelay);
    Object.Destroy(gameObject);
  }

  public virtual void Main()
  {
  }
}
