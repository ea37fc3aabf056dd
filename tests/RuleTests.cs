/*
 * Checks the rules behind the jobs, with one data row per branch. The rules covered are leader
 * abilities that bend tension and gold, the threshold for war, what a war does to soldiers, gold,
 * leaders and crows, identity actions, the spy shop, and the guards on popups and help pages. Each
 * test reaches its phase through Play's helpers and swaps in leaders made by Lead. It then sets
 * the numbers it needs, sends a command, and compares a row of values. The static imports let the
 * data rows name identities and abilities without a prefix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static IdentityType;
using static LeaderAbility;

// The rules, branches and error paths that the jobs rest on
public class RuleTests : Play
{
    /// <summary>
    /// Expected values: Draeven and Thaleen toward the Empire, Morcant toward Draeven, and the
    /// Empire's gold. Kingshield holds Thaleen's tension toward the Empire at 0. Gilded does the
    /// same and adds 2 gold to the Empire. Storm raises Draeven's tension to 5, and Seer gives
    /// Morcant 3 toward Draeven.
    /// </summary>
    [Theory]
    [InlineData(None, Kingshield, None, None, 10, 2, 0, 0, 0)]
    [InlineData(None, Gilded, None, None, 10, 2, 0, 0, 2)]
    [InlineData(Storm, None, None, None, 10, 5, 2, 0, 0)]
    [InlineData(None, None, Seer, None, 10, 2, 2, 3, 0)]
    [InlineData(None, Kingshield, None, EmperorCorvus, 1, 3, 0, 0, 5)]
    public void LeadersBendTheTension(LeaderAbility draeven, LeaderAbility thaleen, LeaderAbility morcant, LeaderAbility empire, int draevenGold, int draevenToEmpire, int thaleenToEmpire, int morcantToDraeven, int empireGold)
    {
        ToTension();
        Lead(Draeven, draeven);
        Lead(Thaleen, thaleen);
        Lead(Morcant, morcant);
        Lead(Empire, empire);
        Draeven.currentGold = draevenGold;
        Do("click");
        Assert.Equal(new[] { draevenToEmpire, thaleenToEmpire, morcantToDraeven, empireGold }, new[] { T(Draeven, HouseType.Empire), T(Thaleen, HouseType.Empire), T(Morcant, HouseType.Draeven), Empire.currentGold });
    }

    [Fact]
    public void GildedPaysGoldInsteadOfTensionAsConsulAndMiser()
    {
        ToTension();
        foreach (HouseController house in Houses) Lead(house, None);
        Lead(Thaleen, Gilded);
        Thaleen.currentSoldiers = 12;
        Thaleen.currentGold = 5;
        // Morcant's gold rises from 10 to 15, which matches Thaleen's 5 gold, and Thaleen's
        // tension toward Morcant stays at 0.
        Do("click");
        Assert.Equal(15, Morcant.currentGold);
        Assert.Equal(0, T(Thaleen, HouseType.Morcant));
    }

    /// <summary>
    /// Tension of 10 toward Thaleen starts no war, and 11 does. With Warborn leading Morcant,
    /// Draeven's 9 is enough. Two houses tied at 11 start no war.
    /// </summary>
    [Theory]
    [InlineData(10, 0, None, false)]
    [InlineData(11, 0, None, true)]
    [InlineData(9, 0, Warborn, true)]
    [InlineData(11, 11, None, false)]
    public void WarBreaksOutPastTheThresholdForOneHighestTension(int draevenTension, int morcantTension, LeaderAbility morcant, bool war)
    {
        ToWarCheck();
        Lead(Morcant, morcant);
        Draeven.tensionMap[HouseType.Thaleen] = draevenTension;
        Morcant.tensionMap[HouseType.Thaleen] = morcantTension;
        Do("click");
        Assert.Equal(war, Shows("button Continue"));
    }

    /// <summary>
    /// Expected values: both sides' soldiers, Draeven's gold and both leader counts. At 12 against
    /// 5, the winner keeps 6 soldiers and gains 10 gold, and the loser drops to 0 soldiers and
    /// loses a leader. Runeforge lets the winner keep all 12, and Broker lets the loser keep 5. A
    /// tie at 8 costs each side every soldier and a leader, but with Broker on the defender both
    /// sides keep 8 soldiers.
    /// </summary>
    [Theory]
    [InlineData(None, None, 12, 5, 6, 0, 20, 3, 2)]
    [InlineData(Runeforge, None, 12, 5, 12, 0, 20, 3, 2)]
    [InlineData(None, Broker, 12, 5, 12, 5, 20, 3, 2)]
    [InlineData(None, None, 8, 8, 0, 0, 10, 2, 2)]
    [InlineData(None, Broker, 8, 8, 8, 8, 10, 2, 2)]
    public void WarDecidesSoldiersGoldAndLeaders(LeaderAbility attacker, LeaderAbility defender, int attackers, int defenders, params int[] expected)
    {
        ToWarCheck();
        Lead(Draeven, attacker);
        Lead(Thaleen, defender);
        Fight(attackers, defenders, Thaleen);
        Assert.Equal(expected, new[] { Draeven.currentSoldiers, Thaleen.currentSoldiers, Draeven.currentGold, Draeven.leaderDeck.Count, Thaleen.leaderDeck.Count });
    }

    [Theory]
    [InlineData(None, false)]
    [InlineData(Purge, true)]
    public void CrowsAtTheLoserDieAndReturnAtTheEmpire(LeaderAbility winner, bool peasantDies)
    {
        // The spy at the losing house comes back at the Empire with the Empire mask and the next
        // card of the pile. The peasant masked as the Empire survives there, unless the winner
        // leads with Purge.
        ToWarCheck();
        Lead(Draeven, winner);
        CrowController spy = Game.crows[1];
        CrowController peasant = Game.crows[2];
        Place(Crow, Mercenary, Draeven, HouseType.Draeven);
        Place(spy, Spy, Thaleen, HouseType.Draeven);
        Place(peasant, Peasant, Thaleen, HouseType.Empire);
        // Purged peasants die first and draw first
        IdentityCardData next = Game.sharedIdentityPile[peasantDies ? 1 : 0];
        // The mercenary at home turns 5 soldiers into 10 against 8
        Fight(5, 8, Thaleen);
        Assert.Equal(2, Thaleen.leaderDeck.Count);
        Assert.Equal((next, HouseType.Empire, Empire), (spy.currentIdentity, spy.currentMask, spy.currentLocation));
        Assert.Equal(peasantDies, peasant.currentLocation == Empire);
    }

    [Fact]
    public void WithNoIdentityLeftTheCrowsLose()
    {
        ToWarCheck();
        // With the identity pile empty, the crow killed at Thaleen has no card to return with.
        // After Continue and one more click, the game is over.
        Game.sharedIdentityPile.Clear();
        Crow.currentLocation = Thaleen;
        Fight(12, 5, Thaleen);
        Do("click Continue", "click");
        Assert.True(Shows("text PhaseTitle: GAME OVER"));
    }

    [Theory]
    [InlineData(3, 3, 2, 3, 1)]
    [InlineData(0, 3, 0, 2, 1)]
    [InlineData(0, 0, 0, 0, 0)]
    public void EmpressIsoldeGivesUpAMaskElseAnIdentityInsteadOfDying(int masks, int identities, params int[] expected)
    {
        ToWarCheck();
        Lead(Empire, EmpressIsolde);
        // RemoveRange keeps only the first 'masks' cards of the mask pile and the first
        // 'identities' cards of the identity pile.
        Game.sharedMaskPile.RemoveRange(masks, Game.sharedMaskPile.Count - masks);
        Game.sharedIdentityPile.RemoveRange(identities, Game.sharedIdentityPile.Count - identities);
        // Every crow is moved to Morcant, so no crow is at the losing Empire.
        foreach (CrowController crow in Game.crows) crow.currentLocation = Morcant;
        Fight(12, 0, Empire);
        // Empress Isolde gives up a mask, or an identity when no mask is left, and the Empire
        // keeps its single leader. With both piles empty, the leader count drops from 1 to 0.
        Assert.Equal(expected, new[] { Game.sharedMaskPile.Count, Game.sharedIdentityPile.Count, Empire.leaderDeck.Count });
    }

    [Fact]
    public void TheLastLeadersDeathVanquishesTheHouse()
    {
        ToWarCheck();
        // Thaleen is left with one leader, so the war takes it. The other houses then have no
        // tension entry toward Thaleen, which T reports as -1.
        Thaleen.leaderDeck.RemoveRange(1, 2);
        Fight(12, 5, Thaleen);
        Assert.True(Thaleen.isVanquished);
        Assert.All(new[] { Draeven, Morcant, Empire }, h => Assert.Equal(-1, T(h, HouseType.Thaleen)));
    }

    // Expected: Draeven, Thaleen and Empire gold, Draeven soldiers, Thaleen leaders,
    // tension Draeven to Thaleen, Thaleen to Draeven, Thaleen to Empire
    [Theory]
    [InlineData(Peasant, HouseType.Draeven, HouseType.Draeven, 10, 11, 10, 1, 10, 3, 2, 2, 0)]
    [InlineData(Peasant, HouseType.Thaleen, HouseType.Draeven, 10, 10, 10, 0, 10, 3, 4, 4, 0)]
    [InlineData(Spy, HouseType.Draeven, HouseType.Draeven, 10, 10, 10, 0, 10, 3, 2, 1, 0)]
    [InlineData(Spy, HouseType.Thaleen, HouseType.Draeven, 9, 10, 10, 0, 10, 2, 2, 7, 5)]
    [InlineData(Spy, HouseType.Thaleen, HouseType.Empire, 9, 10, 10, 0, 10, 2, 2, 2, 10)]
    [InlineData(Spy, HouseType.Thaleen, HouseType.Draeven, 10, 10, 10, 0, 10, 3, 2, 2, 0)]
    [InlineData(Merchant, HouseType.Draeven, HouseType.Draeven, 10, 10, 10, 0, 13, 3, 2, 2, 0)]
    [InlineData(Merchant, HouseType.Thaleen, HouseType.Draeven, 10, 13, 13, 0, 10, 3, 0, 0, 0)]
    [InlineData(Mercenary, HouseType.Draeven, HouseType.Draeven, 10, 10, 10, 0, 10, 3, 2, 2, 0)]
    [InlineData(Mercenary, HouseType.Thaleen, HouseType.Draeven, 10, 10, 10, 0, 10, 3, 5, 2, 0)]
    public void IdentityActionsAtHomeAndAbroad(IdentityType identity, HouseType location, HouseType mask, int thaleenSoldiers, params int[] expected)
    {
        ToTurns();
        // Tension starts at 2 in both directions. Example: a spy at Thaleen masked as Draeven,
        // with Thaleen at 9 soldiers, costs Thaleen a leader and moves its tension to 7 toward
        // Draeven and 5 toward the Empire. Masked as the Empire, the same spy puts 10 toward the
        // Empire instead. Against 10 soldiers, it changes nothing.
        Place(Crow, identity, location == HouseType.Draeven ? Draeven : Thaleen, mask);
        Draeven.tensionMap[HouseType.Thaleen] = 2;
        Thaleen.tensionMap[HouseType.Draeven] = 2;
        Thaleen.currentSoldiers = thaleenSoldiers;
        Do("click Stay", "click IdentityAction", "click ConfirmParam");
        Assert.Equal(expected, new[] { Draeven.currentGold, Thaleen.currentGold, Empire.currentGold, Draeven.currentSoldiers, Thaleen.leaderDeck.Count, T(Draeven, HouseType.Thaleen), T(Thaleen, HouseType.Draeven), T(Thaleen, HouseType.Empire) });
    }

    [Fact]
    public void ACrowActsOnceATurn()
    {
        ToTurns();
        Place(Crow, Peasant, Draeven, HouseType.Draeven);
        // The second action in the same turn pays nothing, and the spy call after it leaves the
        // mask as Draeven, so Draeven's gold goes from 10 to 11 only once.
        Game.ExecuteIdentityAction(true, HouseType.Empire);
        Game.ExecuteIdentityAction(true, HouseType.Empire);
        Game.PlayerActionSpy(null, HouseType.Empire);
        Assert.Equal((11, HouseType.Draeven), (Draeven.currentGold, Crow.currentMask));
    }

    [Theory]
    [InlineData(0, HouseType.Empire, "Draeven,Morcant,Thaleen")]
    [InlineData(2, HouseType.Draeven, "Morcant,Thaleen")]
    public void SpyShopReturnsMasksAndKeepsAnIdentityNotInThePile(int maskClicks, HouseType mask, string pile)
    {
        ToTurns();
        // Confirming without a mask click returns the Thaleen mask to the pile and leaves the crow
        // masked as the Empire. Two ChangeMask clicks end on Draeven, leaving Morcant and Thaleen
        // in the pile. Either way, the identity pile and the spy card are unchanged.
        Crow.currentMask = HouseType.Thaleen;
        Game.sharedMaskPile = new List<HouseType> { HouseType.Draeven, HouseType.Morcant };
        List<IdentityCardData> identities = Game.sharedIdentityPile.ToList();
        Do("click Stay", "click SpyShop");
        for (int i = 0; i < maskClicks; i++) Do("click ChangeMask");
        Do("click ConfirmShop");
        Assert.Equal(mask, Crow.currentMask);
        Assert.Equal(pile, string.Join(",", Game.sharedMaskPile));
        Assert.Equal(identities, Game.sharedIdentityPile);
        Assert.Same(Game.spyIdentityCard, Crow.currentIdentity);
    }

    [Fact]
    public void HousePopupShowsAVanquishedHouseInPeace()
    {
        Do("click");
        Draeven.leaderDeck.Clear();
        Do("click DraevenPortrait");
        // A house with an empty leader deck shows as vanquished, and its popup lists 'Peaceful'
        // instead of tension values.
        Assert.True(Shows("text HousePopupLeader: House Vanquished") && Shows("text HousePopupTension: Peaceful"));
    }

    [Fact]
    public void PortraitAndCrowClicksWaitWhileADestinationIsChosen()
    {
        ToTurns();
        // While Move waits for a destination, neither a crow click nor a portrait click opens a
        // popup, and this holds on the next crow's turn as well.
        Do("click Move", "click Crow2", "click Pass", "click Move", "click DraevenPortrait");
        Assert.False(ShowsStart("button CrowPopup") || ShowsStart("button HousePopup"));
    }

    [Fact]
    public void NextPageWaitsForTheOpenPanelAndWrapsAfterTheLast()
    {
        HelpPanelController help = Object.FindObjectOfType<HelpPanelController>();
        // With the panel closed, NextPage does nothing and page 1 stays active. With the panel
        // open, three clicks come back round to page 1.
        Do("click NextPage");
        Assert.True(help.pages[0].gameObject.activeSelf);
        Do("click Help", "click NextPage", "click NextPage", "click NextPage");
        Assert.True(ShowsStart("text HelpPage1"));
    }

    [Fact]
    public void CameraStopsAtItsMaximumDistance()
    {
        // Holding A long enough stops the camera near x = -50 and no further.
        Do("hold A 400");
        Assert.InRange(Camera.main.transform.position.x, -50.01f, -45f);
    }
}
