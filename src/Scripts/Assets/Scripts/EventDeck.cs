/*
 * Asset holding the event cards that the game manager copies and shuffles.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName ="NewEventDeck",menuName="Crows/Event Deck")]
public class EventDeck : ScriptableObject
{
    public List<EventCard> cards;
}
