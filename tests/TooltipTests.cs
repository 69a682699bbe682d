// The simple tooltip over the hub's character abilities menu: an equipped ability's icon and an ability tree show their name and text while hovered.
using UnityEngine;
using Xunit;

public class TooltipTests : GameTest
{
	[Fact]
	public void HoveringAnAbilityShowsItsNameUntilThePointerLeaves()
	{
		StartTitle();
		NewGameToHub();
		SimpleTooltip tip = SimpleTooltip.GetInstance();
		Assert.False(tip.panel.activeSelf);

		// The menu opens on the hero; an empty slot shows no tip.
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "point AbilitySlot0"));
		Assert.False(tip.panel.activeSelf);

		// A point in the second tree's first ability equips it into the first slot; hovering that slot shows its name.
		Assert.Equal("", Run("send AbilityTree1/AbilityIcon0 OnPointerClick Left", "point AbilitySlot0"));
		Assert.Equal("Overshield", Game.GetPlayerInfo().Party.GetHero().Abilities.EquippedAbilities[0].GetName());
		Assert.Contains("  titleText: Overshield\n", Run("screen"));

		// Leaving hides it; the first tree's own hover shows its name and description.
		Assert.Equal("", Run("point off"));
		Assert.False(tip.panel.activeSelf);
		Assert.DoesNotContain("titleText", Run("screen"));
		Assert.Equal("", Run("point AbilityTree0"));
		Assert.Contains("  titleText: Constructs\n  bodyText: Robots built of junk that fight beside you for a few turns.\n", Run("screen"));
		NoProblems();
	}
}
