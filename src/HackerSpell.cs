/*
 * Moves a spawned particle along pathPoints, lerping between consecutive points and optionally
 * looping back to the first, and destroys itself after destroyTime while doDestroy is set. Init
 * must run first so particle and myParticleSystem exist; Update then advances the lerp, and
 * UpdateStep picks the next segment, calling PathComplete and then SpellComplete once the last
 * point is passed without looping.
 */
using UnityEngine;

[System.Serializable]
public class HackerSpell : MonoBehaviour
{
	public GameObject[] pathPoints;

	public GameObject myParticle;

	private ParticleSystem myParticleSystem;

	public GameObject endPathParticle;

	private GameObject particle;

	public float pathSpeedMod;

	public bool doLoop;

	private float lerp;

	private int step;

	private Vector3 fromPoint;

	private Vector3 toPoint;

	private bool isPathActive;

	public bool doDestroy;

	public float destroyTime;

	private float timer;

	public bool isHit;

	private float debugTimer;

	public HackerSpell()
	{
		pathSpeedMod = 1f;
		doLoop = true;
		fromPoint = new Vector3(0f, 0f, 0f);
		toPoint = new Vector3(0f, 0f, 0f);
		isPathActive = true;
		doDestroy = true;
		destroyTime = 3f;
		isHit = true;
	}

	public virtual void Start()
	{
		Init();
	}

	public virtual void Update()
	{
		debugTimer += Time.deltaTime;
		if (isPathActive == true)
		{
			// With pathSpeedMod 1 each segment takes about one second; 2 halves that.
			lerp += Time.deltaTime * pathSpeedMod;
			if (!(lerp <= 1f))
			{
				lerp = 0f;
				UpdateStep();
			}
			particle.transform.position = Vector3.Lerp(fromPoint, toPoint, lerp);
		}
		if (doDestroy == true)
		{
			// While doDestroy is set, emission is zeroed every frame and timer counts toward
			// destroyTime, which defaults to 3 seconds.
			myParticleSystem.emissionRate = 0f;
			timer += Time.deltaTime;
			if (!(timer <= destroyTime))
			{
				Object.Destroy(gameObject);
			}
		}
	}

	public virtual void Init()
	{
		particle = Object.Instantiate(myParticle, new Vector3(0f, 0f, 0f), Quaternion.identity);
		particle.transform.parent = transform;
		particle.transform.position = pathPoints[step].transform.position;
		fromPoint = pathPoints[step].transform.position;
		// Needs at least two path points, since the first segment reads index step + 1.
		toPoint = pathPoints[step + 1].transform.position;
		myParticleSystem = particle.GetComponent<ParticleSystem>();
	}

	public virtual void UpdateStep()
	{
		step++;
		if (step >= pathPoints.Length)
		{
			PathComplete();
			if (!doLoop)
			{
				isPathActive = false;
				return;
			}
			step = 0;
		}
		fromPoint = pathPoints[step].transform.position;
		myParticleSystem.enableEmission = true;
		// The last point's segment wraps to point 0, closing the loop.
		toPoint = ((step + 1 >= pathPoints.Length) ? pathPoints[0].transform.position : pathPoints[step + 1].transform.position);
	}

	public virtual void PathComplete()
	{
		myParticleSystem.enableEmission = false;
		if (!doLoop)
		{
			isPathActive = false;
			SpellComplete();
		}
	}

	public virtual void SpellComplete()
	{
		if (isHit)
		{
			if ((bool)endPathParticle)
			{
				GameObject gameObject = Object.Instantiate(endPathParticle, pathPoints[pathPoints.Length - 1].transform.position, Quaternion.identity);
				gameObject.transform.parent = transform;
			}
		}
		doDestroy = true;
	}
}
