/*
 * Keeps one instance alive across scene loads that maps identity types and house types to sprites
 * for the crow card visuals. Awake destroys any later duplicate object, so the first instance
 * stays. Each lookup scans its Inspector list and returns the first match, or logs a warning and
 * returns the default sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CrowImageHolder : MonoBehaviour
{
    public static CrowImageHolder Instance { get; private set; }

    [Header("Identity Icons")]
    public List<IdentitySpriteMapping> identitySprites;

    [Header("Mask Icons")]
    public List<MaskSpriteMapping> maskSprites;

    [Header("Defaults")]
    public Sprite defaultIdentitySprite;
    public Sprite defaultMaskSprite;

    void Awake()
    {
        // Singleton pattern
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // 1. Helper to get Sprite for Identity Enum
    public Sprite GetIdentitySprite(IdentityType type)
    {
        // A linear scan, so if a type is listed twice the earlier entry wins.
        foreach (var mapping in identitySprites)
        {
            if (mapping.type == type) return mapping.sprite;
        }

        Debug.LogWarning($"No sprite found for Identity: {type}");
        return defaultIdentitySprite;
    }

    // 2. Helper to get Sprite for Mask Enum
    public Sprite GetMaskSprite(HouseType type)
    {
        foreach (var mapping in maskSprites)
        {
            if (mapping.type == type) return mapping.sprite;
        }
        Debug.LogWarning($"No sprite found for Mask: {type}");
        return defaultMaskSprite;
    }
}
