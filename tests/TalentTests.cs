/*
 * Tests talents and experience: learning a talent by clicking its slot, the point and parent
 * checks that refuse one, talents that arrive already learnt, experience gems, and upgrades paid
 * for in tavern XP. Slot finds the scene's slot for a talent. Points flattens the skill points
 * into a (physical, mental, nature) tuple, so a whole balance is compared in one assert. Clicks go
 * through QuestTests.Click, and refusals are read from the ErrorText on screen. The using of Host
 * lets Scene and Assets be named directly.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Talents, skill points and experience (issue 15, J12).
/// </summary>
public class TalentTests
{
    static TalentSlotUI Slot(Talent talent) => Scene.TalentSlots.First(s => s.talent == talent);
    static (int, int, int) Points() { var p = SkillPointSystem.instance.SkillPoints; return (p.physical, p.mental, p.nature); }

    [Fact]
    public void ClickLearnsATalentSpendsPointsAndKnowsItsRecipe()
    {
        Play.Start(tutorials: false);
        Assert.DoesNotContain(Assets.KegRecipe, Scene.Crafter.GetKnownRecipes());
        Play.Input("key t");
        Assert.True(Scene.TalentUI.Open);

        QuestTests.Click(Slot(Assets.Brewing).transform.position);
        Assert.True(Slot(Assets.Brewing).learnt);
        // Learning Brewing leaves (1, 0, 1), and its recipe becomes known to the crafter in the
        // same step.
        Assert.Equal((1, 0, 1), Points());
        Assert.Contains(Assets.Brewing.id, Scene.TalentUI.talentsLearntID);
        Assert.Contains(Assets.KegRecipe, Scene.Crafter.GetKnownRecipes());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TalentsNeedPointsAndALearntParentAndLoadedOnesAreFree()
    {
        Play.Start(tutorials: false);
        // With a single physical point, Brewing is refused for lack of points and Haggling because
        // its parent is not learnt. Neither is learnt and nothing is spent.
        SkillPointSystem.instance.SkillPoints = new SkillPoints(1, 0, 0);
        Play.Input("key t");
        string Error() => Object.FindObjectOfType<ErrorText>().textBox.text;

        QuestTests.Click(Slot(Assets.Brewing).transform.position);
        Assert.Equal("Not enough skill points", Error());
        QuestTests.Click(Slot(Assets.Haggling).transform.position);
        Assert.Equal("Parent tech not learnt", Error());
        Assert.False(Slot(Assets.Brewing).learnt || Slot(Assets.Haggling).learnt);
        Assert.Equal((1, 0, 0), Points());

        // a loaded talent is synced when the window opens, without charging
        Play.Input("key t");
        // The T before this closed the window. Adding Farming's id directly stands for a loaded
        // talent, and reopening the window syncs the slot and its crop without charging any
        // points.
        Scene.TalentUI.talentsLearntID.Add(Assets.Farming.id);
        Play.Input("key t");
        Assert.True(Slot(Assets.Farming).learnt);
        Assert.Contains(Assets.HopCrop, FarmingManager.instance.knownCrops);
        Assert.Equal((1, 0, 0), Points());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheTalentWindowPrintsTheCostsTheEditorBaked()
    {
        Play.Start(tutorials: false);
        var log = new List<string>();
        // Output lines are captured. Substring(7) drops each line's first seven characters before
        // the name and the three costs of each talent are compared.
        StandIn.Output = log.Add;
        Play.Input("key t");
        Assert.Equal(new[] { "Name: Br", "Physical: 0", "Mental: 1", "Nature: 0", "Name: Ha", "Physical: 1", "Mental: 0", "Nature: 0" }, log.Select(l => l.Substring(7)));
    }

    [Fact]
    public void ExperienceGemsFlyToThePlayerAndBecomePoints()
    {
        Play.Start(tutorials: false);
        // Gems worth 150 mental experience are collected within two seconds. They add one mental
        // point and leave 50 as progress, and physical progress stays at 0.
        SkillPointSystem.instance.SpawnExpGems(new SkillPoints(0, 150, 0), Scene.CrafterPosition);
        Play.Wait(2);
        Assert.Equal((1, 2, 1), Points());
        Assert.Equal(50, SkillPointSystem.instance.MentalExpProgress);
        Assert.Equal(0, SkillPointSystem.instance.PhysicalExpProgress);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ExperienceUpgradesCostTavernXPAndRaiseTheirModifiers()
    {
        Play.Start(tutorials: false);
        // With 250 XP the first crafting upgrade is bought, leaving 150. That is too little for
        // the second, which is refused with an error.
        TavernManager.instance.TavernXP = 250;
        Play.Input("key u");
        ExpModIncrease[] crafting = Scene.ExpModifierUI.allExpModSlotUIs[0].modIncreaseButtons;

        QuestTests.Click(crafting[0].transform.position);
        QuestTests.Click(crafting[1].transform.position);
        Assert.Equal((true, false, 150), (crafting[0].learnt, crafting[1].learnt, TavernManager.instance.TavernXP));
        Assert.Equal("Not enough XP", Object.FindObjectOfType<ErrorText>().textBox.text);
        // The single upgrade raises both the crafting speed modifier and the crafting yield
        // modifier to 1.1, compared to three decimals.
        Assert.Equal(1.1f, TalentAdditions.instance.craftingSpeedModifier.mod, 3);
        Assert.Equal(1.1f, TalentAdditions.instance.craftingYield.mod, 3);

        // Pointing at the slot brings up its tooltip, which shows the 1.1 speed modifier as 110%.
        QuestTests.Click(Scene.ExpModifierUI.allExpModSlotUIs[0].transform.position, null);
        Assert.Contains("Crafting speed:\n110%", ItemTooltip.instance.GetComponentsInChildren<TMPro.TextMeshPro>()[1].text);
        Assert.Empty(StandIn.Errors);
    }
}
