/*
 * Checks each job of the game from start to finish. Every test inherits from Play a board freshly
 * built with seed 7, drives it with typed commands through Do, and asserts either on the manager's
 * fields or on the exact lines that Host.Screen reports. Helpers such as ToTurns and ToWarCheck
 * bring the scene to a phase first. The test then changes houses, crows or piles before sending
 * the next command. Because screen lines are compared whole, as in 'text PhaseTitle: Setup Phase',
 * renaming an object or changing a label's format breaks these tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each job of the game
public class JobTests : Play
{
    [Theory]
    [InlineData(false, 3)]
    [InlineData(true, 5)]
    public void SetupDealsHousesPilesAndCrows(bool alaric, int dealt)
    {
        Assert.True(Shows("text PhaseTitle: Setup Phase"));
        // When only Emperor Alaric is left in the Empire's leader deck, the deal puts 5 cards on
        // each shared pile instead of 3, and the Empire still keeps a single leader.
        if (alaric) Empire.leaderDeck.RemoveAll(l => l.ability != LeaderAbility.EmperorAlaric);
        Do("click");
        foreach (HouseController house in new[] { Draeven, Thaleen, Morcant })
        {
            // Each of the three player houses starts with 10 gold, 10 soldiers and 3 leaders.
            Assert.Equal((10, 10, 3), (house.currentGold, house.currentSoldiers, house.leaderDeck.Count));
        }
        Assert.Single(Empire.leaderDeck);
        Assert.Equal((dealt, dealt), (Game.sharedMaskPile.Count, Game.sharedIdentityPile.Count));
        // The spy identity card is the crows' starting card, so it is kept out of the shared
        // identity pile.
        Assert.DoesNotContain(Game.spyIdentityCard, Game.sharedIdentityPile);
        Assert.All(Game.crows, c => Assert.Equal((Game.spyIdentityCard, HouseType.Empire, Empire), (c.currentIdentity, c.currentMask, c.currentLocation)));
    }

    [Fact]
    public void RoundStartsWithItsNumberAndAnEvent()
    {
        Do("click");
        // One click from setup opens round 1, and its event comes from the source event deck.
        Assert.True(Shows("text PhaseTitle: Start Round 1"));
        Assert.Contains(Game.currentEvent, Game.sourceEventDeck.cards);
    }

    [Fact]
    public void MoveTakesTheCrowToTheClickedHouse()
    {
        ToTurns();
        // A right click after Move cancels the destination choice, so the portrait click that
        // follows opens Draeven's popup.
        Do("click Move", "rclick", "click DraevenPortrait");
        // The cancel lifts the lockout on popups
        Assert.True(Shows("button Move") && Shows("button HousePopup"));
        // Clicking a pool slot while a destination is being chosen moves nothing, and the crow
        // stays at the Empire.
        Do("click Move", "click IdentitySlot1");
        Assert.Same(Empire, Crow.currentLocation);
        Do("click Draeven");
        Assert.Same(Draeven, Crow.currentLocation);
        // The crow's sprite lands inside Draeven's area on the board, between x = -16 and x = -8.
        Assert.InRange(Crow.transform.position.x, -16f, -8f);
        // Pass ends the first crow's turn. The second crow's Stay keeps it at the Empire, and its
        // own Pass button shows.
        Do("click Pass", "click Stay");
        Assert.Same(Empire, Game.crows[1].currentLocation);
        Assert.True(Shows("button Pass"));
    }

    [Fact]
    public void SpyShopSwapsIdentityAndMaskWithThePiles()
    {
        ToTurns();
        // Cancelling the shop returns to the action choice, where the identity action button shows
        // again.
        Do("click Stay", "click SpyShop", "click CancelShop");
        Assert.True(Shows("button IdentityAction"));
        IdentityCardData identity = Game.sharedIdentityPile[0];
        HouseType mask = Game.sharedMaskPile[0];
        // Expected pile after the swap: its first card goes to the crow, and the crow's spy card
        // joins at the end.
        List<IdentityCardData> pile = Game.sharedIdentityPile.Skip(1).Append(Game.spyIdentityCard).ToList();
        Do("click SpyShop", "click ChangeIdentity", "click ChangeMask", "click ConfirmShop");
        Assert.Equal((identity, mask), (Crow.currentIdentity, Crow.currentMask));
        Assert.Equal(pile, Game.sharedIdentityPile);
        // The Empire mask that the crow gives up is not added to the pile, so the pile drops from
        // 3 cards to 2.
        Assert.Equal(2, Game.sharedMaskPile.Count);
    }

    /// <summary>
    /// Merchant and Peasant offer an amount, the Spy offers a rival house, and the Mercenary acts
    /// at once, so the turn passes to player 2.
    /// </summary>
    [Theory]
    [InlineData(IdentityType.Merchant, HouseType.Draeven, "text ParamValue: Add (+3)")]
    [InlineData(IdentityType.Peasant, HouseType.Thaleen, "text ParamValue: Add (+2)")]
    [InlineData(IdentityType.Spy, HouseType.Draeven, "text ParamValue: Thaleen")]
    [InlineData(IdentityType.Mercenary, HouseType.Draeven, "text TurnIndicator: Player 2 Turn")]
    public void IdentityActionAsksForAParameterWhereItNeedsOne(IdentityType identity, HouseType mask, string shown)
    {
        ToTurns();
        Place(Crow, identity, Draeven, mask);
        Do("click Stay", "click IdentityAction");
        Assert.True(Shows(shown));
    }

    [Fact]
    public void PassingHandsTheTurnOnUntilTheTensionPhase()
    {
        ToTurns();
        // There are four crows, one per player. After the fourth one stays and passes, the Tension
        // Phase begins.
        for (int i = 1; i <= 4; i++)
        {
            Assert.True(Shows($"text TurnIndicator: Player {i} Turn"));
            Do("click Stay", "click Pass");
        }
        Assert.True(Shows("text PhaseTitle: Tension Phase"));
    }

    [Fact]
    public void TensionPhaseRaisesTensionTowardTheEmpireTheTribuneAndTheSpender()
    {
        ToTension();
        // Plain leaders keep abilities out of the counts, so only the soldiers and gold set below
        // change the tension.
        foreach (HouseController house in Houses) Lead(house, LeaderAbility.None);
        Draeven.currentSoldiers = 12;
        Morcant.currentSoldiers = 8;
        Thaleen.currentGold = 5;
        Morcant.currentGold = 15;
        Do("click");
        // Expected order: Draeven toward the Empire and toward Morcant, Thaleen toward the Empire
        // and toward Morcant, and Morcant toward the Empire.
        Assert.Equal(new[] { 2, 3, 2, 2, 2 }, new[] { T(Draeven, HouseType.Empire), T(Draeven, HouseType.Morcant), T(Thaleen, HouseType.Empire), T(Thaleen, HouseType.Morcant), T(Morcant, HouseType.Empire) });
        Assert.True(Shows("text PhaseTitle: War Check"));
    }

    /// <summary>
    /// Draeven attacks Thaleen and the side with more soldiers wins. A tie of 8 against 8 is a
    /// defeat for both sides.
    /// </summary>
    [Theory]
    [InlineData(12, 5, "VICTORY", "DEFEAT")]
    [InlineData(5, 12, "DEFEAT", "VICTORY")]
    [InlineData(8, 8, "DEFEAT", "DEFEAT")]
    public void WarResultShowsEachSideAndContinueClosesIt(int attackers, int defenders, string left, string right)
    {
        ToWarCheck();
        Fight(attackers, defenders, Thaleen);
        Assert.True(Shows("text AttackerHouse: Draeven") && Shows("text AttackerResult: " + left) && Shows("text DefenderResult: " + right));
        Do("click Continue");
        // Continue closes the result overlay, and the Reinforcement Phase follows.
        Assert.False(Shows("button Continue"));
        Assert.True(Shows("text PhaseTitle: Reinforcement Phase"));
    }

    [Fact]
    public void ReinforcementPaysGoldAndRecruitsWhatTheGoldPaysFor()
    {
        ToReinforcement();
        Draeven.currentGold = 0;
        Draeven.currentSoldiers = 0;
        // The numbers fit a payment of 2 gold followed by recruiting at 1 gold a soldier, up to 4,
        // which are the leader values that Lead sets. Draeven goes from 0 to 2 gold and buys 2
        // soldiers. Thaleen goes from 10 to 12 gold, buys 4 soldiers and keeps 8 gold.
        Do("click");
        Assert.Equal((0, 2), (Draeven.currentGold, Draeven.currentSoldiers));
        Assert.Equal((8, 14), (Thaleen.currentGold, Thaleen.currentSoldiers));
    }

    /// <summary>
    /// The game ends when Kingshield or Gilded leads Thaleen with two houses vanquished, when three
    /// houses are vanquished, when the Empire's deck is empty, or when tension passes 20. Two
    /// vanquished houses under a plain leader, or tension of exactly 20, go on to round 2.
    /// </summary>
    [Theory]
    [InlineData(LeaderAbility.Kingshield, 2, true, 0, true)]
    [InlineData(LeaderAbility.Gilded, 2, true, 0, true)]
    [InlineData(LeaderAbility.None, 2, true, 0, false)]
    [InlineData(LeaderAbility.None, 3, true, 0, true)]
    [InlineData(LeaderAbility.None, 0, false, 0, true)]
    [InlineData(LeaderAbility.None, 0, true, 21, true)]
    [InlineData(LeaderAbility.None, 0, true, 20, false)]
    public void GameEndsInPeaceFailureOrStalemate(LeaderAbility thaleen, int vanquished, bool emperor, int tension, bool over)
    {
        ToReinforcement();
        Lead(Thaleen, thaleen);
        HouseController[] fallen = { Draeven, Morcant, Thaleen };
        for (int i = 0; i < vanquished; i++) fallen[i].isVanquished = true;
        if (!emperor) Empire.leaderDeck.Clear();
        Thaleen.tensionMap[HouseType.Morcant] = tension;
        Do("click");
        Assert.True(Shows(over ? "text PhaseTitle: GAME OVER" : "text PhaseTitle: Start Round 2"));
    }

    [Fact]
    public void PortraitOpensTheHousePopupAndAClickClosesIt()
    {
        Do("click");
        Draeven.tensionMap[HouseType.Empire] = 3;
        Do("click DraevenPortrait");
        // The popup lists the current leader, the soldiers and each tension value, here 3 toward
        // the Empire.
        Assert.True(Shows("text HousePopupLeader: " + Draeven.leaderDeck[0].characterName) && Shows("text HousePopupSoldiers: Soldiers: 10"));
        Assert.True(Shows("text HousePopupTension: Empire: 3"));
        Do("click HousePopup");
        // Clicking the popup hides every line whose object name starts with HousePopup.
        Assert.False(ShowsStart("text HousePopup"));
    }

    [Fact]
    public void CrowOpensItsPopupAndAClickClosesIt()
    {
        Do("click", "click Crow1");
        // Crows start as spies with the Empire mask, which the popup shows as 'None (Empire)'.
        Assert.True(Shows("text CrowPopupIdentity: Spy") && Shows("text CrowPopupMask: Mask: None (Empire)"));
        Do("click CrowPopup");
        Assert.False(ShowsStart("text CrowPopup"));
    }

    [Fact]
    public void HelpOpensTurnsItsPagesAndCloses()
    {
        Do("click Help");
        Assert.True(ShowsStart("text HelpPage1"));
        Do("click NextPage");
        // The Help button toggles the panel, and NextPage replaces page 1 with page 2.
        Assert.True(ShowsStart("text HelpPage2") && !ShowsStart("text HelpPage1"));
        Do("click Help");
        Assert.False(ShowsStart("text HelpPage"));
    }

    [Fact]
    public void WasdMovesTheCameraAndSpaceLowersAndTiltsIt()
    {
        Transform camera = Camera.main.transform;
        // Holding W and D moves the camera forward and to the right, past 5 on both z and x.
        // Holding Space lowers it below 22 and tilts it under 45 degrees.
        Do("hold W 30", "hold D 30");
        Assert.True(camera.position.z > 5f && camera.position.x > 5f);
        Do("hold Space 60");
        Assert.True(camera.position.y < 22f && camera.eulerAngles.x < 45f);
    }

    [Fact]
    public void BoardPiecesFollowTheNumbersAndThePortraitTheLeader()
    {
        Do("click");
        // Coins, soldiers and tension markers are counted as active children whose names end in
        // '(Clone)'.
        Assert.True(Shows("DraevenCoins: 10 clones") && Shows("DraevenSoldiers: 10 clones"));
        Draeven.currentGold = 3;
        Draeven.currentSoldiers = 12;
        Draeven.tensionMap[HouseType.Thaleen] = 4;
        Draeven.leaderDeck.RemoveAt(0);
        Do("rclick");
        Assert.True(Shows("DraevenCoins: 3 clones") && Shows("DraevenSoldiers: 12 clones") && Shows("DraevenTensionWithThaleen: 4 clones"));
        // With the first leader removed, the portrait shows the next one. With no leader left, the
        // portrait is hidden.
        Assert.True(Shows("image DraevenPortrait: Portrait " + Draeven.leaderDeck[0].characterName));
        Draeven.leaderDeck.Clear();
        Do("rclick");
        Assert.False(ShowsStart("image DraevenPortrait"));
    }

    [Fact]
    public void PoolSlotsFollowThePiles()
    {
        Do("click");
        // Three dealt cards fill three slots, so slot 4 shows nothing. Mask sprites are named
        // after the house followed by 'Mask'.
        Assert.True(ShowsStart($"sprite IdentitySlot3: {Game.sharedIdentityPile[2].icon.name} ") && !ShowsStart("sprite IdentitySlot4"));
        Assert.True(ShowsStart($"sprite MaskSlot3: {Game.sharedMaskPile[2]}Mask ") && !ShowsStart("sprite MaskSlot4"));
        Game.sharedIdentityPile.RemoveAt(0);
        Game.sharedMaskPile.Add(HouseType.Thaleen);
        Do("rclick");
        // Removing an identity empties slot 3, and adding a mask fills slot 4.
        Assert.True(!ShowsStart("sprite IdentitySlot3") && ShowsStart("sprite MaskSlot4: ThaleenMask "));
    }

    [Fact]
    public void CrowCardsShowAtItsTurnAndHideAfter()
    {
        ToTurns();
        Assert.True(ShowsStart("sprite Crow1IdentityCard: SpyCard ") && ShowsStart("sprite Crow1MaskCard: EmpireMask "));
        CrowImageHolder images = Object.FindObjectOfType<CrowImageHolder>();
        images.identitySprites.Clear();
        images.maskSprites.Clear();
        // Passing hides the first crow's cards and shows the second crow's cards.
        Do("click Stay", "click Pass");
        Assert.False(ShowsStart("sprite Crow1IdentityCard"));
        // Without a sprite for the card, the holder's default shows
        Assert.True(ShowsStart("sprite Crow2IdentityCard: BlankIdentityCard ") && ShowsStart("sprite Crow2MaskCard: BlankMaskCard "));
    }
}
