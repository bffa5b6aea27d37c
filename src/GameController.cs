using UnityEngine;

public class GameController : Photon.MonoBehaviour
{
    public int countOfAnimals;
    public bool adReady;
    public MobileSkySystem skyController;
    public PlayerController myPlayer;
    public PlayerController otherPlayer;
    public CanvasController cController;

    private void Start()
    {
        // Starts the day cycle.
        skyController.started = true;
    }

    /// <summary>
    /// Runs on every client so that all remove the same pickup.
    /// </summary>
    [PunRPC]
    public void DestroyPickup(int pickupId)
    {
        foreach (GameObject pickup in GameObject.FindGameObjectsWithTag("Pickup"))
        {
            if (pickup.GetComponent<PickupController>().pickupId == pickupId)
            {
                Destroy(pickup);
            }
        }
    }
}
