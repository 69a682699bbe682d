using UnityEngine;

[System.Serializable]
public class EFFECT_Corruption : Effect{
		
	
	public float _dmgModA = 0f;
	
	/// <summary>
	/// dmgStack is the full increase currently added to the target's damage taken, kept so it can
	/// be removed exactly.
	/// </summary>
	private float dmgStack = 0f;
	
	public int stack = 0;
	public int stackMax = 5;
	
	
	public Ability_Corruption reference;
	
	private bool triggered;  //Have we already exploded?
	
	
	
	private ParticleSystem stackParticle;
	private ParticleSystem heartParticle;
	
	public float dMin;
	public float dMax;
	
	public override void Start(){
		if(!target){
			target = gameObject.GetComponent<Character>();
		}
		SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/Corruption/Corruption_Particle"));
		
		//Get the first child (spinner)
		//and then find the core, this is the turning core.
		Transform t = spawnedParticle.transform.Find("spinner/CorruptionCore");
		if(t) {
			stackParticle = t.gameObject.GetComponent<ParticleSystem>();
			
			//Get its child, the Heart.
			Transform temp = stackParticle.gameObject.transform.Find("Heart");
			if(temp)
				heartParticle = temp.gameObject.GetComponent<ParticleSystem>();
		}
		
		isVirus = false;
		OnDestroy_destroyParticle = true;
		
		stack = 0;
		dmgStack = 0f;
		
		_effectDelay = 0.5f;
		
		isDebuff = true;
		display_name = "Decay "+stack;
		display_description = "Damage taken increased by "+Mathf.Round(dmgStack*100)+"%. ";
		base.Start();
	}
	
	public override float EffectUpdate(){
		float delay;
		
		if(!target){
			return 0;
		}
		if(!target.GetIsAlive()){
			this.RemoveEffect();
			return 0;
		}
		
		
		//Do damage over time
		float damage = Random.Range( dMin, dMax );
		
		
		if(reference){
			reference.InflictDamageOverTime(target, caster, damage, false, false, true);
		}
		
		
		stack++;
		// The old total is removed before the larger total is added, so the modifier never stacks
		// twice. With _dmgModA at 0.1, the third tick leaves +0.3 overall.
		if(dmgStack > 0)
			target.UpdateDamageTakenMod(-dmgStack);
		
		dmgStack += _dmgModA;
		target.UpdateDamageTakenMod(dmgStack);
		
		display_name = "Decay "+stack;
		display_description = "Damage taken increased by "+Mathf.Round(dmgStack*100)+"%. ";
		
		
		
		if(stackParticle){
			//The clock has only a max rate of particles it can emit (and still look good)
			if(stack > stackMax)
				stackParticle.emissionRate = 100;
			else
				stackParticle.emissionRate = stack * 10;
		}
		
		
		//This noticeably starts to make the heart pound after enough stacks.
		if(heartParticle){
			heartParticle.emissionRate += 5;
		}
	
		
		
		
		// At stackMax, the explosion starts only when reference is set. The effect itself is not
		// removed here.
		if(stack >= stackMax){
			triggered = true;
			
			
			if(reference){
				StartCoroutine( reference.CorruptionExplosionOn( target , this ));
				
				//configure the particle system to show we are about to explode
				if(stackParticle){
					stackParticle.startSpeed = 1;
					stackParticle.startSize = 0.05f;
					stackParticle.loop = false;
				}
				if(heartParticle){
					heartParticle.startSpeed = 0.5f;
					heartParticle.startSize = 0.05f;
					heartParticle.loop = false;
				}
			}
			
			// At the default _effectDelay of 0.5, the exploding tick reports 1.5 seconds.
			delay = _effectDelay + 1f; //extra delay for "blowing up"
		}else{
			delay = _effectDelay;
		}
		
		
		
		
		return delay;
	}
	
	
	
	public override void RemoveEffect(){
		// The damage-taken increase is undone only if the target still exists, so a destroyed
		// target does not cause an error.
		if(dmgStack > 0 && target)
			target.UpdateDamageTakenMod(-dmgStack);
		
		if(spawnedParticle)
			Destroy(spawnedParticle);
		Destroy(this);
		
		
	}
	
	
	
	
	
	
	
}
