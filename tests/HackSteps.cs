// The hacking step the tests share: a hack node entered from the start, a defended node's fight fought with the deck's program.
using System;
using System.IO;
using Xunit;

public static class HackSteps
{
	// Clicks the node, which travels there (or, without one, goes on entering the current one), and plays out the
	// node's approach: a defended node's fight is fought with the deck's first program (the wheel's first slot) on the
	// first live mob, turn by turn, until the hack view is back or the deck's loss notice is up. Returns the program's turns.
	public static int Enter(HackingControl hc, string node)
	{
		CombatManager combat = CombatManager.GetInstance();
		if (node != null) Run("send " + node + " OnPointerClick");
		int turns = 0;
		for (int i = 0; i < 60 / GameHost.Step; i++)
		{
			if (hc.HackFail_Death.activeSelf || (!combat.InCombat && !combat.GetIsHacking() && hc.hackInterface.activeInHierarchy)) break;
			Character active = combat.GetActiveCharacter();
			if (combat.InCombat && active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
			{
				Assert.True(active.isHackProgram);
				Character mob = Array.Find(combat.GetMobArray(), m => m != null && m.GetIsAlive());
				Run("send " + mob.name + " OnMouseDown", "point AbilityIcon0", "key Mouse0", "frames 2");
				if (combat.GetCombatTargeting().GetState() == "resolving") turns++;
			}
			GameHost.Frames(1);
		}
		Assert.False(combat.InCombat);
		return turns;
	}

	static void Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string c in commands) Assert.True(GameHost.Execute(c, output), c);
		Assert.Equal("", output.ToString());
	}
}
