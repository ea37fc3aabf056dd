/*
 * Shared enums and serializable structs for the game. They cover the phase sequence, houses,
 * leader abilities, identities and events. Inspector-friendly pairs map a house or identity to a
 * sprite or to a scene anchor, one entry holds a tension amount per house, and one record holds
 * the outcome of a single war.
 */
using UnityEngine;

public enum GameState {
    Setup, StartRound, PlayerTurn, ResolveEvent, TensionPhase, WarCheck, WarResolution, Reinforcement, CheckWinCondition, GameOver
}
public enum HouseType { Draeven, Thaleen, Morcant, Empire }
public enum LeaderAbility { None, Purge, Storm, Warborn, Gilded, Broker, Kingshield, Veiled, Runeforge, Seer, EmperorCorvus, EmperorAlaric, EmpressIsolde}
public enum IdentityType { Spy, Peasant, Mercenary, Merchant }
public enum EventType { None, GoodHarvest, Drought, WarPreparations }

[System.Serializable]
public struct MaskSpriteMapping {
    public HouseType type;
    public Sprite sprite;
}

[System.Serializable]
public struct IdentitySpriteMapping {
    public IdentityType type;
    public Sprite sprite;
}

[System.Serializable]
public struct CrowMoveAnchor {
    public HouseType targetHouse; // Who is sitting in the spot?
    public Transform anchorPoint; // Where does the crow stand if this person is at home?
}

[System.Serializable]
public struct TensionEntry
{
    public HouseType target;
    public int amount;
}

[System.Serializable]
public struct TensionAnchor 
{
    public HouseType targetHouse;
    public Transform anchorPoint;
}

/// <summary>
/// Not marked Serializable, unlike the structs above, so Unity does not show or save it in the
/// inspector; it only carries one war's outcome between pieces of code.
/// </summary>
public struct WarResult
{
    public bool warOccurred; 
    
    public LeaderCardData attackerLeader;
    public HouseType attackerHouse;
    
    public LeaderCardData defenderLeader;
    public HouseType defenderHouse;

    // Null means Total Wipe (both sides lose)
    public HouseType? winnerHouse; 
}
