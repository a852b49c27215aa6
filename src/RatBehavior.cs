/*
 * Rat enemy that patrols between posA and posB until the player enters its nest, then chases at
 * its own height and bites on a cooldown. Update ticks the timers and FixedUpdate moves the rat,
 * but only while EnemyHealth reports it alive. A patrol leg reverses when the distance to the
 * target stops shrinking. A random timer, counting only while the player is in the nest, switches
 * between walking and idling. RatNest sets playerInNest, and bite damage grows with
 * PlayerPref.difficulty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RatBehavior : MonoBehaviour
{
    private Animator animatorRat;

    [SerializeField] private bool isIdle = false;

    //Rat AI
    private bool isWalking = true;
    private Transform startPos;
    private Vector3 targetPos;
    /// <summary>
    /// Seconds until ChangeBehavior runs; drawn from 3 to 10 and counted down only while
    /// playerInNest is true.
    /// </summary>
    private float behaviorTimer;
    private Rigidbody2D rb;

    public Transform posA;
    public Transform posB;
    private Vector3 moveDirection;
    private bool walkToTarget = true;
    public float walkSpeed;
    /// <summary>
    /// Closest distance to targetPos on the current leg. It is reset to 999 so the first
    /// measurement of a leg always lands below it.
    /// </summary>
    private float prevDist = 999;

    private EnemyHealth ratHealth;

    public bool playerInNest = false;
    private int dmg = 1;

    /// <summary>
    /// Seconds left before the next bite; set to myAttDelay, 2 seconds, after each bite and ticked
    /// down in Update.
    /// </summary>
    private float attackDelay = 0;
    private float myAttDelay = 2;

    private GameObject player;
    private AudioSource audio;
    [SerializeField] private AudioClip deathSound;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        ratHealth = GetComponent<EnemyHealth>();
        player = GameObject.FindWithTag("Player");
        audio = GetComponent<AudioSource>();
    }

    void Start()
    {

        animatorRat = gameObject.GetComponent<Animator>();
        startPos = gameObject.transform;


        behaviorTimer = Random.Range(3f, 10f);


        // Start points at posA, but DirectionCalculate flips to the other point, so the first leg
        // heads to posB.
        targetPos = posA.position;
        DirectionCalculate();

        // Integer division: difficulty 1 adds 0 (damage 1), while 2 or 3 adds 1 (damage 2).
        dmg += Mathf.FloorToInt(PlayerPref.difficulty/2);



    }


    private void Update()
    {

        if(playerInNest) {behaviorTimer -= Time.deltaTime;}

        //Behavior
        if (attackDelay > 0) { attackDelay -= Time.deltaTime; }

    }

    private void FixedUpdate()
    {
        if (ratHealth.isAlive == true)
        {
            if (behaviorTimer <= 0) { ChangeBehavior(); }

            if(!playerInNest)
            {
                MoveRat();
            }
            else
            {
                ChasePlayer();
            }
        }


        

    }

    private void MoveRat()
    {
        if (isWalking == true)
        {
            // Walks a fixed direction; once the distance stops shrinking, the target flips. For
            // example, distances 3.0, 2.5, then 2.6 trigger a flip.
            float dist = Vector2.Distance(transform.position, targetPos);

            rb.linearVelocity = moveDirection * walkSpeed;

            if (dist >= prevDist)
            {
                DirectionCalculate();
            }
            else
            {
                prevDist = dist;
            }
        }

        if (isWalking == false)
        {
            rb.linearVelocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Uses the rat's own y for the player point, so it aims only along x. Beyond 2 units it runs
    /// at double walkSpeed. Within 2 it stops and bites once per cooldown, applying damage only
    /// while within 3 units.
    /// </summary>
    void ChasePlayer()
    {
        moveDirection = (new Vector3(player.transform.position.x, transform.position.y, 0) - transform.position).normalized;

        if (Vector3.Distance(player.transform.position, transform.position) > 2)
        {
            rb.linearVelocity = moveDirection * walkSpeed * 2;
            if (moveDirection.x > 0.01f)
            {
                transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
            else if (moveDirection.x < -0.01f)
            {
                transform.localScale = new Vector3(-0.9f, 0.9f, 0.9f);
            }

            animatorRat.SetBool("isWalking", true);
        }
        else
        {
            animatorRat.SetBool("isWalking", false);
            rb.linearVelocity = Vector2.zero;

            if(attackDelay <= 0)
            {
                animatorRat.SetTrigger("isAttacking");
                audio.Play();
                
                Debug.Log("RATATTACK");

                attackDelay = myAttDelay;

                if (Vector3.Distance(player.transform.position, transform.position) < 3)
                {

                    player.GetComponent<PlayerController>().TakeDamage(dmg, true);
                }


            }
            
        }
    }


    /// <summary>
    /// Swaps to the other patrol point, recomputes the unit direction from the current position,
    /// resets prevDist and faces that way.
    /// </summary>
    private void DirectionCalculate()
    {
        if (targetPos == posA.position)
        {
            targetPos = posB.position;
        }
        else
        {
            targetPos = posA.position;
        }
        moveDirection = (targetPos - transform.position).normalized;
        prevDist = 999;

        if (moveDirection.x > 0.01f)
        {
            transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        else if (moveDirection.x < -0.01f)
        {
            transform.localScale = new Vector3(-0.9f, 0.9f, 0.9f);
        }
    }

    private void ChangeBehavior()
    {
        // Integer Random.Range excludes the upper bound, so values run 1 to 99 and below 30 is 29
        // of 99, about 29 percent idle. Choosing idle while already idle also plays the drip.
        if (Random.Range(1, 100) < 30)
        {
            if (isWalking == false)
            {
                StartCoroutine("IdleDrip");
                Debug.Log("drip");
            }

            isWalking = false;
            animatorRat.SetBool("isWalking", false);
            Debug.Log("idle");
        }
        else
        {
            isWalking = true;
            animatorRat.SetBool("isWalking", true);
            Debug.Log("walking");
        }

        behaviorTimer = Random.Range(3f, 10f);
    }

    /// <summary>
    /// Fires the idleDrip trigger and clears it 0.2 seconds later so an unconsumed trigger doesn't
    /// linger.
    /// </summary>
    private IEnumerator IdleDrip()
    {
        animatorRat.SetTrigger("idleDrip");
        yield return new WaitForSeconds(0.2f);
        animatorRat.ResetTrigger("idleDrip");
    }
}
