/*
 * Trigger volume that tells its assigned rat whether a Player-tagged collider is inside, switching
 * it between patrol and chase.
 */
using UnityEngine;

public class RatNest : MonoBehaviour
{


    [SerializeField] private RatBehavior myRat;

    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.CompareTag("Player"))
        {
            myRat.playerInNest = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            myRat.playerInNest = false;
        }
    }
}
