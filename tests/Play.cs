using System.Linq;
using UnityEngine;
using Xunit;

// The tests share COTCGameManager.Instance and the stand-in's scene
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh scene of the example, with a fixed seed, through its commands
public abstract class Play
{
    /// <summary>
    /// xUnit builds a new instance for every test, so every test gets its own board.
    /// </summary>
    protected readonly Board board = Board.Build(7);

    protected COTCGameManager Game => board.manager;
    protected HouseController Draeven => Game.houseDraeven;
    protected HouseController Thaleen => Game.houseThaleen;
    protected HouseController Morcant => Game.houseMorcant;
    protected HouseController Empire => Game.houseEmpire;
    protected HouseController[] Houses => new[] { Draeven, Thaleen, Morcant, Empire };
    protected CrowController Crow => Game.crows[0];

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) board.Run(command);
    }

    /// <summary>
    /// Shows needs a whole screen line, while ShowsStart needs only its start.
    /// </summary>
    protected static bool Shows(string line) => Host.Screen().Contains(line);
    protected static bool ShowsStart(string start) => Host.Screen().Any(l => l.StartsWith(start));
    /// <summary>
    /// -1 means the house has no entry for that rival, as after the rival is vanquished.
    /// </summary>
    protected static int T(HouseController house, HouseType rival) => house.tensionMap.TryGetValue(rival, out int value) ? value : -1;

    // Setup, then round 1: the first crow's turn
    protected void ToTurns() => Do("click", "click");

    // Every crow stays and passes: the Tension Phase overlay waits
    protected void ToTension()
    {
        ToTurns();
        for (int i = 0; i < 4; i++) Do("click Stay", "click Pass");
    }

    // Plain leaders deal the tension, then it is cleared: the War Check overlay waits
    protected void ToWarCheck()
    {
        ToTension();
        foreach (HouseController house in Houses) Lead(house, LeaderAbility.None);
        Do("click");
        foreach (HouseController house in Houses)
        {
            // Cleared tension means no war breaks out unless a test sets tension itself.
            foreach (HouseType rival in house.tensionMap.Keys.ToList()) house.tensionMap[rival] = 0;
        }
    }

    protected void ToReinforcement()
    {
        ToWarCheck();
        Do("click");
    }

    // Draeven's tension toward the defender passes 10 at the War Check
    protected void Fight(int attackers, int defenders, HouseController defender)
    {
        // 11 is the least tension that starts a war; 10 does not.
        Draeven.tensionMap[defender.houseType] = 11;
        Draeven.currentSoldiers = attackers;
        defender.currentSoldiers = defenders;
        Do("click");
    }

    protected static void Lead(HouseController house, LeaderAbility ability)
    {
        LeaderCardData leader = ScriptableObject.CreateInstance<LeaderCardData>();
        leader.characterName = ability.ToString();
        leader.ability = ability;
        // These are the 2 gold and 4 soldiers the reinforcement numbers in the tests rest on.
        leader.maxGold = 2;
        leader.maxSoldiers = 4;
        // Only the top leader is replaced, and the deck must already hold at least one.
        house.leaderDeck[0] = leader;
    }

    protected void Place(CrowController crow, IdentityType identity, HouseController location, HouseType mask)
    {
        // First throws if no card of that type exists.
        crow.currentIdentity = Game.allIdentityCards.First(c => c.type == identity);
        crow.currentLocation = location;
        crow.currentMask = mask;
    }
}
