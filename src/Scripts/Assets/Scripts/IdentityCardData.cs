/*
 * Identity card asset: its type decides the action, with separate names and descriptions for home
 * and foreign use.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewIdentity", menuName = "Crows/Identity Card")]
public class IdentityCardData : ScriptableObject
{
    public IdentityType type;
    public Sprite icon;

    public string actionNameOnHome;
    public string actionNameOnForeign;

    [TextArea] public string actionDescriptionOnHome;
    [TextArea] public string actionDescriptionOnForeign;
}
