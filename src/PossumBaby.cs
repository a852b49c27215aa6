/*
 * A thrown baby that, on touching an enemy with CatBehavior, adds itself to that cat's
 * distractions; other enemies only get a log message.
 */
using UnityEngine;

public class PossumBaby : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("Enemy"))
        {
            CatBehavior cat = c.GetComponent<CatBehavior>();
            if (cat != null)
            {
                cat.distractions.Add(gameObject);
                Debug.Log("baby added to cat distractions");
            }

            Debug.Log("Baby Close to Enemy");
        }
    }
}
