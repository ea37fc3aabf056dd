/*
 * Holds one player's crow: its identity card, the house mask it wears, where it stands, and flags
 * for whether it has moved or acted this turn. It also animates the crow hopping between houses.
 * Initialize places the crow straight at an anchor near its start house. OnTurnStart and OnTurnEnd
 * show and hide its card, and VisualMoveTo starts a coroutine that arcs the crow to a jittered
 * anchor. Both setup and movement get their target from GetTargetPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrowController : MonoBehaviour
{
    [Header("Visual Settings")]
    public float moveDuration = 1.0f; // Time in seconds for the trip
    public float positionJitter = 0.5f;

    [Tooltip("Controls the speed over time. Recommended: S-Curve (Ease In Out)")]
    public AnimationCurve movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1); // Default S-curve

    [Tooltip("How high the crow hops while moving.")]
    public float jumpHeight = 2.0f;

    public int playerID;

    [Header("State")]
    public IdentityCardData currentIdentity;
    public HouseType currentMask;
    public HouseController currentLocation;


    public bool isDead = false;
    public bool hasMovedThisTurn = false;
    public bool hasActedThisTurn = false;

    [Header("Card Visuals")]
    public CrowCardVisual cardVisual;

    [Header("Movement Anchors")]
    public List<CrowMoveAnchor> moveAnchors;


    // --- Initialization & Turn Management ---

    public void Initialize(int id, IdentityCardData startIdentity, HouseController startLoc)
    {
        playerID = id;
        currentIdentity = startIdentity;
        currentLocation = startLoc;
        // Initialize always resets the mask to Empire, whatever the start house.
        currentMask = HouseType.Empire;
        isDead = false;
        ResetTurnState();

        if (currentLocation)
        {
            // Start immediately at the destination without travel animation
            Vector3 offsetPos = GetTargetPosition(currentLocation.houseType);
            transform.position = offsetPos;
            transform.rotation = Quaternion.identity;
        }

        if (cardVisual)
        {
            // This reads currentIdentity.type, so startIdentity must not be null when a card
            // visual is assigned.
            cardVisual.UpdateCardImages(currentIdentity.type, currentMask);
            cardVisual.Hide();
        }
    }

    public void OnTurnStart()
    {
        ResetTurnState();
        if (cardVisual)
        {
            // The images are refreshed before showing, since the mask field may have been changed
            // since the crow's last turn.
            cardVisual.UpdateCardImages(currentIdentity.type, currentMask);
            cardVisual.Show();
        }
    }

    public void OnTurnEnd()
    {
        if (cardVisual) cardVisual.Hide();
    }

    public void RefreshCardVisuals()
    {
        if (cardVisual)
        {
            cardVisual.UpdateCardImages(currentIdentity.type, currentMask);
        }
    }

    public void ResetTurnState()
    {
        hasMovedThisTurn = false;
        hasActedThisTurn = false;
    }

    // --- Helpers ---

    public bool IsAtHome()
    {
        if (currentLocation == null) return false;
        // This is true only when the worn mask matches the current house's type; with no location
        // the crow is never at home.
        return currentMask == currentLocation.houseType;
    }

    private Vector3 GetTargetPosition(HouseType targetHouseType)
    {
        // With no matching anchor, the result falls back to the crow's present position, so it
        // stays in place apart from jitter.
        Vector3 targetPos = transform.position;
        bool anchorFound = false;

        // Look for specific anchor
        foreach (CrowMoveAnchor entry in moveAnchors)
        {
            // The first entry for the house with a non-null anchor wins, and later duplicates are
            // ignored.
            if (entry.targetHouse == targetHouseType && entry.anchorPoint != null)
            {
                targetPos = entry.anchorPoint.position;
                anchorFound = true;
                break;
            }
        }

        if (!anchorFound)
        {
            Debug.LogWarning($"Crow {playerID} does not have an anchor defined for {targetHouseType}.");
        }

        // Add Jitter
        Vector2 randomCircle = Random.insideUnitCircle * positionJitter;
        // The jitter is a random point in a circle of radius positionJitter on the XZ plane, so Y
        // keeps the anchor height; with 0.5 the crow lands up to 0.5 units off the anchor.
        return targetPos + new Vector3(randomCircle.x, 0, randomCircle.y);
    }

    // --- Visual Movement ---

    public void VisualMoveTo(HouseController targetHouse)
    {
        // Stop previous move if we click fast
        StopAllCoroutines();
        // Stopping earlier coroutines means a new trip starts from wherever the crow is, even
        // partway up a hop; currentLocation is not changed here.
        StartCoroutine(MoveRoutine(targetHouse));
    }

    private System.Collections.IEnumerator MoveRoutine(HouseController targetHouse)
    {
        Vector3 startPos = transform.position;
        Vector3 targetPos = GetTargetPosition(targetHouse.houseType);

        // Rotate to face the destination
        transform.LookAt(targetPos);

        float elapsed = 0f;

        // With moveDuration 0 the loop is skipped and the crow snaps straight to the target.
        while (elapsed < moveDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / moveDuration);

            // 1. Calculate Linear Position (X and Z)
            float curveValue = movementCurve.Evaluate(t);
            Vector3 currentPos = Vector3.Lerp(startPos, targetPos, curveValue);

            // 2. Add Vertical Arc (Hop)
            // Sin(t * PI) goes 0 -> 1 -> 0 over the duration
            float hopOffset = Mathf.Sin(t * Mathf.PI) * jumpHeight;
            // With jumpHeight 2, the crow is 2 units above the eased path at t 0.5 and back on it
            // at t 1.
            currentPos.y += hopOffset;

            transform.position = currentPos;
            yield return null;
        }

        // Ensure final position
        transform.position = targetPos;
    }
}
