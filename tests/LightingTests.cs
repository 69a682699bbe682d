// The keyboard lighting through a fight: the combat manager clears the keys as the fight starts, flashes them with
// the Game's lighting effect on the hero's turn, lights them in the interface blue when the fight is won and fades them out.
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using UnityEngine;
using Xunit;

public class LightingTests : FightTest
{
	[Fact]
	public void TheFightClearsTheKeyboardAndAWinLightsItBlue()
	{
		NewGameToMission();
		NoProblems();

		// The keyboard is lit before the fight (met in the lair); the fight's start clears it.
		Chroma.Instance.Keyboard.SetAll(new Corale.Colore.Core.Color(1.0, 0.0, 0.0));
		ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		Assert.True(combat.InCombat);
		bool cleared = false, flashed = false;
		Character drone = null;

		// The fighter shoots on each of its turns until the mob falls; each of its turns flashes every key
		// ("AllKeys_Fast"); the win lights every key in the interface blue, held a second and faded out.
		for (int i = 0; i < 6000 && combat.InCombat; i++)
		{
			cleared |= !flashed && Chroma.Instance.Keyboard[Key.W] == Corale.Colore.Core.Color.Black;
			flashed |= cleared && Chroma.Instance.Keyboard[Key.W] == Corale.Colore.Core.Color.White;
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
			{
				drone = combat.GetMobArray()[0];
				Cast(drone, 5);
			}
			GameHost.Frames(1);
		}
		Assert.False(combat.InCombat);
		Assert.NotNull(drone);
		Assert.False(drone.GetIsAlive());
		Assert.True(flashed);
		Corale.Colore.Core.Color blue = new Corale.Colore.Core.Color(0.447, 0.792, 0.933);
		for (int i = 0; i < 90 && Chroma.Instance.Keyboard[Key.W] != blue; i++) GameHost.Frames(1);
		Assert.Equal(blue, Chroma.Instance.Keyboard[Key.W]);
		Assert.Equal(blue, Chroma.Instance.Keyboard[Key.Space]);
		Assert.Equal("", Run("wait 5"));
		Assert.Contains("xpGainedText: +", Run("screen"));
		Assert.Equal(Corale.Colore.Core.Color.Black, Chroma.Instance.Keyboard[Key.W]);
		NoProblems();

		// Closing the battle outro and taking the loot ends the fight's lighting: the keys stay black.
		Assert.Equal("", Run("send outroButton OnPointerClick", "wait 2", "send takeAllButton OnPointerClick", "wait 2"));
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
		Assert.Equal(Corale.Colore.Core.Color.Black, Chroma.Instance.Keyboard[Key.W]);
		NoProblems();
	}
}
