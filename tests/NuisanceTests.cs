/*
 * Checks the nuisance cycle on a real scene. Guests serves the arrivals and forces the first one
 * through rowdy to nuisance. The static counters record the two mood events. Mop places the player
 * a set distance to the right of a target and clicks it, so each test can choose between a swing
 * that reaches and one that does not.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static CustomerTests;

/// <summary>
/// J2: a rowdy guest turns nuisance and pesters the seated ones; the mop kicks it out and cleans floor dirt.
/// </summary>
public class NuisanceTests
{
    /// <summary>
    /// These counters are shared by all tests in the class and are set back to zero each time
    /// Guests runs.
    /// </summary>
    static int rowdy, nuisance;

    /// <summary>Serves the guests as they come; the first turns rowdy and, at its next check, a nuisance.</summary>
    static Customer[] Guests(int count)
    {
        var guests = new Customer[count];
        // Guests are served in the order they reach the bar. Each one must be served before the
        // next can be found waiting.
        for (int i = 0; i < count; i++) Click((guests[i] = NextGuest()).transform.position);
        Until(() => guests.All(g => g.customerState == CustomerState.EatingAtTable), 10);
        rowdy = nuisance = 0;
        // The handlers are attached before the mood is changed, so the rowdy event caused by the
        // next line is counted once.
        CommonReferences.instance.OnCustomerBecomeRowdy += () => rowdy++;
        CommonReferences.instance.OnCustomerBecomeNuisance += () => nuisance++;
        guests[0].CurrentMoodState = MoodState.Rowdy;
        // Setting nuisanceChance to 1 makes the rowdy guest's next check turn it into a nuisance.
        StandIn.Set(guests[0], "nuisanceChance", 1f);
        return guests;
    }

    static void Mop(Vector3 at, float fromDistance)
    {
        // The player stands fromDistance units to the right of the target. With the mop, 1 unit is
        // out of reach and 0.5 is within it.
        PlayerController.instance.transform.position = at + new Vector3(fromDistance, 0);
        Click(at);
    }

    [Fact]
    public void TheMopKicksOutANuisanceAndCleansFloorDirtWithinReach()
    {
        Play.Start(tutorials: false);
        Play.Input("key o");
        Customer[] guests = Guests(2);
        Customer pest = guests[0], victim = guests[1];
        Until(() => pest.customerState == CustomerState.BeingANuisance, 11);
        Assert.Equal((1, 1), (rowdy, nuisance));
        // Waiting until the victim's gain drops to 0 proves it was pestered at least once.
        Until(() => victim.ReputationGain == 0, 15);            // served 10, pestered -10
        string said = pest.GetComponentInChildren<ChatBox>().GetComponentInChildren<TMPro.TextMeshPro>(true).text;
        // The chat line must equal the localised text of one of the rowdy keys.
        Assert.Contains(CustomerText.rowdy, key => LocalisationSystem.instance.GetString(key) == said);

        Play.Input("key 1");                                     // the mop
        Mop(pest.transform.position, 1f);
        Host.Program.Frames(10);
        // After a swing from 1 unit away the nuisance is still there, so that distance is out of
        // reach.
        Assert.Equal(CustomerState.BeingANuisance, pest.customerState);
        Mop(pest.transform.position, 0.5f);
        Until(() => HeldTools.instance.mop.activeSelf, 0.5f);
        Until(() => pest.customerState == CustomerState.Leaving, 0.5f);
        Until(() => !HeldTools.instance.mop.activeSelf, 0.5f);
        // The kicked-out nuisance leaves with no reputation.
        Assert.Equal(0, TavernReputation.instance.ReputationExp); // a nuisance earns nothing

        Until(() => CommonReferences.instance.tavernFloorDirt.Any(), 60);
        FloorDirt dirt = CommonReferences.instance.tavernFloorDirt[0];
        // While dirt lies on the floor the level reads Clean. Once both spots are gone it reads
        // Perfect.
        Assert.Equal(DirtLevel.Clean, TavernManager.instance.DirtLevel);
        Mop(dirt.transform.position, 1f);
        Host.Program.Frames(10);
        // Dirt mopped from 1 unit away stays on the floor.
        Assert.True(dirt != null);
        FloorDirt far = Object.Instantiate(dirt, dirt.transform.position + new Vector3(2, 0), Quaternion.identity);
        Mop(dirt.transform.position, 0.5f);
        Click(far.transform.position);                           // mid-swing: the hit still cleans the near dirt
        Until(() => dirt == null, 1);
        // The far dirt clicked during the swing is not cleaned by it and needs a swing of its own.
        Assert.True(far != null);
        Mop(far.transform.position, 0.5f);
        Until(() => far == null, 1);
        Assert.Equal(DirtLevel.Perfect, TavernManager.instance.DirtLevel);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ANuisanceWithNobodySeatedIsKickedOutAtOnce()
    {
        StartQuietRoad();
        Play.Input("key o");
        Customer pest = Guests(1)[0];
        Until(() => nuisance == 1, 11);
        // With no one to pester, the nuisance leaves within 0.2 seconds and its gain stays 0.
        Until(() => pest.customerState == CustomerState.Leaving, 0.2f);
        Assert.Equal(0, pest.ReputationGain);
        Assert.Equal(0, TavernReputation.instance.ReputationExp);
    }

    [Fact]
    public void ANuisanceWhoseWalkCannotStartPestersFromWhereItStands()
    {
        Play.Start(tutorials: false);
        Play.Input("key o");
        Customer[] guests = Guests(2);
        var nodes = GameTileMaps.instance.pathNodes;             // only the tiles by the victim are free: no walk can start
        // The keys are copied first so that the loop does not write into the dictionary while it
        // is enumerating it. Every node further than 0.75 from the victim is marked false.
        foreach (Vector3 node in nodes.Keys.ToArray()) nodes[node] = Vector3.Distance(node, guests[1].transform.position) < 0.75f;
        Until(() => guests[0].customerState == CustomerState.BeingANuisance, 11);
        float gain = guests[1].ReputationGain;
        // Two pesterings of 10 each lower the gain by 20 while the nuisance stays in the same
        // state.
        Until(() => guests[1].ReputationGain == gain - 20, 12);  // pestered twice, five seconds apart
        Assert.Equal(CustomerState.BeingANuisance, guests[0].customerState);
    }
}
