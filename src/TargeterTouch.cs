/*
 * A targeter whose inner object spins all the time. While it is active, the inner object grows
 * from zero to full scale. Once Remove is called, it shrinks and the whole object is destroyed.
 */
using UnityEngine;
using UnityScript;

[global::System.Serializable]
public class TargeterTouch : MonoBehaviour
{
  public GameObject inner;
  private bool doDeploy;
  public bool isActive;
  public bool isSecondary;

  public TargeterTouch()
  {
    this.isActive = true;
  }

  public virtual void Start()
  {
  }

  public virtual void Init(bool isSec, bool isPlayer)
  {
    // Starting from zero x and y scale lets Update grow both axes by the same amount, so Update
    // only needs to check x.
    Vector3 scale = this.inner.transform.localScale;
    scale.x = 0f;
    this.inner.transform.localScale = scale;
    scale = this.inner.transform.localScale;
    scale.y = 0f;
    this.inner.transform.localScale = scale;
    this.isSecondary = isSec;
  }

  public virtual void Update()
  {
    // Spins at 60 degrees per second, whether active or not.
    this.inner.transform.Rotate(Vector3.forward, Time.deltaTime * 60f);
    if (this.isActive)
    {
      // Grows at 5 per second, so it takes about 0.2 s from 0 to 1. It then clamps to 1 and sets
      // doDeploy, which is never cleared, so no further growth happens.
      if (this.inner.transform.localScale.x < 1f && !this.doDeploy)
      {
        Vector3 scale = this.inner.transform.localScale;
        scale.x += Time.deltaTime * 5f;
        this.inner.transform.localScale = scale;
        scale = this.inner.transform.localScale;
        scale.y += Time.deltaTime * 5f;
        this.inner.transform.localScale = scale;
        if (this.inner.transform.localScale.x >= 1f)
        {
          scale = this.inner.transform.localScale;
          scale.x = 1f;
          this.inner.transform.localScale = scale;
          scale = this.inner.transform.localScale;
          scale.y = 1f;
          this.inner.transform.localScale = scale;
          this.doDeploy = true;
        }
      }
    }
    else
    {
      // Shrinks at 8 per second from whatever scale it has, about 0.125 s from full size. Once it
      // reaches zero it destroys the whole object.
      if (this.inner.transform.localScale.x <= 0f)
        return;
      Vector3 scale = this.inner.transform.localScale;
      scale.x -= Time.deltaTime * 8f;
      this.inner.transform.localScale = scale;
      scale = this.inner.transform.localScale;
      scale.y -= Time.deltaTime * 8f;
      this.inner.transform.localScale = scale;
      if (this.inner.transform.localScale.x <= 0f)
      {
        scale = this.inner.transform.localScale;
        scale.x = 0f;
        this.inner.transform.localScale = scale;
        scale = this.inner.transform.localScale;
        scale.y = 0f;
        this.inner.transform.localScale = scale;
        Object.Destroy(gameObject);
      }
    }
  }

  public virtual void Remove()
  {
    this.isActive = false;
  }

  public virtual void Main()
  {
  }
}
