/*
 * Deals 1 bloody damage to any Player-tagged collider entering this trigger.
 */
using UnityEngine;

public class Spikes : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<PlayerController>().TakeDamage(1, true);
        }
    }
}
