using UnityEngine;

/// <summary>
/// Plain serializable class, stored inline in whichever object owns it.
/// </summary>
[System.Serializable]
public class GameEventCard
{
    public string eventName;
    [TextArea] public string description;
    public string eventId; // A unique ID to help you code logic (e.g., "STORM_2_TENSION")
}
