/*
 * Event card asset with a name, a multi-line description, an event type and artwork.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewEventCard", menuName = "Crows/Event Card")]
public class EventCard : ScriptableObject
{
    public string eventName;

    [TextArea(3, 5)]
    public string description;

    public EventType eventType;

    public Sprite artwork; // The image on the card
}
