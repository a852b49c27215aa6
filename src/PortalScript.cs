/*
 * When the player enters, plays the portal's triggered animation, stops its particles looping, and
 * destroys the portal half a second later.
 */
using UnityEngine;

public class PortalScript : MonoBehaviour
{
    [SerializeField] private ParticleSystem myparticles;


    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.CompareTag("Player"))
        {
            GetComponent<Animator>().SetBool("triggered", true);

            Destroy(gameObject, 0.5f);

            myparticles.loop = false;
        }
    }
}
