/*
 * Shows the level alarm on one set of flickering lights. Each instance registers with AlarmControl
 * on Start and receives every later level through SetAlarmLevel, which picks one of four colours
 * and, unless the alarm is broken, turns the lights and material on or off. Break puts it into a
 * broken state that keeps the lights off or flickering while still taking new colours.
 */
using UnityEngine;

public class AlarmSystem : MonoBehaviour{
	private int alarmLevel;
	public FlickerLight[] myLights;
	public Color alarm0Color;
	public Color alarm1Color;
	public Color alarm2Color;
	public Color alarm3Color;
	public Material activeMat;
	public Material inactiveMat;
	public GameObject brokenDecal;
	public MeshRenderer mesh;
	private bool isBroken = false;
	public int breakLightChance = 50;
	public GameObject brokenParticle;
	
	public float flickerSpeedMin = 1.0f;
	public float flickerSpeedMax = 2.0f;
	public float flickerMaxIntensity = 8.0f;
	public float flickerMinIntensity = 0.0f;
	
	
	public virtual void Start() {
		if(AlarmControl.GetInstance())
			AlarmControl.GetInstance().RegisterAlarm(this);
	}
	
	public virtual void Break(float seed) {
		isBroken = true;
		
		// Seeding Unity's global random generator makes the outcome repeat for the same seed. The
		// spark roll uses seed and the break roll uses seed + 1.
		Random.seed = (int) seed;
		// Range(0, 101) gives 0 to 100, so 51 of the 101 values make sparks.
		var randChance = Random.Range(0, 101);
		// Spark particles
		if(randChance <= 50 && brokenParticle)
			brokenParticle.SetActive(true);
		
		seed += 1;
		Random.seed = (int) seed;
		
		// Full break the light
		if(Random.Range(0, 101) <= breakLightChance) {
			foreach(FlickerLight myL in myLights) {
				if(myL)
					myL.myLight.enabled = false;
			}
			if(brokenDecal)
				brokenDecal.SetActive(true);
		}
		// Flicker/pulse the light
		else {
			foreach(FlickerLight myL in myLights) {
				if(myL) {
					myL.doPulse = false;
					myL.doFlicker = true;
					myL.flickerSpeedMod = Random.Range(flickerSpeedMin, flickerSpeedMax);
					myL.maxIntensity = flickerMaxIntensity;
					myL.minIntensity = flickerMinIntensity;
				}
			}
		}
	}	

	public virtual void SetAlarmLevel(int i) {
		alarmLevel = i;
		Color theColor = default(Color);
		switch(alarmLevel) {
			case 0:
				theColor = alarm0Color;
				break;
			case 1:
				theColor = alarm1Color;
				break;
			case 2:
				theColor = alarm2Color;
				break;
			case 3:
				theColor = alarm3Color;
				break;
			// Levels outside 0 to 3 leave the colour at its default, with all components zero.
			default:
				break;
		}
		
		// Broken lights keep the on, off or flicker state that Break gave them and only change
		// colour.
		if(isBroken) {
			foreach(FlickerLight myL in myLights) {
				if(myL) {
					myL.myLight.color = theColor;
				}
			}
		}
		else {
			foreach(FlickerLight myL in myLights) {
				if(myL) {
					if(alarmLevel <= 0) {
						if(myL.myLight) {
							myL.myLight.color = theColor;
							myL.myLight.enabled = false;
						}
						myL.pulseSpeedMod = 0;
						myL.enabled = false;
						if(mesh && inactiveMat)
							mesh.material = inactiveMat;
					}
					else {
						myL.enabled = true;
						if(myL.myLight) {
							// Pulse speed grows with the level: 0.5 at level 1 and 1.5 at level 3.
							myL.pulseSpeedMod = alarmLevel * 0.5f;
							myL.myLight.enabled = true;
							myL.myLight.color = theColor;
							if(mesh && activeMat)
								mesh.material = activeMat;
						}
					}
				}
			}
		}
	}
}
