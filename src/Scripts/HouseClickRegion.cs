using UnityEngine;

/// <summary>
/// Attach this to the Collider object. 
/// It points to the actual House (Parent) so we know which house was clicked.
/// </summary>
public class HouseClickRegion : MonoBehaviour
{
    /// <summary>
    /// Nothing here fills this. It must be set in the Inspector to map a collider hit back to its
    /// house.
    /// </summary>
    public HouseController linkedHouse;
}
