using UnityEngine;

public class PlayerController : Photon.MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] fxs;
    public float health = 100f;
    public bool knocked;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // The player this client owns is myPlayer; the other one is otherPlayer.
        GameController gController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        if (photonView.isMine)
        {
            gController.myPlayer = this;
        }
        else
        {
            gController.otherPlayer = this;
        }
    }

    /// <summary>
    /// Runs on every client when an animal hits this player; a crit doubles the damage, and at 0
    /// health the player is knocked down.
    /// </summary>
    [PunRPC]
    public void OnGetDamage(float damage, bool crit, Vector3 from)
    {
        health -= crit ? damage * 2 : damage;
        if (health <= 0)
        {
            knocked = true;
        }
    }
}
