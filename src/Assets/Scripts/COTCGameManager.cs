/*
 * Runs the whole game as one coroutine: setup, then rounds of event draw, one turn per living
 * crow, tension, a possible war, reinforcement and a win check, until a flag ends it. Between
 * phases it yields on overlay coroutines that wait for a click, and during a turn it waits until
 * EndPlayerTurn is called. The player-facing methods (move, identity or mask swap, identity
 * action) act on the crow at currentPlayerIndex and are limited per turn by that crow's flags.
 * Houses, crows and the shared mask and identity piles are state that every phase reads and
 * changes, and the list of surviving monarchs is rebuilt by the phases that read it.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Scene singleton that other objects reach through Instance.
/// </summary>
public class COTCGameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last manager to wake is the one stored.
    /// </summary>
    public static COTCGameManager Instance;

    [Header("UI References")]
    public PhaseOverlayUI phaseOverlay; // Assign this in Inspector
    /// <summary>
    /// Optional: when unassigned, a war is announced through phaseOverlay instead.
    /// </summary>
    public WarResolutionUI warResolutionUI;

    [Header("State")]
    public GameState currentState;
    /// <summary>
    /// Incremented at each round start, so the first round shown is 1.
    /// </summary>
    public int currentRound = 0;
    /// <summary>
    /// Index into crows of the crow whose turn is running; PlayerMove, PlayerActionSpy and
    /// ExecuteIdentityAction all act on this crow.
    /// </summary>
    public int currentPlayerIndex = 0;
    /// <summary>
    /// Cleared before each turn and set by EndPlayerTurn; the WaitUntil in the loop polls it every
    /// frame.
    /// </summary>
    public bool playerHasFinishedInput = false;

    [Header("References")]
    public HouseController houseDraeven;
    public HouseController houseThaleen;
    public HouseController houseMorcant;
    public HouseController houseEmpire;
    /// <summary>
    /// All four houses including the Empire, built in Awake; used for lookups by type and for
    /// tension cleanup when a house falls.
    /// </summary>
    private List<HouseController> allHouses;
    /// <summary>
    /// Surviving non-Empire houses, rebuilt by UpdateActiveMonarchs; null until the first tension
    /// phase runs.
    /// </summary>
    private List<HouseController> activeMonarchs;

    [Header("Players")]
    public List<CrowController> crows;

    [Header("Decks & Piles")]
    public EventDeck sourceEventDeck; // Drag 'DefaultEventDeck' asset here
    /// <summary>
    /// Copy of the asset's card list, so shuffling never reorders the asset itself.
    /// </summary>
    private List<EventCard> runtimeEventDeck; // Working copy

    public List<IdentityCardData> sharedIdentityPile = new List<IdentityCardData>(); 
    /// <summary>
    /// Only monarch house types are ever added here; on a crow, Empire stands for wearing no mask.
    /// </summary>
    public List<HouseType> sharedMaskPile = new List<HouseType>();
    [Header("Identity & Masks")]
    public IdentityCardData spyIdentityCard; 
    public List<IdentityCardData> allIdentityCards;

    [Header("Current Status")]
    public EventCard currentEvent;

    [Header("War Settings")]
    public int mercenaryWarBonus = 5;
    // --- Logic Flags ---
    private bool isGameOver = false;
    public bool isSelectingMoveDestination = false; // Is 'true' when waiting for player to click a map node

    // -------------------
    // Setup
    // -------------------
    void Awake()
    {
        Instance = this;
        // Built here from Inspector references so the list exists before Start launches the loop.
        allHouses = new List<HouseController> { houseDraeven, houseThaleen, houseMorcant, houseEmpire };
    }

    void Start()
    {
        // Started in Start rather than Awake so every other object's Awake has already run.
        StartCoroutine(MainGameLoop());
    }

    // -------------------
    // State Machine Loop
    // -------------------
    IEnumerator MainGameLoop()
    {
        currentState = GameState.Setup;
        yield return StartCoroutine(phaseOverlay.ShowPhaseAndWait("Setup Phase", "Thanks for trying out Crimes of the Crows. Click to start the game. WASD for movement. Space for zoom."));
        HandleSetup();

        while (!isGameOver)
        {
            // 1. Start Round
            currentState = GameState.StartRound;
            // Runs before the overlay so the banner already shows the new round number.
            HandleStartRound();
            yield return StartCoroutine(phaseOverlay.ShowPhaseAndWait($"Start Round {currentRound}", "The Crows will now make their moves."));

            // 2. Player Turns
            currentState = GameState.PlayerTurn;
            for (int i = 0; i < crows.Count; i++)
            {
                currentPlayerIndex = i;
                CrowController crow = crows[i];

                // Dead crows are skipped entirely and never wait for input.
                if (crow.isDead == false)
                {
                    crow.OnTurnStart();
                    crow.ResetTurnState();

                    // Reset before waiting; a flag left over from the previous crow would
                    // otherwise end this turn at once.
                    playerHasFinishedInput = false;
                    Debug.Log($"Waiting for Player {i + 1}...");
                    yield return new WaitUntil(() => playerHasFinishedInput);
                    crow.OnTurnEnd();
                }
            }

            // 3. Tension Phase
            currentState = GameState.TensionPhase;
            yield return StartCoroutine(phaseOverlay.ShowPhaseAndWait("Tension Phase", "Tension will now be distributed."));
            HandleTensionPhase();

            // 4. War Check
            currentState = GameState.WarCheck;
            yield return StartCoroutine(phaseOverlay.ShowPhaseAndWait("War Check", "Determining the necessity of a war."));
            // Yields warOccurred false unless exactly one tension value is the highest and it
            // passes the threshold.
            WarResult warOutcome = HandleWarCheckLogic(); // Get the data

            if (warOutcome.warOccurred)
            {
                if (warResolutionUI != null)
                {
                    yield return StartCoroutine(warResolutionUI.ShowWarResultAndWait(
                        warOutcome.attackerLeader,
                        warOutcome.attackerHouse,
                        warOutcome.defenderLeader,
                        warOutcome.defenderHouse,
                        warOutcome.winnerHouse
                    ));
                }
                else
                {
                    // Fallback if UI is missing
                    yield return StartCoroutine(phaseOverlay.ShowPhaseAndWait("War Resolved", "A war has occured. Check console for details."));
                }
            }
            else
            {
                Debug.Log("No War this round.");
            }

            // 5. Reinforcement
            currentState = GameState.Reinforcement;
            yield return StartCoroutine(phaseOverlay.ShowPhaseAndWait("Reinforcement Phase", "Reinforcements will now be distributed."));
            HandleReinforcement();

            // 6. Check Win
            currentState = GameState.CheckWinCondition;
            // Reads activeMonarchs as HandleReinforcement last rebuilt it.
            CheckWinCondition();
        }

        currentState = GameState.GameOver;
        yield return StartCoroutine(phaseOverlay.ShowPhaseAndWait("GAME OVER", "Thanks for playing!"));
    }

    public void EndPlayerTurn()
    {
        // Releases the WaitUntil in the player-turn loop so the next crow or phase can start.
        playerHasFinishedInput = true;
    }

    void HandleSetup()
    {


        // Without an assigned deck runtimeEventDeck stays null and DrawEventCard never sets
        // currentEvent.
        if (sourceEventDeck != null)
        {
            runtimeEventDeck = new List<EventCard>(sourceEventDeck.cards);
            ShuffleDeck(runtimeEventDeck);
        }





        // A. Initialize Houses
        foreach (var house in allHouses)
        {
            house.SetupHouse();
        }

        // B. Setup Shared Mask Pile
        List<HouseType> masksToShuffle = new List<HouseType>();
        // Nine masks: three of each monarch house and none of the Empire.
        for (int i = 0; i < 3; i++)
        {
            masksToShuffle.Add(HouseType.Draeven);
            masksToShuffle.Add(HouseType.Thaleen);
            masksToShuffle.Add(HouseType.Morcant);
        }
        ShuffleDeck(masksToShuffle);

        // Only the first drawCount shuffled masks form the shared pile, e.g. 3 of the 9, or 5 with
        // Alaric; the rest are dropped.
        int drawCount = 3;
        if (houseEmpire.HasAbility(LeaderAbility.EmperorAlaric))
        {
            Debug.Log("Emperor Alaric is in power: Drawing extra masks.");
            drawCount = 5;
        }

        sharedMaskPile.Clear();
        for (int i = 0; i < drawCount && i < masksToShuffle.Count; i++)
        {
            sharedMaskPile.Add(masksToShuffle[i]);
        }

        // Debugging the contents
        Debug.Log($"Mask Pile Initialized with: {string.Join(", ", sharedMaskPile)}");

        // C. Setup Identity Pile
        List<IdentityCardData> identityDeck = new List<IdentityCardData>();
        foreach (var card in allIdentityCards)
        {
            // This skip remains crucial! It ensures 'spyIdentityCard'
            // never enters this temp pile, keeping it free for swapping later.
            if (card == spyIdentityCard) continue;

            identityDeck.Add(card);
        }

        ShuffleDeck(identityDeck);

        // Same 3-or-5 rule as the masks; a deck smaller than the count just gives all of its
        // cards.
        int identityCount = 3;
        if (houseEmpire.HasAbility(LeaderAbility.EmperorAlaric))
        {
            Debug.Log("Emperor Alaric is in power: Drawing extra identities.");
            identityCount = 5;
        }

        sharedIdentityPile.Clear();
        for (int i = 0; i < identityCount && i < identityDeck.Count; i++)
        {
            sharedIdentityPile.Add(identityDeck[i]);
        }

        // D. Initialize Crows
        for (int i = 0; i < crows.Count; i++)
        {
            // Each crow gets its index, the reserved spy card and the Empire house; what it does
            // with them is up to CrowController.
            crows[i].Initialize(i, spyIdentityCard, houseEmpire);
        }
    }

    void HandleStartRound()
    {
        currentRound++;
        DrawEventCard();
    }

    void HandleTensionPhase()
    {
        // Refreshed first because a war or an assassination since the last refresh may have
        // vanquished a house.
        UpdateActiveMonarchs();

        // 1. Monarchs generate tension towards Empire
        foreach (var house in activeMonarchs)
        {
            // Each monarch normally adds 2 toward the Empire; Kingshield adds nothing and Gilded
            // turns it into 2 gold for the Empire.
            if (house.HasAbility(LeaderAbility.Kingshield))
            {
                Debug.Log($"Benedict Thaleen prevents tension on Empire.");
            }
            else if (house.HasAbility(LeaderAbility.Gilded))
            {
                Debug.Log($"Selara Veinwright gives Gold to Empire instead of Tension.");
                houseEmpire.currentGold += 2;
            }
            else
            {
                house.AddTension(HouseType.Empire, 2);
            }
        }

        // 2. Elias Draeven - Tension towards Empire
        if (houseDraeven.HasAbility(LeaderAbility.Storm) && !houseDraeven.isVanquished)
        {
            houseDraeven.AddTension(HouseType.Empire, 3);
        }

        // 3. Elnara Morcant - Tension towards Draevens
        if (houseMorcant.HasAbility(LeaderAbility.Seer) && !houseMorcant.isVanquished)
        {
            houseMorcant.AddTension(HouseType.Draeven, 3);
        }

        // 4. Corvus Griffen - Tension towards Monarchs + Steal Gold
        if (houseEmpire.HasAbility(LeaderAbility.EmperorCorvus))
        {
            // Kingshield blocks only the tension, not the theft; the theft is capped at the
            // house's gold, e.g. a house with 1 gold loses 1 and drops to 0.
            foreach (var house in activeMonarchs)
            {
                if (!house.HasAbility(LeaderAbility.Kingshield))
                {
                    house.AddTension(HouseType.Empire, 1);
                }
                int stealAmount = 2;
                int actualStolen = Mathf.Min(house.currentGold, stealAmount);
                house.currentGold -= actualStolen;
                houseEmpire.currentGold += actualStolen;

                if (actualStolen > 0) Debug.Log($"Emperor Corvus stole {actualStolen} Gold from {house.houseType}");
            }
        }

        // Find Highest and Lowest Soldiers
        if (activeMonarchs.Count > 1)
        {
            // OrderByDescending is stable, so ties keep the Draeven, Thaleen, Morcant order, e.g.
            // soldiers 5, 5, 2 make Draeven first and Morcant last.
            var sortedBySoldiers = activeMonarchs.OrderByDescending(h => h.currentSoldiers).ToList();
            HouseController consul = sortedBySoldiers.First();
            HouseController tribune = sortedBySoldiers.Last();

            if (consul != tribune)
            {
                // The house with most soldiers adds 3 tension toward the one with fewest, or with
                // Gilded pays that house 3 gold instead.
                if (consul.HasAbility(LeaderAbility.Gilded))
                {
                    tribune.currentGold += 3;
                }
                else
                {
                    consul.AddTension(tribune.houseType, 3);
                }
            }
        }

        // Find Highest and Lowest Gold
        if (activeMonarchs.Count > 1)
        {
            // Ascending, so miser holds the least gold and spender the most; the poorest adds 2
            // toward the richest, or with Gilded the richest gains 2 gold.
            var sortedByGold = activeMonarchs.OrderBy(h => h.currentGold).ToList();
            HouseController miser = sortedByGold.First();
            HouseController spender = sortedByGold.Last();

            if (miser != spender)
            {
                if (miser.HasAbility(LeaderAbility.Gilded))
                {
                    spender.currentGold += 2;
                }
                else
                {
                    miser.AddTension(spender.houseType, 2);
                }
            }
        }
    }

    WarResult HandleWarCheckLogic()
    {
        UpdateActiveMonarchs();

        // Only surviving monarchs' maps are scanned, so the Empire's own map never starts a war.
        int maxTension = 0;
        foreach (var house in activeMonarchs)
        {
            foreach (var tension in house.tensionMap)
            {
                if (tension.Value > maxTension) maxTension = tension.Value;
            }
        }

        // A war needs tension strictly above the threshold: at least 11 by default, or 9 when any
        // monarch has Warborn.
        int warThreshold = 10;
        if (activeMonarchs.Any(h => h.HasAbility(LeaderAbility.Warborn)))
        {
            warThreshold = 8;
            Debug.Log("Garrick Bloodspire is active: War Threshold is 8.");
        }

        int potentialWars = 0;
        HouseController attacker = null;
        HouseType defenderType = HouseType.Empire;

        foreach (var house in activeMonarchs)
        {
            foreach (var tension in house.tensionMap)
            {
                // Counts every entry equal to the maximum; two entries at 12 give a count of 2 and
                // no war, so only a single clear peak leads to war.
                if (tension.Value == maxTension && maxTension > warThreshold)
                {
                    potentialWars++;
                    attacker = house;
                    defenderType = tension.Key;
                }
            }
        }

        if (potentialWars == 1 && attacker != null)
        {
            // The defender may be the Empire, looked up from allHouses by the tension key.
            return ResolveWar(attacker, GetHouseByType(defenderType));
        }

        return new WarResult { warOccurred = false };
    }

    WarResult ResolveWar(HouseController attacker, HouseController defender)
    {
        // Get current Leaders before they are killed
        LeaderCardData attLeader = attacker.leaderDeck.Count > 0 ? attacker.leaderDeck[0] : null;
        // Index 0 is read as the current leader and captured for the UI before KillLeader removes
        // it.
        LeaderCardData defLeader = defender.leaderDeck.Count > 0 ? defender.leaderDeck[0] : null;

        HouseType? winnerType = null; // Default to Draw (null)
                                      // Calculate Power (Soldiers + Mercenary Bonus)
        int attPower = attacker.currentSoldiers + GetMercenaryPower(attacker);
        // Soldiers plus the mercenary bonus, e.g. 6 soldiers and one qualifying mercenary give 11
        // with the default bonus of 5.
        int defPower = defender.currentSoldiers + GetMercenaryPower(defender);

        Debug.Log($"WAR CALCULATION: {attacker.houseType} ({attPower}) vs {defender.houseType} ({defPower})");

        // Check for Blockers
        bool broker = attacker.HasAbility(LeaderAbility.Broker) || defender.HasAbility(LeaderAbility.Broker);

        // Equal power: both sides lose their leaders and all tension; unless a Broker is involved,
        // both armies go to 0 and non-peasant crows at both houses die.
        if (attPower == defPower)
        {
            // CASE: DRAW (Mutually Assured Destruction)
            Debug.Log($"WAR: Mutually Assured Destruction {attacker.houseType} vs {defender.houseType}!");
            winnerType = null; // Explicitly show no winner
            if (!broker)
            {
                attacker.currentSoldiers = 0;
                defender.currentSoldiers = 0;
                KillCrowsAtLocation(attacker);
                KillCrowsAtLocation(defender);
            }

            KillLeader(attacker);
            KillLeader(defender);

            // clear tension map as AR
            attacker.ClearAllTension();
            defender.ClearAllTension();
        }
        else
        {
            // CASE: ONE WINNER
            bool attackerWins = attPower > defPower;
            HouseController winner = attackerWins ? attacker : defender;
            HouseController loser = attackerWins ? defender : attacker;

            Debug.Log($"WAR: {winner.houseType} defeats {loser.houseType}!");
            winnerType = winner.houseType;

            // Gold moves to the winner even when a Broker spares the armies and crows.
            winner.currentGold += loser.currentGold;
            loser.currentGold = 0;
            if (!broker)
            {
                if (!winner.HasAbility(LeaderAbility.Runeforge))
                {
                    // Integer halving, e.g. 7 soldiers become 3.
                    winner.currentSoldiers = winner.currentSoldiers / 2;
                }
                loser.currentSoldiers = 0;
                // Purge kills the peasants first and KillCrowsAtLocation then kills the rest, so
                // every living crow at the loser dies.
                if (winner.HasAbility(LeaderAbility.Purge)) KillPeasantCrowsAtLocation(loser);
                KillCrowsAtLocation(loser);
            }

            KillLeader(loser);
            // House AR Tension Handling
            ClearTensionRelatedTo(loser);
        }

        // Clear War Tension impactig both houses
        if (attacker.tensionMap.ContainsKey(defender.houseType))
            attacker.tensionMap[defender.houseType] = 0;

        if (defender.tensionMap.ContainsKey(attacker.houseType))
            defender.tensionMap[attacker.houseType] = 0;




        // winnerHouse stays null for a draw, which the war UI receives as is.
        return new WarResult
        {
            warOccurred = true,
            attackerLeader = attLeader,
            attackerHouse = attacker.houseType,
            defenderLeader = defLeader,
            defenderHouse = defender.houseType,
            winnerHouse = winnerType
        };
    }

    void HandleReinforcement()
    {
        UpdateActiveMonarchs();

        // A copy, so adding the Empire leaves activeMonarchs unchanged for CheckWinCondition.
        List<HouseController> housesToAward = new List<HouseController>(activeMonarchs);

        if (houseEmpire.GetCurrentLeader() != null)
        {
            housesToAward.Add(houseEmpire);
        }

        foreach (var house in housesToAward)
        {
            LeaderCardData leader = house.GetCurrentLeader();

            // Houses with no leader get neither gold nor soldiers.
            if (leader == null) continue;

            // Gives max Gold and Soldiers
            house.currentGold += leader.maxGold;

            int amount = leader.maxSoldiers;



            if (amount > 0)
            {
                int availableGold = house.currentGold;
                // Each soldier costs 1 gold after income, e.g. 1 gold plus maxGold 3 gives 4, and
                // maxSoldiers 5 recruits 4 and leaves 0 gold.
                int recruitedSoldiers = Mathf.Min(amount, availableGold); // in case they do not have enough
                house.currentGold -= recruitedSoldiers;
                house.currentSoldiers += recruitedSoldiers;
            }


        }
    }

    void CheckWinCondition()
    {
        // Checks run in order and the first match ends the game: a lone Kingshield survivor, a
        // lone Gilded survivor, no survivors, a leaderless Empire, then any monarch tension above
        // 20.
        if (activeMonarchs.Count == 1 && activeMonarchs[0].HasAbility(LeaderAbility.Kingshield))
        {
            Debug.Log("VICTORY! Benedict Thaleen has secured peace.");
            isGameOver = true;
        }
        else if (activeMonarchs.Count == 1 && activeMonarchs[0].HasAbility(LeaderAbility.Gilded))
        {
            Debug.Log("Failure! Gilded has won.");
            isGameOver = true;
        }
        else if (activeMonarchs.Count == 0)
        {
            Debug.Log("VICTORY!");
            isGameOver = true;
        }
        else if (houseEmpire.GetCurrentLeader() == null)
        {
            Debug.Log("FAILURE!");
            isGameOver = true;
        }
        else
        {
            // 2. STALEMATE CHECK (Tension > 20)
            int maxTension = 0;

            foreach (var house in activeMonarchs)
            {
                foreach (int val in house.tensionMap.Values)
                {
                    if (val > maxTension) maxTension = val;
                }
            }

            // Strictly above 20, e.g. 21 ends the game while 20 keeps it going.
            if (maxTension > 20)
            {
                Debug.Log("STALEMATE! Tension has escalated beyond control (Max > 20).");
                isGameOver = true;
            }
        }
    }

    // --- Player Controls ---
    public void PlayerMove(HouseController target)
    {
        CrowController crow = crows[currentPlayerIndex];
        if (crow.hasMovedThisTurn) return;

        // The logical location is set before the visual move, so other methods see the new
        // location at once.
        crow.currentLocation = target;
        crow.hasMovedThisTurn = true;

        // Call the visual move function here
        crow.VisualMoveTo(target);
        Debug.Log($"Crow {crow.playerID} moved to {target.houseType}");
    }

    public void PlayerActionSpy(IdentityCardData newIdentity, HouseType newMask)
    {
        CrowController crow = crows[currentPlayerIndex];
        // Swapping and ExecuteIdentityAction share hasActedThisTurn, so a crow gets only one of
        // the two per turn.
        if (crow.hasActedThisTurn) return;
        // Handle Identity Swap / Drop
        if (newIdentity != null)
        {
            // The swap keeps the pile size: the chosen card leaves and the crow's old identity
            // joins the end; a card not in the pile changes nothing.
            if (sharedIdentityPile.Contains(newIdentity))
            {
                sharedIdentityPile.Remove(newIdentity);
                sharedIdentityPile.Add(crow.currentIdentity);
                crow.currentIdentity = newIdentity;
            }
        }

        // Handle Mask Don/Remove
        if (newMask == HouseType.Empire)
        {
            // CASE: REMOVING
            if (crow.currentMask != HouseType.Empire)
            {
                sharedMaskPile.Add(crow.currentMask);
                crow.currentMask = HouseType.Empire;
                Debug.Log($"Removed Mask (Returned to Empire)");
            }
        }
        else
        {
            // CASE: EQUIPPING
            if (sharedMaskPile.Contains(newMask))
            {
                sharedMaskPile.Remove(newMask);
                if (crow.currentMask != HouseType.Empire)
                {
                    sharedMaskPile.Add(crow.currentMask);
                }
                crow.currentMask = newMask;
                Debug.Log($"Equipped Mask: {newMask}");
            }
        }

        // Update visuals immediately
        crow.RefreshCardVisuals();

        // Marked even when neither swap happened, so an invalid choice still uses the action.
        crow.hasActedThisTurn = true;
    }

    public void ExecuteIdentityAction(bool addResource, HouseType targetTensionHouse)
    {
        CrowController crow = crows[currentPlayerIndex];
        if (crow.hasActedThisTurn) return;
        bool isHome = crow.IsAtHome();
        HouseController loc = crow.currentLocation;
        // An Empire mask resolves to houseEmpire through allHouses.
        HouseController maskHouse = GetHouseByType(crow.currentMask);

        Debug.Log($"Executing {crow.currentIdentity.type} action. Home? {isHome}");

        switch (crow.currentIdentity.type)
        {
            case IdentityType.Peasant:
                if (isHome)
                {
                    houseEmpire.currentGold++;
                    loc.currentGold++;
                    Debug.Log("Peasant Cultivate: +1 Gold to Empire and Location.");
                }
                else
                {
                    // Away from home, adds or removes 2 in both directions between the mask house
                    // and the location, e.g. addResource false gives -2 each way.
                    int val = addResource ? 2 : -2;
                    if (maskHouse != null)
                    {
                        maskHouse.AddTension(loc.houseType, val);
                        loc.AddTension(maskHouse.houseType, val);
                    }
                }
                break;
            case IdentityType.Spy:
                if (isHome)
                {
                    // Only the three monarch houses can be targeted; any other type leaves target
                    // null and nothing happens.
                    HouseController target = null;
                    if (targetTensionHouse == HouseType.Draeven) target = houseDraeven;
                    else if (targetTensionHouse == HouseType.Thaleen) target = houseThaleen;
                    else if (targetTensionHouse == HouseType.Morcant) target = houseMorcant;

                    if (target != null) target.AddTension(loc.houseType, -1);
                }
                else
                {
                    // Succeeds below 10 soldiers at the location, e.g. 9 succeeds and 10 fails.
                    if (loc.currentSoldiers < 10)
                    {
                        Debug.Log("Spy Assassinate: Target weak enough. Killing Leader.");
                        KillLeader(loc);

                        houseEmpire.AddTension(HouseType.Empire, 5);
                        loc.AddTension(HouseType.Empire, 5);
                        // An unmasked spy raises the location's tension toward the Empire by 10 in
                        // total; a masked one adds 5 toward the Empire and 5 toward the mask
                        // house.
                        if (crow.currentMask == HouseType.Empire)
                        {
                            loc.AddTension(HouseType.Empire, 5);
                        }
                        else if (maskHouse != null)
                        {
                            loc.AddTension(maskHouse.houseType, 5);
                        }

                    }
                    else
                    {
                        Debug.Log("Spy Assassinate Failed: Too many soldiers.");
                    }
                }
                break;
            case IdentityType.Merchant:
                if (isHome)
                {
                    // At home, adds or removes 3 soldiers at the location, floored at 0, e.g. 2
                    // soldiers minus 3 leaves 0.
                    int val = addResource ? 3 : -3;
                    loc.currentSoldiers += val;
                    if (loc.currentSoldiers < 0) loc.currentSoldiers = 0;
                }
                else
                {
                    // Uses the specific Mask House (the faction the merchant supports)
                    // If the mask is Empire, it boosts the Empire's treasury

                    // 1. Give Gold
                    loc.currentGold += 3;
                    // A monarch mask gets 3 gold and both sides drop 2 tension; the Empire mask
                    // gets 3 gold but only the location's tension toward the Empire drops.
                    if (maskHouse != null && maskHouse != houseEmpire)
                    {
                        maskHouse.currentGold += 3;
                        maskHouse.AddTension(loc.houseType, -2);
                        loc.AddTension(maskHouse.houseType, -2);
                    }
                    else if (maskHouse == houseEmpire)
                    {
                        loc.AddTension(maskHouse.houseType, -2);
                        maskHouse.currentGold += 3;
                    }
                }
                break;
            case IdentityType.Mercenary:
                if (isHome)
                {
                    Debug.Log("Mercenary Combat is a passive effect during War.");
                }
                else
                {
                    // Raises the mask house's tension toward the location by 3; an Empire mask
                    // does nothing.
                    if (maskHouse != null && maskHouse != houseEmpire)
                        maskHouse.AddTension(loc.houseType, 3);
                }
                break;
        }

        crow.hasActedThisTurn = true; // Mark as acted immediately after executing an action
    }

    // -------------------
    // Helpers
    // -------------------
    void ClearTensionRelatedTo(HouseController loser)
    {
        // House processes its own internal clear
        loser.ClearAllTension();

        // If the house is dead, remove it from everyone else's map
        if (loser.isVanquished)
        {
            // Only for a vanquished loser: its key is dropped from every house's map.
            foreach (var others in allHouses)
            {
                if (others.tensionMap.ContainsKey(loser.houseType))
                {
                    others.tensionMap.Remove(loser.houseType);
                }
            }
        }
    }



    void KillLeader(HouseController house)
    {
        // Isolde survives by discarding the first mask, else the first identity, from the shared
        // piles; with both piles empty the leader dies as usual.
        if (house.HasAbility(LeaderAbility.EmpressIsolde))
        {
            if (sharedMaskPile.Count > 0)
            {
                Debug.Log("Empress Isolde sacrifices a Mask to survive!");
                sharedMaskPile.RemoveAt(0);
                return;
            }
            else if (sharedIdentityPile.Count > 0)
            {
                Debug.Log("Empress Isolde sacrifices an Identity to survive!");
                sharedIdentityPile.RemoveAt(0);
                return;
            }
        }

        if (house.leaderDeck.Count > 0)
        {
            house.leaderDeck.RemoveAt(0); // Remove current leader
        }

        // Vanquished once no leaders remain, which also covers a house whose deck was already
        // empty.
        if (house.leaderDeck.Count == 0)
        {
            Debug.Log($"{house.houseType} is Vanquished!");
            house.isVanquished = true;
            house.currentGold = 0;
            house.currentSoldiers = 0;

            foreach (var others in allHouses)
            {
                // check if 'others' has tension STARTS with the dying house
                if (others.tensionMap.ContainsKey(house.houseType))
                {
                    // forcefully set the life to 0 so it updates the UI
                    others.tensionMap[house.houseType] = 0;

                    // Force the UI to sync this 0 instantly
                    others.ForceTensionVisuals();

                    // Now remove it so it stops existing in the logic
                    others.tensionMap.Remove(house.houseType);
                }
            }
            // The house's own map is cleared after the others have dropped their key to it.
            house.ClearAllTension();
            house.ForceTensionVisuals();
        }
    }

    void KillCrowsAtLocation(HouseController location)
    {
        foreach (var crow in crows)
        {
            if (crow.currentLocation == location && !crow.isDead)
            {
                // Peasant crows survive here; only Purge reaches them through
                // KillPeasantCrowsAtLocation.
                if (crow.currentIdentity.type != IdentityType.Peasant)
                {
                    HandleCrowDeath(crow);
                }
                
            }
        }
    }

    // New Function for Kael Dravonir
    void KillPeasantCrowsAtLocation(HouseController location)
    {
        foreach (var crow in crows)
        {
            if (crow.currentLocation == location && !crow.isDead)
            {
                // Only kill if they ARE a peasant
                if (crow.currentIdentity.type == IdentityType.Peasant)
                {
                    Debug.Log($"Crow {crow.playerID} (Peasant) purged by Kael Dravonir!");
                    HandleCrowDeath(crow);
                }
            }
        }
    }

    void HandleCrowDeath(CrowController crow)
    {
        Debug.Log($"Crow {crow.playerID} died!");

        // The crow is respawned at the Empire, unmasked, with the top shared identity; its old
        // identity is not returned, so each death shrinks the pile by one.
        if (sharedIdentityPile.Count > 0)
        {
            crow.currentIdentity = sharedIdentityPile[0];
            sharedIdentityPile.RemoveAt(0);
            crow.currentMask = HouseType.Empire;
            crow.currentLocation = houseEmpire;
            crow.RefreshCardVisuals();
            crow.VisualMoveTo(houseEmpire);

        }
        else
        {
            Debug.LogError("No more identities! Crows lose.");
            // The game ends only after the current round finishes, since the loop checks the flag
            // at its top.
            isGameOver = true;
        }
    }

    void DrawEventCard()
    {
        // 1. Check if deck is empty
        if (runtimeEventDeck == null || runtimeEventDeck.Count == 0)
        {
            if (sourceEventDeck != null)
                runtimeEventDeck = new List<EventCard>(sourceEventDeck.cards);
        }

        // 2. Draw Logic
        if (runtimeEventDeck != null && runtimeEventDeck.Count > 0)
        {
            // The whole deck is reshuffled and card 0 is read; the card stays in the list, so the
            // refill above runs only when the deck was never built or is empty.
            ShuffleDeck(runtimeEventDeck); // Shuffles every draw

            currentEvent = runtimeEventDeck[0];
        }
    }


    private void ShuffleDeck<T>(List<T> list)
    {
        // Fisher–Yates from the end: integer Random.Range excludes its max, so k is in 0..n and
        // the card at n may stay put; with 3 cards n steps through 2 then 1.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    void UpdateActiveMonarchs()
    {
        // A fresh list on each call in the fixed order Draeven, Thaleen, Morcant, which sets tie
        // order in the tension phase; the Empire is never included.
        activeMonarchs = new List<HouseController>();
        if (!houseDraeven.isVanquished) activeMonarchs.Add(houseDraeven);
        if (!houseThaleen.isVanquished) activeMonarchs.Add(houseThaleen);
        if (!houseMorcant.isVanquished) activeMonarchs.Add(houseMorcant);
    }

    HouseController GetHouseByType(HouseType type)
    {
        // Null when no house has the type.
        return allHouses.FirstOrDefault(h => h.houseType == type);
    }

    int GetMercenaryPower(HouseController house)
    {
        int power = 0;
        foreach (var crow in crows)
        {
            // Must be a Mercenary, at Home, and AT LOCATION
            if (crow.currentIdentity.type == IdentityType.Mercenary &&
                crow.IsAtHome() &&
                crow.currentLocation == house)
            {
                // Each matching crow adds the full bonus, so two home mercenaries at one house add
                // 10 by default.
                power += mercenaryWarBonus;
            }
        }
        return power;
    }


}
