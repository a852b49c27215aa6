/*
 * Trash projectile that damages a tagged enemy through its EnemyHealth on collision, then destroys
 * itself; other collisions leave it intact.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField, Range(1, 10)] private int damage = 1;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<EnemyHealth>().TakeDamage(damage);
            Destroy(gameObject);
        }
    }
}
