// The keyboard lighting through a fight: the combat manager clears the keys as the fight starts, lights them in the
// interface blue when the fight is won, and clears them when the battle outro closes.
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using UnityEngine;
using Xunit;

public class LightingTests : FightTest
{
	[Fact]
	public void TheFightClearsTheKeyboardAndAWinLightsItBlue()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		NoProblems();

		// The keyboard is lit before the fight (met in the lair); by the fighter's first turn the fight has cleared it.
		Chroma.Instance.Keyboard.SetAll(new Corale.Colore.Core.Color(1.0, 1.0, 1.0));
		ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		Assert.True(combat.InCombat);
		bool clearedByFirstTurn = false;
		Character drone = null;

		// The fighter shoots on each of its turns until the mob falls; the win lights every key in the
		// interface blue (no effect control object in the scene to fade it, so it stays while the outro shows).
		for (int i = 0; i < 6000 && combat.InCombat; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
			{
				if (!clearedByFirstTurn) Assert.Equal(Corale.Colore.Core.Color.Black, Chroma.Instance.Keyboard[Key.W]);
				clearedByFirstTurn = true;
				drone = combat.GetMobArray()[0];
				Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "send AbilityIcon5 ActiveAbility", "key Mouse0", "frames 2"));
			}
			GameHost.Frames(1);
		}
		Assert.False(combat.InCombat);
		Assert.NotNull(drone);
		Assert.False(drone.GetIsAlive());
		Assert.Equal("", Run("wait 5"));
		Assert.Contains("xpGainedText: +", Run("screen"));
		Corale.Colore.Core.Color blue = new Corale.Colore.Core.Color(0.447, 0.792, 0.933);
		Assert.Equal(blue, Chroma.Instance.Keyboard[Key.W]);
		Assert.Equal(blue, Chroma.Instance.Keyboard[Key.Space]);
		NoProblems();

		// Closing the battle outro ends the fight's lighting: the keys go black again.
		Assert.Equal("", Run("send BattleOutro clickUpdate", "wait 3"));
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
		Assert.Equal(Corale.Colore.Core.Color.Black, Chroma.Instance.Keyboard[Key.W]);
		NoProblems();
	}
}
