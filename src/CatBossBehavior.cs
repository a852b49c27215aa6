/*
 * Runs the boss variant of the laser cat: it patrols between two points, chases the player
 * horizontally and shoots raycast lasers at the player or at distractions. Update decides targets
 * and timing, and FixedUpdate sets velocity and facing. Compared with the ordinary cat, it keeps a
 * 5-unit gap while chasing, only fires at the player within 10 units, scales its speed and
 * distraction range by extraDistBoss, and spawns a short-lived pew object where a beam lands.
 * BossSeesPlayer starts a chase that in practice never times out.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class CatBossBehavior : MonoBehaviour
{
    private bool isWalking = true;
    private float prevDist = 999f;
    private Animator animatorCat;
    [SerializeField]
    private bool walkToTarget = true;
    [SerializeField]
    private bool isIdle;
    

    private Transform startPos;
    private Vector3 targetPos;

    private float behaviorTimer;

    private Rigidbody2D rb;
    public Transform posA;
    public Transform posB;
    private Vector3 moveDirection;
    public float walkSpeed; // Speed of the cat's walk cycle
    public List<GameObject> distractions = new List<GameObject>();

    //advanced behavior

    private EnemyHealth catHealth;
    private GameObject player;
    private GameObject closestDistraction;
    private float closestDist = 99999f;
    private bool distracted;
    private bool playerSeen;
    private bool chasePlayer;
    /// <summary>
    /// Seconds of chase left; SeesPlayer refills it to 2, and BossSeesPlayer sets it so high that
    /// it does not run out.
    /// </summary>
    private float chaseTimer = 2f;
    private LayerMask layerMask;
    [SerializeField] private LineRenderer laser;
    [SerializeField] private GameObject catEye;
    [SerializeField] private int dmg = 1;
    private float attackTimer = 1.5f;
    private bool isAttacking;
    private AudioSource audio;
    /// <summary>
    /// Handle of the running player Attack only, so Update can cancel it when a distraction
    /// appears; AttackDistraction is not stored here.
    /// </summary>
    private Coroutine myAttack;

    //boss addition
    [SerializeField] private float extraDistBoss;


    [SerializeField]
    private GameObject pew;


    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        catHealth = GetComponent<EnemyHealth>();
        // The player is looked up once by tag, so it must exist when the boss wakes.
        player = GameObject.FindWithTag("Player");
        audio = GetComponent<AudioSource>();
    }


    // Start is called before the first frame update
    void Start()
    {
        animatorCat = gameObject.GetComponent<Animator>();
        startPos = gameObject.transform;
        behaviorTimer = UnityEngine.Random.Range(3f, 10f);
        layerMask = LayerMask.GetMask("Default", "Player");
        // Seeding targetPos with posA and then flipping it sends the first patrol leg toward posB.
        targetPos = posA.position;
        DirectionCalculate();
        // Adds half the difficulty rounded down: difficulty 5 adds 2, giving 3 damage from the
        // default 1.
        dmg += Mathf.FloorToInt(PlayerPref.difficulty / 2);
    }

    // Update is called once per frame
    void Update()
    {
        behaviorTimer -= Time.deltaTime;

        // Distractions take priority; the player chase and attack logic below only runs once none
        // remain.
        if (distractions.Count > 0)
        {

            // A target is chosen only when none is held; ShootLaser clears it after destroying a
            // distraction, which brings control back here.
            if (closestDistraction == null)
            {
                rb.linearVelocity = Vector2.zero;
                DetectClosestDist();
                if (myAttack != null)
                {
                    StopCoroutine(myAttack);
                    // A stopped shot never clears its own flag, which would block the decoy attack.
                    isAttacking = false;
                }
            }
        }
        else
        {
            if (playerSeen && !chasePlayer)
            {
                chasePlayer = true;
            }
            if (chasePlayer && chaseTimer > 0)
            {
                chaseTimer -= Time.deltaTime;
                if (!isAttacking)
                {
                    attackTimer -= Time.deltaTime;
                }
                
                // Besides the timer, a shot needs the player within 10 units, so while the player
                // is out of range the countdown stays below zero and the boss fires as soon as
                // they come close.
                if (!isAttacking && catHealth.isAlive && attackTimer < 0 && Vector3.Distance(player.transform.position, transform.position) < 10)
                {
                    // Aims at the player's position at this moment; the shot lands there after the
                    // 0.5 s wind-up.
                    myAttack = StartCoroutine(Attack(player.transform.position));
                   
                    
                }
                
            }
        }
    }

    void FixedUpdate()
    {
        if(catHealth.isAlive && closestDistraction == null)
        {
            // Patrol turns when the distance to targetPos stops shrinking: after readings 0.8 and
            // 0.2, a reading of 0.3 is not below 0.2 and flips the leg.
            if (isWalking && !chasePlayer && walkSpeed != 0)
            {
                float dist = Vector2.Distance(transform.position, targetPos);
                rb.linearVelocity = (moveDirection) * walkSpeed; // Move the cat forwards

                if(dist >= prevDist){
                    DirectionCalculate();
                }
                else{
                    prevDist = dist;
                }
                
                
            }
            if(!isWalking && !chasePlayer)
            {
                rb.linearVelocity = Vector2.zero;
            }
              
               
            if (!isAttacking && chasePlayer && chaseTimer > 0)
            {
                // The chase only follows the player's x and stops within 5 units. Its speed is
                // walkSpeed times (4 minus extraDistBoss), so with extraDistBoss 0.5 that is 3.5
                // times walkSpeed.
                moveDirection = (new Vector3(player.transform.position.x, transform.position.y, 0) - transform.position).normalized;
                if(Vector3.Distance(player.transform.position, transform.position) > 5f)
                {
                    rb.linearVelocity = (moveDirection) * walkSpeed * (4 - extraDistBoss);
                    animatorCat.SetBool("isWalking", true);
                }
                else
                {
                    animatorCat.SetBool("isWalking", false);
                    rb.linearVelocity = Vector2.zero;
                }
                
                    // The 0.01 dead zone keeps the facing when there is almost no horizontal
                    // movement; a negative x scale mirrors the sprite while moving right.
                    if (moveDirection.x < -0.01f)
                    {
                        transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                    }
                    else if (moveDirection.x > 0.01f)
                    {
                        transform.localScale = new Vector3(-0.9f, 0.9f, 0.9f);
                    }
                
            }

            // When the chase time is used up, patrol resumes toward the point opposite the last
            // patrol target.
            if (chasePlayer && chaseTimer <= 0f)
            {
                chasePlayer = false;
                animatorCat.SetBool("isWalking", true);
                DirectionCalculate();
                return;
            }

        }
        else if(catHealth.isAlive && closestDistraction != null)
        {
            moveDirection = (new Vector3 (closestDistraction.transform.position.x, transform.position.y, 0) - transform.position).normalized;
            // The boss stops to shoot a distraction from 11 plus extraDistBoss units. isAttacking
            // is set synchronously when AttackDistraction starts, so only one instance runs.
            if (Vector3.Distance(closestDistraction.transform.position, transform.position) > 11f + extraDistBoss)
            {
                rb.linearVelocity = (moveDirection) * walkSpeed * (4 - extraDistBoss);
                animatorCat.SetBool("isWalking", true);
            }
            else
            {
                animatorCat.SetBool("isWalking", false);
                rb.linearVelocity = Vector2.zero;
                if(!isAttacking)
                {
                    StartCoroutine(AttackDistraction());
                }
                
            }
                if (moveDirection.x < -0.01f)
                {
                    transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                }
                else if (moveDirection.x > 0.01f)
                {
                    transform.localScale = new Vector3(-0.9f, 0.9f, 0.9f);
                }

        }
    }


    public void SeesPlayer()
    {
        playerSeen = true;
        chaseTimer = 2;


    }
    /// <summary>
    /// Sets the timer to 999999 seconds, roughly 277 hours, so the chase lasts until SeesPlayer
    /// brings it back to 2.
    /// </summary>
    public void BossSeesPlayer()
    {
        playerSeen = true;
        chaseTimer = 999999;


    }

    /// <summary>
    /// Clears only the seen flag; an active chase keeps going until chaseTimer runs out.
    /// </summary>
    public void PlayerHidden()
    {
        playerSeen = false;

    }


    /// <summary>
    /// Alternates targetPos by exact comparison with posA's current position, aims moveDirection
    /// from the boss's position, and resets prevDist so the new leg starts without a reading.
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
        if (moveDirection.x < -0.01f)
        {
            transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        }
        else if (moveDirection.x > 0.01f)
        {
            transform.localScale = new Vector3(-0.9f, 0.9f, 0.9f);
        }
    }


    private void ChangeBehavior()
    {
        // chance ranges from 1 to 99 because the integer upper bound is excluded; the 29 values
        // below 30 give about a 29 percent chance of idling, and the next decision time is drawn
        // from 3 to 10 seconds.
        int chance = UnityEngine.Random.Range(1, 100);
        if (chance < 30)
        {
            isWalking = false;
            animatorCat.SetBool("isWalking", false);
            Debug.Log("idle");
        }
        else
        {
            isWalking = true;
            animatorCat.SetBool("isWalking", true);
            Debug.Log("walking");
        }
        behaviorTimer = UnityEngine.Random.Range(3f, 10f);
    }



    /// <summary>
    /// Locks the boss in place for a 0.5 s wind-up, fires, shows the beam for 0.3 s, then hides it
    /// and rearms the 1.5 s countdown.
    /// </summary>
    private IEnumerator Attack(Vector3 myTarget)
    {
        Debug.Log("attack player");
        isAttacking = true;
        rb.linearVelocity = Vector2.zero;
        animatorCat.SetBool("isWalking", false);




        // The eye position is taken before the wind-up, so the beam starts where the eye was when
        // the attack began.
        Vector3 origin = catEye.transform.position;
        origin.z = 0f; // Ensure 2D
        Vector3 target = myTarget;
        target.z = 0f; // Ensure 2D

        yield return new WaitForSeconds(0.5f);
        ShootLaser(target, origin);

        yield return new WaitForSeconds(0.3f);
        attackTimer = 1.5f;
        laser.enabled = false;
        isAttacking = false;
    }

    private IEnumerator AttackDistraction()
    {
        Debug.Log("attack distraction");
        isAttacking = true;
        rb.linearVelocity = Vector2.zero;
        animatorCat.SetBool("isWalking", false);
        yield return new WaitForSeconds(2f);

        Vector3 origin = catEye.transform.position;
        origin.z = 0f; // Ensure 2D
        // The target is read after the 2 s wait, so the shot goes to where the distraction is at
        // that moment.
        Vector3 target = closestDistraction.transform.position;
        target.z = 0f; // Ensure 2D

        ShootLaser(target, origin);

        yield return new WaitForSeconds(0.3f);
        attackTimer = 1.5f;
        laser.enabled = false;
        isAttacking = false;
    }

    private void ShootLaser(Vector3 target, Vector3 origin)
    {


        Vector3 direction = (target - origin).normalized;



        // The first collider on the Default or Player layer within 100 units ends the beam.
        RaycastHit2D hit = Physics2D.Raycast(origin, direction, 100f, layerMask); // 100f = range

        if (hit.collider != null)
        {
            if (hit.collider.CompareTag("Player"))
            {
                DrawLaser(new Vector3 (hit.point.x, hit.point.y, 0));
                Debug.DrawLine(origin, hit.point, Color.red);
                Debug.Log("player hit ouch");
                //hurt player
                hit.collider.GetComponent<PlayerController>().TakeDamage(dmg, true);
                // The pew object appears at the hit point with no rotation and is destroyed after
                // one second; a miss spawns none.
                Destroy(Instantiate(pew, hit.point, Quaternion.Euler(0, 0, 0)), 1);
            }
            else //if hit is not player
            {
                Debug.DrawLine(origin, hit.point, Color.yellow);
                DrawLaser(new Vector3(hit.point.x, hit.point.y, 0));
                Debug.Log("at least you hit something");
                Destroy(Instantiate(pew, hit.point, Quaternion.Euler(0, 0, 0)), 1);
            }
        }
        else
        {
            Debug.DrawLine(origin, origin + direction * 100f, Color.gray);
            // On a miss the beam is drawn 1000 units long, although the ray only tested 100.
            DrawLaser(origin + direction * 1000f);
            Debug.Log("can't even hit something");
        }
        audio.Play();
        Debug.Log("ShootLaser");

        // Any shot fired while distracted removes and destroys the current distraction, then
        // clears it so Update picks the next one.
        if(distracted && distractions.Contains(closestDistraction))
        {
            distractions.Remove(closestDistraction);
            Destroy(closestDistraction);
            closestDistraction = null;
            distracted = false;
        }





    }

    void DrawLaser(Vector3 target)
    {
        Vector3 origin = catEye.transform.position;
        Vector3 to = target;
        // Both endpoints are drawn at z -0.2, regardless of the incoming depth.
        origin.z = -0.2f; // make sure Z is locked for 2D
        to.z = -0.2f;
        laser.SetPosition(0, origin);
        laser.SetPosition(1, to);
        laser.enabled = true;
    }


    /// <summary>
    /// Picks the nearest non-null distraction, keeping the earliest on ties. It marks the boss as
    /// distracted even when nothing is found, in which case Update repeats the scan next frame.
    /// </summary>
    private void DetectClosestDist()
    {
        foreach(var o in distractions)
        {
            if(o != null)
            {
                float dist = Vector3.Distance(transform.position, o.transform.position);
                if (dist < closestDist)
                {
                    closestDist = dist;
                    closestDistraction = o;
                }

            }
            
        }

        distracted = true;
        closestDist = 999f;
    }


}
