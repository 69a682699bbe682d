// The Smuggler's three ability trees (SMUGGLER_A, SMUGGLER_B, SMUGGLER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class SmugglerTrees
{
	// A: the credits spent on luck (Ante Up, the passive every spender reads, after the first two); B: the gunslinger's
	// abilities (_isGunslingerAbility; Cheap Shot's icon Smuggler_B3), Akimbo and Fan the Hammers before those that read
	// them, the duel last; C: the traps, Trap Card (which reads all three) last, Psychic Weapon where its icon puts it
	// (Smuggler_C4).
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.SMUGGLER_A, "High Stakes", "Credits spent on luck: coins, wheels, slots and bounties.",
				new Type[] { typeof(Ability_CoinToss), typeof(Ability_Mug) },
				new Type[] { typeof(Ability_AnteUp), typeof(Ability_Roulette) },
				new Type[] { typeof(Ability_SlotMachine), typeof(Ability_DoubleDown) },
				new Type[] { typeof(Ability_Bounty) },
				new Type[] { typeof(Ability_BagOfWonders) }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.SMUGGLER_B, "Gunslinger", "Pistol tricks, quick draws and duels.",
				new Type[] { typeof(Ability_TrickShot), typeof(Ability_BuddyShield) },
				new Type[] { typeof(Ability_DualWield), typeof(Ability_ShootFirst) },
				new Type[] { typeof(Ability_CheapShot), typeof(Ability_PushYerLuck) },
				new Type[] { typeof(Ability_FanTheHammers) },
				new Type[] { typeof(Ability_Showdown) }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.SMUGGLER_C, "Traps", "Traps, mines and flash bangs laid for the enemy.",
				new Type[] { typeof(Ability_ExplosiveTrap), typeof(Ability_FlashBang) },
				new Type[] { typeof(Ability_HoloTrap), typeof(Ability_TimedMine) },
				new Type[] { typeof(Ability_KalmonriTrap) },
				new Type[] { typeof(Ability_PsychicWeapon) },
				new Type[] { typeof(Ability_TrapCard) }),
		};
		Particles(trees);
		return trees;
	}

	// The particles the abilities instantiate, each with the parts their code reads off it.
	static void Particles(AbilityTree[] trees)
	{
		// The tossed coin, whose flip ends by calling its result (an animation event), heads or tails shown.
		Ability_CoinToss coinToss = SummonContent.Ability<Ability_CoinToss>(trees[0]);
		coinToss.p_coin = EngineHost.NewPrefab("Smuggler_Coin");
		CoinTossController coin = coinToss.p_coin.AddComponent<CoinTossController>();
		coin.heads = SummonContent.Particle("Smuggler_Coin_Heads");
		coin.tails = SummonContent.Particle("Smuggler_Coin_Tails");
		coinToss.p_coin.AddComponent<Animator>().runtimeAnimatorController = CombatContent.Clip("Smuggler_CoinFlip", 1f, "CheckResult");
		coinToss.p_curse = SummonContent.Particle("Smuggler_Curse");
		Ability_Mug mug = SummonContent.Ability<Ability_Mug>(trees[0]);
		mug.p_mug = SummonContent.Particle("Smuggler_Mug");
		// The credits it steals burst from the target, or an item it lifts off a list.
		mug.p_creds = Burst("Smuggler_Creds");
		mug.items.Add(new WeightedInventoryItem { Item = LootContent.Item<Item_Medkit>("Medkit", InventoryItem.ItemType.Medkit, 30), Weight = 1 });
		// The roulette wheel, spun by its spinner, its result shown.
		Ability_Roulette roulette = SummonContent.Ability<Ability_Roulette>(trees[0]);
		roulette.p_roulette = EngineHost.NewPrefab("Smuggler_Roulette");
		RouletteController wheel = roulette.p_roulette.AddComponent<RouletteController>();
		wheel.anim = roulette.p_roulette.AddComponent<Animator>();
		GameObject wheelImage = Child(roulette.p_roulette, "wheel");
		wheel.wheelImage = wheelImage.AddComponent<Image>();
		wheel.spinner = wheelImage.AddComponent<DemoSpinner>();
		roulette.p_win = SummonContent.Particle("Smuggler_Roulette_Win");
		roulette.p_hit = SummonContent.Particle("Smuggler_Roulette_Hit");
		roulette.p_fail = SummonContent.Particle("Smuggler_Roulette_Fail");
		roulette.p_bust = SummonContent.Particle("Smuggler_Roulette_Bust");
		// The slot machine on the battle canvas: its frame's animator and its three reels'.
		Ability_SlotMachine slots = SummonContent.Ability<Ability_SlotMachine>(trees[0]);
		slots.p_slotMachine = SummonContent.Particle("Smuggler_SlotMachine", typeof(RectTransform), typeof(Canvas));
		GameObject frame = Child(slots.p_slotMachine, "bg");
		frame.AddComponent<Animator>();
		GameObject reels = Child(frame, "SlotMachine_Reels");
		for (int i = 1; i <= 3; i++) Child(reels, "Reel_0" + i).AddComponent<Animator>();
		slots.p_firAttack = SummonContent.Particle("Smuggler_Slots_Fire");
		slots.p_iceAttack = SummonContent.Particle("Smuggler_Slots_Ice");
		slots.p_deaAttack = SummonContent.Particle("Smuggler_Slots_Death");
		slots.p_posAttack = SummonContent.Particle("Smuggler_Slots_Poison");
		slots.p_staAttack = SummonContent.Particle("Smuggler_Slots_Star");
		slots.p_deathEffect = SummonContent.Particle("Smuggler_Slots_DeathEffect");
		slots.p_poisonEffect = SummonContent.Particle("Smuggler_Slots_PoisonEffect");
		slots.p_star = SummonContent.Particle("Smuggler_Slots_StarReel");
		slots.p_creds = mug.p_creds;
		GameObject doubleDown = SummonContent.Ability<Ability_DoubleDown>(trees[0]).p_dd = Burst("Smuggler_DoubleDown");
		doubleDown.AddComponent<FollowTransform>();
		SummonContent.Ability<Ability_Bounty>(trees[0]).p_coins = Burst("Smuggler_Bounty_Coins");

		// The duel's cinematic on the battle canvas, with its animator, and the crosses marked on the target.
		Ability_Showdown showdown = SummonContent.Ability<Ability_Showdown>(trees[1]);
		showdown.p_cinematic = SummonContent.Particle("Smuggler_Showdown", typeof(RectTransform), typeof(Canvas), typeof(Animator));
		showdown.p_cross = SummonContent.Particle("Smuggler_Showdown_Cross", typeof(RectTransform));

		// The traps: the volatile trap's charge, the hologram (its two figures and sparkles shown when it springs), the
		// decoy that taunts and the mine that flies at its target, and their blasts.
		SummonContent.Ability<Ability_ExplosiveTrap>(trees[2]).p = SummonContent.Particle("Smuggler_VolatileTrap");
		Ability_HoloTrap holoTrap = SummonContent.Ability<Ability_HoloTrap>(trees[2]);
		holoTrap.tp = EngineHost.NewPrefab("Smuggler_HoloTrap");
		HoloTrapController hologram = holoTrap.tp.AddComponent<HoloTrapController>();
		hologram.holoA = Child(holoTrap.tp, "holoA", false).AddComponent<ParticleSystem>();
		hologram.holoB = Child(holoTrap.tp, "holoB", false).AddComponent<ParticleSystem>();
		hologram.sparkles = Child(holoTrap.tp, "sparkles", false).AddComponent<ParticleSystem>();
		holoTrap.dp = SummonContent.Particle("Smuggler_HoloTrap_Dazzle");
		Ability_KalmonriTrap kalmonri = SummonContent.Ability<Ability_KalmonriTrap>(trees[2]);
		kalmonri.d = Decoy();
		kalmonri.dp = SummonContent.Particle("Smuggler_Decoy_Hit");
		SummonContent.Ability<Ability_TimedMine>(trees[2]).m = Mine();
	}

	// A burst of coins or credits, its rate set by the amount.
	static GameObject Burst(string name)
	{
		GameObject prefab = SummonContent.Particle(name);
		Child(prefab, "Burst").AddComponent<ParticleSystem>();
		return prefab;
	}

	// The Kalmonri decoy: a fighter in the smuggler's likeness that taunts the enemies and is gone at its turn.
	static GameObject Decoy()
	{
		GameObject decoy = SummonContent.Fighter("Smuggler_Decoy", "Decoy");
		decoy.AddComponent<AI_Prism_Mirror>();
		decoy.AddComponent<EFFECT_Summoned>();
		EFFECT_SmugglerDecoy effect = decoy.AddComponent<EFFECT_SmugglerDecoy>();
		effect.bi = SummonContent.Particle("Smuggler_Decoy_Female");
		effect.biM = SummonContent.Particle("Smuggler_Decoy_Male");
		return decoy;
	}

	// The timed mine: a fighter no enemy targets, which at its turn flies at its target and detonates.
	static GameObject Mine()
	{
		GameObject mine = SummonContent.Fighter("Smuggler_TimedMine", "Timed Mine");
		AI_Smuggler_TimedMine ai = mine.AddComponent<AI_Smuggler_TimedMine>();
		ai.Detonate = mine.AddComponent<NPCA_Smuggler_TimedMine>();
		ai.Detonate.explosion = SummonContent.Particle("Smuggler_TimedMine_Explosion");
		// The mine itself, waiting where it is placed until its turn sends it off.
		ai.particlePrefab = SummonContent.Flight("Smuggler_TimedMine_Flight");
		ai.particlePrefab.GetComponent<SlerpControl>().go = false;
		return mine;
	}

	// Made once a process, as assets on disk are.
	static Dictionary<string, GameObject> s_prefabs;

	// What the abilities load by path: the bag of wonders' artifact (the fighter whose turn sets it off, and the obelisk
	// it is thrown as) and the bounty's mark, which follows its target.
	public static void Register()
	{
		if (s_prefabs == null)
		{
			s_prefabs = new Dictionary<string, GameObject>();
			GameObject artifact = SummonContent.Fighter("Smuggler_Artifact", "Artifact");
			NPCA_Smuggler_Artifact glow = artifact.AddComponent<NPCA_Smuggler_Artifact>();
			glow.p_yellow = SummonContent.Particle("Artifact_Yellow");
			glow.p_red = SummonContent.Particle("Artifact_Red");
			glow.p_blue = SummonContent.Particle("Artifact_Blue");
			glow.p_force = SummonContent.Particle("Artifact_Force");
			glow.p_void = SummonContent.Particle("Artifact_Void");
			glow.p_green = SummonContent.Particle("Artifact_Green");
			glow.p_orange = SummonContent.Particle("Artifact_Orange");
			glow.p_shadow = SummonContent.Particle("Artifact_Shadow");
			s_prefabs[SummonContent.Npcs + "Smuggler_Artifact"] = artifact;
			GameObject thrown = SummonContent.Particle("Smuggler_Artifact", typeof(Animator));
			Child(thrown, "obelisk");
			s_prefabs["Prefabs/EFX/Effects/Abilities/Smuggler/BagOfWonders/Smuggler_Artifact"] = thrown;
			s_prefabs["Prefabs/EFX/Effects/Abilities/Smuggler/Bounty/BountyMark"] = SummonContent.Follower("BountyMark");
		}
		foreach (KeyValuePair<string, GameObject> p in s_prefabs) Resources.Register(p.Key, p.Value);
	}
}
