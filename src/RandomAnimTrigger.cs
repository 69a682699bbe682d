/*
 * Fires an animator trigger repeatedly: first after one second, then after a random wait between
 * triggerTimeMin and triggerTimeMax seconds, 3 to 6 by default.
 */
using UnityEngine;

[System.Serializable]
public class RandomAnimTrigger : MonoBehaviour
{
	public Animator anim;

	private float timer;

	private float time;

	public string triggerToSet;

	public float triggerTimeMin;

	public float triggerTimeMax;

	public RandomAnimTrigger()
	{
		time = 1f;
		triggerToSet = string.Empty;
		triggerTimeMin = 3f;
		triggerTimeMax = 6f;
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		if (!(timer < time))
		{
			timer = 0f;
			time = Random.Range(triggerTimeMin, triggerTimeMax);
			anim.SetTrigger(triggerToSet);
		}
	}
}
