using UnityEngine;

/// <summary>
/// Sits on each object tagged "Pickup"; the id names it in DestroyPickup.
/// </summary>
public class PickupController : MonoBehaviour
{
    public int pickupId;
    public Item item;
}
