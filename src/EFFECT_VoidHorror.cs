/*
 * Attaches a floating horror particle to a target as a debuff. When the effect's caster attacks
 * that target, the effect asks the Horror ability to apply bonus damage. Init spawns or reuses the
 * particle and sends it toward the target. On removal, while mobs remain, the ability is asked to
 * move the horror to a new target. Otherwise the effect and its particle are destroyed and the
 * target's tab is refreshed.
 */
using UnityEngine;

public class EFFECT_VoidHorror : Effect
{
		public Ability_Horror reference = null;
		
		public int count = 0;
		
		public SlerpControl horror;
		
		private bool jumping;

		//---------------------------------
		public override void Start()
		{
		  	isDebuff = true;
		  	
		  	display_name = "Horror";
		  	display_description = "Haunted by a horror. Attacks by a Void Psyker inflict bonus damage. ";

		  	base.Start();
		}
		
		//---------------------------------
		public override void Init()
		{
			 if(!horror)
			 {
				 	// The particle is created only once. Later Init calls, such as after a jump,
				 	// reuse it and just retarget it.
				 	GameObject horrorPrefab = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/Horror/Horror_Particle") as GameObject, new Vector3(0.2f, 0.0f, -0.2f), Quaternion.identity);
					horrorPrefab.transform.parent = CombatManager.GetInstance().BattleBox.transform;
					horror = horrorPrefab.GetComponent<SlerpControl>();				 
					// Routes the particle's notifications to the Horror ability's object, so
					// reference must be set before Init.
					horror.Listener = reference.gameObject;
			 }
			 
		   horror.startLoc = new Vector3(0.2f,0,-0.2f);
		   horror.targetLoc = target.myHitFx.transform.position;
		   horror.targetCharacter = target;
		   		 
		   horror.tagPhrase = "VOID_HORROR";
		
		  // Random.Range with ints returns 0–99, so 51 of 100 rolls start the horror on the left
		  // side.
		  if(Random.Range(0,100)<=50)
		  {
		  		horror.startLoc.x = -0.2f;
		  }

		   horror.SetBounce();
		   horror.go = true;
		}
		
		//---------------------------------
		public override void DestroyParticle()
		{
			 CleanParticle();
			 // The vanish effect is spawned before the horror object is destroyed, because it
			 // reads the horror's position.
			 DoVanishParticle();
			 
    	 if(horror)
				 Destroy(horror.gameObject);
		}
		
		//---------------------------------
		public override void SM_CombatOver()
		{
			 DestroyParticle();
		   Destroy(this);
		}
		
		//---------------------------------
		public override void RemoveEffect()
		{
			 CleanParticle();

		  // The jumping flag makes the jump-or-destroy decision run only once per effect instance.
		  if(jumping)
		  		return;
		  
		  jumping = true;
		  
		  // destroy now if mobs are dead
		  if(CombatManager.GetInstance().GetMobArray().Length >= 1)
		  		if(reference)
		  			reference.DoVoidHorrorJump(this);
				  else
				  		DestroyEffect();
		  else
			 	 DestroyEffect();
			 	 
		}
		
		public override void DestroyEffect()
		{
			 CleanParticle();
         	 DestroyParticle();
		 	 Destroy(this);
			 
			 if(target && target.GetIsAlive())
			 		target.UpdateTab();
		}
		
		//---------------------------------
		private void DoVanishParticle()
		{
		//play vanish
		   	if(horror)
		   	{
		   		GameObject vanish = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/Horror/Horror_Particle_Vanish") as GameObject, horror.transform.position, Quaternion.identity);
				vanish.transform.parent = CombatManager.GetInstance().BattleBox.transform;
		   	}
		}
		
		//---------------------------------
		// handles no-mob jump
		//---------------------------------
		public virtual void RemoveJustEffect()
		{
		  // Removes only this component and leaves the horror object in place, unlike
		  // DestroyEffect.
		  Destroy(this);
			
		  if(target && target.GetIsAlive())
				 target.UpdateTab();
		}
		
		//---------------------------------
		// horror applies a bonus weapon damage to each attack
		// on the target
		
		 public override void SM_Attacked(Character attacker)
		 {
			 	if(attacker && attacker == caster)
			 	{
					reference.DoVoidHorrorAttack(this);
			 	}
		 }
}
