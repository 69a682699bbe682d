// The first boss's encounter: the boss mob (its summon with the pounds its animation sends, and the particle controller that answers them) and its own battle room, whose four helpers the pounds set off; made of the game's own classes, art blank.
using UnityEngine;
using static GameObjects;

public static class BossContent
{
	sealed class Set
	{
		public EncounterGroup encounter;
		public GameObject battleRoom;
	}

	// Made once a process, as assets on disk are.
	static Set s_set;

	static Set Assets()
	{
		if (s_set == null) s_set = Build();
		return s_set;
	}

	// The boss encounter: the boss alone in the centre slot, fought in its own room.
	public static EncounterGroup Encounter { get { return Assets().encounter; } }

	// The level's event that brings the boss out: a walk-over event on a lair's node whose one option spawns the boss
	// encounter there and starts its fight (a boss fight, which no one flees).
	public const string EventNode = "NavNode 1,1";
	public const string EventText = "The refuse heap shudders and something huge rises out of it.";
	public const string FightText = "Stand and fight.";

	public static void AddEvent(GameObject room)
	{
		EventClass evt = EventContent.WalkOverEvent(room, EventNode, "TrashHeap", EventText);
		GameObject optionObject = EventContent.ClosingOption(evt, "Option_Fight", FightText);
		EventEffect_SpawnEncounter spawn = optionObject.AddComponent<EventEffect_SpawnEncounter>();
		spawn.EncounterToFight = Encounter;
		spawn.EncounterLocator = evt.transform.parent.gameObject;
		spawn.TriggerFightOnSpawn = true;
		spawn.isBoss = true;
		spawn.ShareWithTheseEvents = new EventClass[0];
	}

	static Set Build()
	{
		var set = new Set();

		// The boss: its character, and its animator on its root, where the animation's events (MOBANIM_SM) reach the
		// fight's anim controller, which hands each pound on to the summon and the particle controller.
		GameObject boss = EngineHost.NewPrefab("Mob_TrashBoss");
		Character mob = boss.AddComponent<Character>();
		mob.DisplayName = "TrashBoss";
		mob.isMob = true;
		mob.hP_max = 30;
		mob.Abilities = Child(boss, "Abilities").AddComponent<AbilitySet>();
		boss.AddComponent<Animator>();
		Child(boss, "Hit_FX");
		// Its opening move: the summon, picked first and used once a fight; its animation pounds the floor.
		MA_SummonHelpers summon = boss.AddComponent<MA_SummonHelpers>();
		summon._abilityName = "Summon Helpers";
		summon._animString = "specialA";
		summon._tuCost = 50;
		summon.alwaysPick = true;
		// Its plain strike for the turns after.
		MA_Melee_Generic strike = boss.AddComponent<MA_Melee_Generic>();
		strike._abilityName = "Slam";
		strike._animString = "meleeAttack";
		strike._tuCost = 50;
		CombatContent.MobGear(boss, "Fists");
		// The particle controller: breath, barf and the camera splat (blank particle systems); no eye, no smoke.
		TrashBossDemoParticleController particles = boss.AddComponent<TrashBossDemoParticleController>();
		particles.badBreath = Child(boss, "BadBreath").AddComponent<ParticleSystem>();
		particles.bossBarf = Child(boss, "BossBarf").AddComponent<ParticleSystem>();
		particles.bossSplat = Child(boss, "BossSplat").AddComponent<ParticleSystem>();

		GameObject encounterObject = EngineHost.NewPrefab("ENC_TrashBoss");
		set.encounter = encounterObject.AddComponent<EncounterGroup>();
		set.encounter.SetCharacter(mob, EncounterGroup.EncounterSlot.Center);
		set.encounter.ExploreModeSlot = EncounterGroup.EncounterSlot.Center;
		set.encounter.BattleMusicOverride = MusicPlayer.SongName.Boss;

		// The boss's room: the Boss01 room script with its mob slots and its four helpers, each an animator listener
		// that fires its "Spawn" trigger.
		set.battleRoom = EngineHost.NewPrefab("BR_Boss01");
		BattleRoomScript_Boss01 room = set.battleRoom.AddComponent<BattleRoomScript_Boss01>();
		CombatContent.AddMobSlots(room);
		room.helper1 = Helper(set.battleRoom, 1);
		room.helper2 = Helper(set.battleRoom, 2);
		room.helper3 = Helper(set.battleRoom, 3);
		room.helper4 = Helper(set.battleRoom, 4);
		set.encounter.BattleroomOverride = set.battleRoom;
		return set;
	}

	static EnvironmentObjectAnimator_Listener Helper(GameObject room, int n)
	{
		GameObject helper = Child(room, "Helper" + n);
		EnvironmentObjectAnimator_Listener listener = helper.AddComponent<EnvironmentObjectAnimator_Listener>();
		listener.myAnimator = helper.AddComponent<Animator>();
		listener.triggerString = "Spawn";
		return listener;
	}
}
