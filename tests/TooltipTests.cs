// The tooltips of the hub's character abilities menu: an equipped ability's icon and an ability tree show their name and
// text in the simple tooltip while hovered, a tree's ability icon its ability's own tooltip.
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

		// On, within the tree, its second ability, no point in it yet: its tooltip shows its name, cost and text beside the
		// tree's tip; pointing off hides both.
		Assert.Equal("", Run("point AbilityTree0/AbilityIcon1"));
		string screen = Run("screen");
		Assert.Contains("  titleText: Constructs\n", screen);
		Assert.Contains("  NameText: Deploy Blasto\n  TuText: 40 Time Units (100% weapon speed)\n", screen);
		Assert.Contains("  ReqText: Costs 2 Jigawatz to deploy \n  DescText: <color=#feaf35>1st use : </color>Deploy Blasto with ", screen);
		Assert.Equal("", Run("point off"));
		screen = Run("screen");
		Assert.DoesNotContain("titleText", screen);
		Assert.DoesNotContain("Deploy Blasto with ", screen);
		NoProblems();
	}
}
