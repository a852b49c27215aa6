/*
 * Gives a cat line of sight: while the player is inside this trigger, each physics step casts a
 * ray toward them and reports the result to the linked CatBehavior through SeesPlayer or
 * PlayerHidden. Leaving the trigger stops the casting and reports the player as hidden.
 */
using UnityEngine;

public class CatVision : MonoBehaviour
{
    private bool playerInFov;
    public bool playerSeen;
    private GameObject player;
    private float maxViewDistance = 7f;
    private LayerMask layerMask;
    [SerializeField]
    private CatBehavior catBehavior;
    void Start()
    {
        layerMask = LayerMask.GetMask("Default", "Player");
    }

    private void FixedUpdate()
    {
        // player is only assigned when the player enters the trigger, and this flag keeps the cast
        // from running before that.
        if (playerInFov)
        {            
            Vector3 origin = transform.position;
            origin.z = 0f; // Ensure 2D
            Vector3 target = player.transform.position;
            target.z = 0f; // Ensure 2D

            Vector3 direction = (target - origin).normalized;
          


            // The ray stops at the first collider on the Default or Player layer within 7 units,
            // so walls block sight, and a player farther away counts as hidden even inside the
            // trigger.
            RaycastHit2D hit = Physics2D.Raycast(origin, direction, maxViewDistance, layerMask);

            if(hit.collider != null)
            {
                if (hit.collider.CompareTag("Player"))
                {
                    playerSeen = true;
                    // Called on every physics step with a clear view, which keeps refilling the
                    // cat's two-second chase timer.
                    catBehavior.SeesPlayer();
                }
                else //if hit is not player
                {
                    Debug.Log("Blocked by: " + hit.collider.name);
                    playerSeen = false;
                    catBehavior.PlayerHidden();
                }
            }
            else
            {
                Debug.Log("Raycast hit nothing");
                playerSeen = false;
                catBehavior.PlayerHidden();
                
            }
            
        }


    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerInFov = true;
            player = collision.gameObject;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerInFov = false;
            catBehavior.PlayerHidden();
        }
    }
}
