/*
 * Shows a crow's identity and mask cards on two sprite renderers. UpdateCardImages sets both
 * sprites for the types given, and Show and Hide switch the whole object, so both cards appear or
 * vanish together.
 */
using UnityEngine;

public class CrowCardVisual : MonoBehaviour
{
    [Header("Card Renderers")]
    [Tooltip("Shows the crow's identity card")]
    public SpriteRenderer identityCardRenderer;

    [Tooltip("Shows the crow's mask card")]
    public SpriteRenderer maskCardRenderer;

    public void UpdateCardImages(IdentityType identity, HouseType mask)
    {
        // The sprites live on the shared image holder
        identityCardRenderer.sprite = CrowImageHolder.Instance.GetIdentitySprite(identity);
        maskCardRenderer.sprite = CrowImageHolder.Instance.GetMaskSprite(mask);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
