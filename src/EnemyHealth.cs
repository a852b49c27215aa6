using UnityEngine;

/// <summary>
/// The health of a cat or rat; the behaviours stop acting once isAlive is false.
/// </summary>
public class EnemyHealth : MonoBehaviour
{
    [SerializeField] private int health = 3;

    public bool isAlive { get; private set; } = true;

    public void TakeDamage(int damage)
    {
        // Hits on a dead enemy change nothing, so each kill is counted once.
        if (!isAlive)
        {
            return;
        }

        health -= damage;
        if (health <= 0)
        {
            isAlive = false;
            // The behaviours stop setting the velocity, so the last one is cleared here.
            GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
            PlayerPref.myScore.enemiesKilled++;
            Debug.Log(name + " killed");
        }
    }
}
