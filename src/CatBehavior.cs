/*
 * Drives a patrolling 2D cat enemy that walks between two points, chases the player horizontally
 * while its chase timer runs, and fires a raycast laser at the player or at distraction objects.
 * Update picks targets and times attacks, while FixedUpdate sets velocity and facing; the two
 * share flags such as chasePlayer, isAttacking and closestDistraction. A non-empty distractions
 * list overrides the player: the cat walks to the closest distraction and shoots it, and
 * ShootLaser removes it so the next one can be picked. CatVision reports sight through SeesPlayer
 * and PlayerHidden.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class CatBehavior : MonoBehaviour
{
    private bool isWalking = true;
    /// <summary>
    /// Last distance to targetPos on the current patrol leg; 999 means no reading yet, so the first
    /// step of a new leg never counts as moving away.
    /// </summary>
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
    /// <summary>
    /// Running minimum for DetectClosestDist. It starts at 99999 for the first scan and is reset to
    /// 999 after each scan, so later scans only accept distractions closer than 999 units.
    /// </summary>
    private float closestDist = 99999f;
    private bool distracted;
    private bool playerSeen;
    private bool chasePlayer;
    /// <summary>
    /// Seconds of chase left; SeesPlayer refills it to 2, so a chase lasts about two seconds after
    /// the player is last seen.
    /// </summary>
    private float chaseTimer = 2f;
    private LayerMask layerMask;
    [SerializeField] private LineRenderer laser;
    [SerializeField] private GameObject catEye;
    [SerializeField] private int dmg = 1;
    /// <summary>
    /// Countdown to the next player shot; it only ticks during a chase while no attack is running,
    /// and both attack coroutines reset it to 1.5.
    /// </summary>
    private float attackTimer = 1.5f;
    private bool isAttacking;
    private AudioSource audio;
    /// <summary>
    /// Handle of the running player Attack only, so Update can cancel it when a distraction is
    /// picked; AttackDistraction is started without storing it.
    /// </summary>
    private Coroutine myAttack;


    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        catHealth = GetComponent<EnemyHealth>();
        // The player is looked up once by tag, so it must already exist when this cat wakes.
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
        // Seeding targetPos with posA and then flipping it makes the first patrol leg head toward
        // posB.
        targetPos = posA.position;
        DirectionCalculate();
        // Extra damage is half the difficulty rounded down: difficulty 3 adds 1 for 2 damage, and
        // difficulty 4 adds 2 for 3.
        dmg += Mathf.FloorToInt(PlayerPref.difficulty/ 2);
    }

    // Update is called once per frame
    void Update()
    {
        behaviorTimer -= Time.deltaTime;

        // A remaining distraction takes priority, so the chase and player attacks below only run
        // once the list is empty.
        if(distractions.Count > 0)
        {
            
            // A new target is chosen only when none is held; ShootLaser clears the target after
            // destroying it, which leads back here while entries remain.
            if(closestDistraction == null)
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
            if(playerSeen && !chasePlayer)
            {
                chasePlayer = true;
            }
            if(chasePlayer && chaseTimer > 0)
            {
                chaseTimer -= Time.deltaTime;
                if (!isAttacking)
                {
                    attackTimer -= Time.deltaTime;
                }
                
                if(!isAttacking && catHealth.isAlive && attackTimer < 0)
                {
                    // The coroutine gets the player's position at this moment and fires there
                    // after a half-second wind-up, so a player who moves in that time is missed.
                    myAttack = StartCoroutine(Attack(player.transform.position));
                   
                    
                }
                
            }
        }
    }

    void FixedUpdate()
    {
        if(catHealth.isAlive && closestDistraction == null)
        {
            // Patrol moves toward targetPos and turns once the distance stops shrinking. Example:
            // the readings 1.0, 0.4 and 0.3 keep the cat walking, but a next reading of 0.5 is not
            // below 0.3, so the leg flips.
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
                // Only the player's x is used, paired with the cat's own y, so the chase is purely
                // horizontal at four times walkSpeed and halts within 2 units.
                moveDirection = (new Vector3(player.transform.position.x, transform.position.y, 0) - transform.position).normalized;
                if(Vector3.Distance(player.transform.position, transform.position) > 2f)
                {
                    rb.linearVelocity = (moveDirection) * walkSpeed * 4;
                    animatorCat.SetBool("isWalking", true);
                }
                else
                {
                    animatorCat.SetBool("isWalking", false);
                    rb.linearVelocity = Vector2.zero;
                }
                
                    // The 0.01 dead zone keeps the current facing when the direction has almost no
                    // x component; a negative x scale mirrors the sprite while moving right.
                    if (moveDirection.x < -0.01f)
                    {
                        transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                    }
                    else if (moveDirection.x > 0.01f)
                    {
                        transform.localScale = new Vector3(-0.9f, 0.9f, 0.9f);
                    }
                
            }

            // When the chase time runs out, the cat resumes patrolling toward the point opposite
            // its last patrol target, because DirectionCalculate flips it.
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
            // Approaches the distraction horizontally at four times walkSpeed until within 11
            // units, then stands still and starts AttackDistraction. isAttacking is set before the
            // coroutine's first wait, so later physics steps do not start a second one.
            moveDirection = (new Vector3 (closestDistraction.transform.position.x, transform.position.y, 0) - transform.position).normalized;
            if (Vector3.Distance(closestDistraction.transform.position, transform.position) > 11f)
            {
                rb.linearVelocity = (moveDirection) * walkSpeed * 4;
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
    /// Only clears the seen flag; a running chase continues until chaseTimer runs out.
    /// </summary>
    public void PlayerHidden()
    {
        playerSeen = false;
       



    }




    /// <summary>
    /// Swaps targetPos between the current positions of posA and posB, aims moveDirection from
    /// where the cat stands, and resets prevDist. The comparison is exact, so if posA has moved
    /// since it was stored, the next flip picks posA.
    /// </summary>
    void DirectionCalculate()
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


    void ChangeBehavior()
    {
        // Integer Random.Range excludes its upper bound, so chance is 1 to 99, and the 29 values
        // below 30 give about a 29 percent chance of idling.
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
    /// Holds the cat still for a 0.5 s wind-up, fires, keeps the beam visible for 0.3 s, then hides
    /// it and rearms the 1.5 s timer; with the countdown, one cycle takes about 2.3 s.
    /// </summary>
    private IEnumerator Attack(Vector3 myTarget)
    {
        Debug.Log("attack player");
        isAttacking = true;
        rb.linearVelocity = Vector2.zero;
        animatorCat.SetBool("isWalking", false);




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

    /// <summary>
    /// Unlike Attack, this reads the target after the 2 s wait, so the shot goes to where the
    /// distraction is then.
    /// </summary>
    private IEnumerator AttackDistraction()
    {
        Debug.Log("attack distraction");
        isAttacking = true;
        rb.linearVelocity = Vector2.zero;
        animatorCat.SetBool("isWalking", false);
        yield return new WaitForSeconds(2f);

        Vector3 origin = catEye.transform.position;
        origin.z = 0f; // Ensure 2D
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



        // Only colliders on the Default and Player layers within 100 units stop the beam, and the
        // first one hit decides the outcome.
        RaycastHit2D hit = Physics2D.Raycast(origin, direction, 100f, layerMask); // 100f = range

        if (hit.collider != null)
        {
            if (hit.collider.CompareTag("Player"))
            {
                DrawLaser(new Vector3 (hit.point.x, hit.point.y, 0));
                Debug.DrawLine(origin, hit.point, Color.red);
                Debug.Log("player hit ouch");
                hit.collider.GetComponent<PlayerController>().TakeDamage(dmg, true);
            }
            else //if hit is not player
            {
                Debug.DrawLine(origin, hit.point, Color.yellow);
                DrawLaser(new Vector3(hit.point.x, hit.point.y, 0));
                Debug.Log("at least you hit something");
            }
        }
        else
        {
            Debug.DrawLine(origin, origin + direction * 100f, Color.gray);
            // On a miss the drawn beam extends 1000 units along the aim, although the ray only
            // tested 100.
            DrawLaser(origin + direction * 1000f);
            Debug.Log("can't even hit something");
        }
        audio.Play();
        Debug.Log("ShootLaser");

        // After a shot fired while distracted, the current distraction is removed from the list
        // and destroyed; clearing closestDistraction lets Update pick the next one, or return to
        // normal behaviour when the list is empty.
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
        // Both endpoints are drawn at z -0.2, whatever depth the incoming points had.
        origin.z = -0.2f; // make sure Z is locked for 2D
        to.z = -0.2f;
        laser.SetPosition(0, origin);
        laser.SetPosition(1, to);
        laser.enabled = true;
    }


    /// <summary>
    /// Linear scan for the nearest non-null distraction; the strict comparison keeps the earliest
    /// of equal distances. If every entry is null, closestDistraction stays null and Update scans
    /// again next frame.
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
