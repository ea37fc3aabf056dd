/*
 * Leader card asset: maxGold is added at each reinforcement, and maxSoldiers caps the soldiers
 * then recruited at 1 gold each.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewLeader", menuName = "Crows/Leader Card")]
public class LeaderCardData : ScriptableObject
{
    [Header("Basic Info")]
    public string characterName;
    public HouseType house;
    public Sprite portrait;
    public Sprite cardArt;

    [Header("Stats")]
    public int maxGold;
    public int maxSoldiers;

    [Header("Special Logic")]
    public LeaderAbility ability;
    [TextArea] public string abilityDescription;
}
