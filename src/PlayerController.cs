/*
 * Runs a player who switches between a possum and a raccoon. Each frame, Update reads the keyboard
 * and mouse and sets horizontal velocity. It then handles jumping, swapping, each character's
 * special move (ult) and trash throwing, and always finishes with animation and extra fall
 * gravity. Each character has its own health, which also serves as the index into its pizza sprite
 * array. Collisions set the grounded flag, triggers collect strawberries, trash and pizza or deal
 * damage, and every pickup or spend is mirrored into the shared PlayerPref.myScore record. Damage
 * starts a short invincibility window, and at zero health a dying sequence either swaps to the
 * survivor or fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour

{

    /// <summary>
    /// Selects the active character, and most branches in this class test it. SwapCharacter only
    /// flips it when the other character still has health.
    /// </summary>
    public bool isPossum = true;

    [Header("Movement Stats")]
    [SerializeField] private float speed;
    [SerializeField] private float jumpForce = 10f;
    /// <summary>
    /// FallCorrection adds (fallMultiplier - 1) times gravity on top of the body's own gravity, so
    /// 2.5 adds 1.5 extra gravities while falling.
    /// </summary>
    [SerializeField] private float fallMultiplier = 2.5f;
    /// <summary>
    /// Uses the same extra-gravity scheme while rising with Jump released, which cuts a tapped jump
    /// short; 2 adds one extra gravity.
    /// </summary>
    [SerializeField] private float lowJumpMultiplier = 2f;
    private Rigidbody2D body;

    [Header("Renderer")]
    [SerializeField] private SpriteRenderer spriteRaccoon;
    [SerializeField] private SpriteRenderer spritePossum;

    [Header("Sounds")]
    [SerializeField] private AudioSource runSound;
    [SerializeField] private AudioSource jumpSound;

    [Header("Animators")]
    [SerializeField] private Animator animatorPossum;
    [SerializeField] private Animator animatorRaccoon;
    /// <summary>
    /// Set for two seconds by TempInvincible; while true, TakeDamage ignores every hit.
    /// </summary>
    private bool invincible;

    /// <summary>
    /// These arrays are indexed directly by health, so each needs an entry for every value from 0
    /// to 4.
    /// </summary>
    [SerializeField] private Sprite[] raccoonPizzaSprites;
    [SerializeField] private Sprite[] possumPizzaSprites;
    [SerializeField] private Image raccoonPizzaImage;
    [SerializeField] private Image possumPizzaImage;

    private bool grounded = false;
    /// <summary>
    /// Number of stored strawberries: each strawberry picked up as the raccoon adds one, and each
    /// ult activation spends one.
    /// </summary>
    private int raccoonUlt = 0;

    /// <summary>
    /// True during the five seconds RaccoonUlt runs; it blocks a second activation and makes the
    /// raccoon's throws free.
    /// </summary>
    private bool raccoonUltActive = false;
    /// <summary>
    /// Number of babies left to throw, set to 2 by the hotel stay; after decrementing, it is also
    /// the index of the carried baby to hide.
    /// </summary>
    private int possumUlt = 0;
    [SerializeField] private GameObject possumBaby;
    /// <summary>
    /// Carried-baby visuals; only indices 0 and 1 are touched, matching the two babies given in
    /// InsideHotel.
    /// </summary>
    [SerializeField] private GameObject[] possumBabies;

    [Header("Particles")]
    public ParticleSystem ultEndParticles;
    public ParticleSystem ultParticles;
    public ParticleSystem bloodParticles;

    public GameObject projectile;
    public GameObject projectileSpawn;
    [SerializeField] private float projectileSpeed = 4f;

    /// <summary>
    /// Ammunition for ThrowTrash; every change is copied to myScore.trashScore and the UI.
    /// </summary>
    private int trashCount = 0;

    public UIInteraction uiInteraction;

    /// <summary>
    /// While true, platformRb must be assigned: Update adds its horizontal velocity, and Dying
    /// parents a sprite to it.
    /// </summary>
    public bool isOnPlatform = false;
    public Rigidbody2D platformRb;

    [SerializeField] private GameObject trashPoof;

    [Header("Health")]
    public int possumHealth = 3;
    public int raccoonHealth = 3;

    /// <summary>
    /// Blocks all input handling in Update during the hotel wait and while dying; animation and
    /// fall correction still run.
    /// </summary>
    private bool disableInput = false;

    [SerializeField] private FadeToBlack fader;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        // Replaces the shared score record, so each time this player wakes, counting starts from
        // zero.
        PlayerPref.myScore = new PlayerScore();
    }

    void Start()
    {
        // Health is the sprite index, so a starting health of 3 shows the fourth sprite.
        possumPizzaImage.sprite = possumPizzaSprites[possumHealth];
        raccoonPizzaImage.sprite = raccoonPizzaSprites[raccoonHealth];
        // Only the active character's sprite object is enabled; the other stays hidden until
        // SwapCharacter runs.
        if (isPossum == true)
        {
            spritePossum.gameObject.SetActive(true);
            spriteRaccoon.gameObject.SetActive(false);


        }

        if (isPossum == false)
        {
            spritePossum.gameObject.SetActive(false);
            spriteRaccoon.gameObject.SetActive(true);
        }
    }


    private void Update()
    {
        float moveInput = Input.GetAxis("Horizontal");
        // Holding Left Shift moves at 40 percent, so a speed of 5 becomes 2.
        float moveSpeed = Input.GetKey(KeyCode.LeftShift) ? speed * 0.4f : speed;

        if (!disableInput)
        {
            // On a platform, its horizontal velocity is added so the player rides along; vertical
            // velocity is left to physics.
            if (isOnPlatform)
            {
                body.linearVelocity = new Vector2(moveInput * moveSpeed + platformRb.linearVelocity.x, body.linearVelocity.y);
            }
            else
            {
                body.linearVelocity = new Vector2(moveInput * moveSpeed, body.linearVelocity.y);
            }



            //Flip
            if (moveInput > 0.01f)
            {
                // Scale stays at 0.9 and only the sign of x changes; ThrowTrash and ThrowBaby read
                // that sign to pick a throw direction. Input within 0.01 of zero keeps the last
                // facing.
                transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
            else if (moveInput < -0.01f)
            {
                transform.localScale = new Vector3(-0.9f, 0.9f, 0.9f);
            }


            if (Input.GetKey(KeyCode.Space))
            {
                Debug.Log("Jumping, grounded:" + grounded);
            }


            // Checks a held key rather than a press, so holding Space jumps again whenever
            // grounded becomes true.
            if (Input.GetKey(KeyCode.Space) && grounded)
            {
                Jump();

            }


            // Swap, ult and throw fire only on the frame the key or button goes down.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                SwapCharacter();
            }

            if (Input.GetKeyDown(KeyCode.Q))
            {
                ActivateUlt();
            }

            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                ThrowTrash();
            }

        }

        // These run even while input is disabled, so animation and fall gravity continue during
        // the hotel wait and dying.
        Animations();
        FallCorrection();


    }

    /// <summary>
    /// Adds extra gravity every frame. With gravity y at -9.81 and fallMultiplier 2.5, a falling
    /// body loses a further 14.7 units/s of vertical speed each second.
    /// </summary>
    private void FallCorrection()
    {

        if (body.linearVelocity.y < 0)
        {
            body.linearVelocity += Vector2.up * Physics2D.gravity.y * (fallMultiplier - 1) * Time.deltaTime;
        }
        else if (body.linearVelocity.y > 0 && !Input.GetButton("Jump"))
        {
            body.linearVelocity += Vector2.up * Physics2D.gravity.y * (lowJumpMultiplier - 1) * Time.deltaTime;
        }

    }

    /// <summary>
    /// Sets vertical speed straight to jumpForce rather than adding force. Both animators get the
    /// trigger because either sprite may be the one shown.
    /// </summary>
    private void Jump()
    {
        body.linearVelocity = new Vector2(body.linearVelocity.x, jumpForce);
        grounded = false;
        jumpSound.Play();
        runSound.Stop();
        animatorPossum.SetTrigger("isJumping");
        animatorRaccoon.SetTrigger("isJumping");
    }


    /// <summary>
    /// Counts as grounded only when a contact normal has y above 0.5 (a surface tilted less than 60
    /// degrees), so touching a wall's side doesn't count. Spikes count as ground too.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {



        if (collision.gameObject.tag == "Grounded" || collision.gameObject.tag == "Spikes")
        {
            foreach (var contact in collision.contacts)
            {
                if (contact.normal.y > 0.5f)
                {
                    grounded = true;
                }
            }
        }
    }

    // Walking off a ledge ends the contact without a Jump, so grounded is cleared here too.
    private void OnCollisionExit2D(Collision2D collision)
    {
        // Any exit from a Grounded or Spikes object clears the flag, even if another ground
        // contact remains.
        if (collision.gameObject.tag == "Grounded" || collision.gameObject.tag == "Spikes")
        {
            grounded = false;
        }
    }


    private void Animations()
    {


        // Walking needs both real horizontal velocity and held input, so drifting on a platform
        // without input doesn't play the walk animation.
        if (body.linearVelocity.x != 0 && Input.GetAxis("Horizontal") != 0)
        {
            animatorPossum.SetBool("isWalking", true);
            animatorRaccoon.SetBool("isWalking", true);

            // The run sound starts only on the ground; it stops when walking ends, and Jump also
            // stops it.
            if (grounded && !runSound.isPlaying)
            {
                runSound.Play();
            }
        }
        else
        {
            animatorPossum.SetBool("isWalking", false);
            animatorRaccoon.SetBool("isWalking", false);
            runSound.Stop();
        }

        // Falling faster than 0.3 clears any jump trigger the animators haven't consumed yet, so
        // it can't fire after the fall has begun.
        if (body.linearVelocity.y <  -0.3f)
        {
            animatorPossum.SetBool("isFalling", true);
            animatorRaccoon.SetBool("isFalling", true);

            animatorPossum.ResetTrigger("isJumping");
            animatorRaccoon.ResetTrigger("isJumping");
        }
        else
        {
            animatorPossum.SetBool("isFalling", false);
            animatorRaccoon.SetBool("isFalling", false);

        }
    }

    /// <summary>
    /// Flips isPossum only if the other character has health left; otherwise the current character
    /// is simply shown again. A character's sprite is hidden only while that character is alive, so
    /// a dead one's sprite stays visible. The raccoon's ult particles stop while the possum is
    /// shown and resume when the raccoon returns mid-ult.
    /// </summary>
    private void SwapCharacter()
    {

        

        if (isPossum == true && raccoonHealth > 0)
        {
            isPossum = false;
        }
        else if(isPossum == false && possumHealth > 0)
        {
            isPossum = true;
        }



        if (isPossum == true)
        {
            if (raccoonHealth > 0)
            {
                spriteRaccoon.gameObject.SetActive(false);

            }

            spritePossum.gameObject.SetActive(true);

            ultEndParticles.Stop();

            if (raccoonUltActive == true)
            {

                ultParticles.Stop();

            }
        }
        else if (isPossum == false)
        {
            spriteRaccoon.gameObject.SetActive(true);

            // Restores the strawberry animation flag if stored strawberries remain.
            if (raccoonUlt > 0)
            {
                animatorRaccoon.SetBool("strawberry", true);
            }

            if (possumHealth > 0)
            {
                spritePossum.gameObject.SetActive(false);
            }

            if (raccoonUltActive == true)
            {

                ultParticles.Play();

            }

        }

    }

    /// <summary>
    /// Starts a hotel stay of delay seconds as a coroutine, so the caller doesn't wait for it.
    /// </summary>
    public void HotelController(float delay)
    {


        StartCoroutine(InsideHotel(delay));
    }

    /// <summary>
    /// Hides the possum and blocks input for the delay, then shows it carrying two babies.
    /// possumUlt and the score's baby count are set to 2, not added to, so a repeat stay refills
    /// rather than stacks.
    /// </summary>
    IEnumerator InsideHotel(float delay)
    {

        disableInput = true;

        spritePossum.gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);

        disableInput = false;


        spritePossum.gameObject.SetActive(true);


        possumUlt = 2;

        PlayerPref.myScore.babies = 2;
        PlayerPref.myScore.visitedHotel = true;
        
        possumBabies[0].SetActive(true);
        possumBabies[1].SetActive(true);

    }

    /// <summary>
    /// The raccoon spends one strawberry to start a five-second RaccoonUlt if none is running. The
    /// possum throws a baby if any remain, lowering the score's baby count.
    /// </summary>
    private void ActivateUlt()
    {
        if (isPossum == false)
        {


            if (raccoonUlt > 0 && raccoonUltActive == false)
            {
                raccoonUlt--;

                PlayerPref.myScore.strawberriesAte++;


                StartCoroutine("RaccoonUlt");

                // Clears the strawberry flag once the last stored strawberry is spent.
                if (raccoonUlt <= 0)
                {
                    animatorRaccoon.SetBool("strawberry", false);
                }
            }



        }

        if (isPossum == true)
        {
            if (possumUlt > 0)
            {
                ThrowBaby();

                PlayerPref.myScore.babies--;



            }
        }

    }
    /// <summary>
    /// Launches a baby toward the facing side at half projectile speed along (±1, 0.4); with
    /// projectileSpeed 4 that gives (2, 0.8). Babies have no timed Destroy, unlike trash.
    /// </summary>
    private void ThrowBaby()
    {
        Rigidbody2D projectileRb = Instantiate(possumBaby, projectileSpawn.transform.position, Quaternion.Euler(0, 0, 0)).GetComponent<Rigidbody2D>();




        if (transform.localScale.x > 0)
        {
            projectileRb.linearVelocity = new Vector2(1, 0.4f) * projectileSpeed / 2;
        }
        else
        {
            projectileRb.linearVelocity = new Vector2(-1, 0.4f) * projectileSpeed / 2;
        }

        // Decrementing first makes possumUlt the index to hide: with two babies, the first throw
        // hides index 1 and the second hides index 0.
        possumUlt --;
        possumBabies[possumUlt].SetActive(false);

        



    }

    /// <summary>
    /// Spawns one free trash projectile in a random direction; a draw above 0 from -1 to 1 picks
    /// right, about half the time. The upward part is 0.2 to 0.9 and the speed is 1 to 1.4 times
    /// projectileSpeed.
    /// </summary>
    private void TrashMuliplyer()
    {



        GameObject newProjectile = Instantiate(projectile, projectileSpawn.transform.position, projectileSpawn.transform.rotation);

        Rigidbody2D projectileRb = newProjectile.GetComponent<Rigidbody2D>();





        if (Random.Range(-1f, 1) > 0)
        {
            projectileRb.linearVelocity = new Vector2(1, Random.Range(0.2f, 0.9f)) * (projectileSpeed * Random.Range(1f, 1.4f));
        }
        else
        {
            projectileRb.linearVelocity = new Vector2(-1, Random.Range(0.2f, 0.9f)) * (projectileSpeed * Random.Range(1f, 1.4f));
        }




        Destroy(newProjectile, 10);

    }

    /// <summary>
    /// Runs the five-second power-up. If the raccoon is still shown when it ends, fires ten random
    /// throws 0.2 seconds apart (about two seconds), skipping any that fall while the possum is
    /// shown.
    /// </summary>
    IEnumerator RaccoonUlt()
    {
        raccoonUltActive = true;
        ultParticles.Play();
        Debug.Log("Power Up active");

        yield return new WaitForSeconds(5);

        raccoonUltActive = false;
        Debug.Log("Power Up end");
        ultParticles.Stop();

        if (isPossum == false)
        {
            ultEndParticles.Play();


            for (int i = 0; i < 10; i++)
            {
                if (isPossum == false)
                {
                    TrashMuliplyer();

                }

                yield return new WaitForSeconds(0.2f);
            }

        }
    }

    /// <summary>
    /// Throws along (±1, 0.5) times projectileSpeed toward the facing side; with speed 4 that is
    /// (4, 2). The two branch conditions are opposites on the ult test, so each click throws at
    /// most once.
    /// </summary>
    private void ThrowTrash()
    {

        // Normal throws cost one trash; while the raccoon is shown during its ult the second branch
        // throws for free instead.
        if (trashCount >= 1 && (raccoonUltActive == false || isPossum == true))
        {
            GameObject newProjectile = Instantiate(projectile, projectileSpawn.transform.position, projectileSpawn.transform.rotation);

            Rigidbody2D projectileRb = newProjectile.GetComponent<Rigidbody2D>();


            if (transform.localScale.x > 0)
            {
                projectileRb.linearVelocity = new Vector2(1, 0.5f) * projectileSpeed;
            }
            else
            {
                projectileRb.linearVelocity = new Vector2(-1, 0.5f) * projectileSpeed;
            }

            // Spending lowers both the local count and the score, then refreshes the UI with the
            // new count.
            trashCount--;
            PlayerPref.myScore.trashScore--;

            uiInteraction.UpdateTrashScore(trashCount);

            Destroy(newProjectile, 10);
        }

        if (raccoonUltActive == true && isPossum == false)
        {
            GameObject newProjectile = Instantiate(projectile, projectileSpawn.transform.position, projectileSpawn.transform.rotation);

            Rigidbody2D projectileRb = newProjectile.GetComponent<Rigidbody2D>();


            if (transform.localScale.x > 0)
            {
                projectileRb.linearVelocity = new Vector2(1, 0.5f) * projectileSpeed;
            }
            else
            {
                projectileRb.linearVelocity = new Vector2(-1, 0.5f) * projectileSpeed;
            }



            Destroy(newProjectile, 10);
        }
    }

    /// <summary>
    /// Adds amount to both the trash count and the score and refreshes the UI; the sign of amount
    /// is not checked.
    /// </summary>
    public void Scavange(int amount)
    {
        trashCount += amount;

        PlayerPref.myScore.trashScore += amount;

        uiInteraction.UpdateTrashScore(trashCount);

    }

    private void OnTriggerEnter2D(Collider2D trigger)
    {
        // Only the raccoon collects strawberries; the possum passes through them.
        if (trigger.gameObject.tag == "Strawberry" && isPossum == false)
        {
            raccoonUlt += 1;

            PlayerPref.myScore.strawberriesColl ++;
            
            animatorRaccoon.SetBool("strawberry", true);

            Debug.Log("RaccoonUlt: " + raccoonUlt);
            // The poof effect spawns at the pickup and is destroyed after one second.
            Destroy(Instantiate(trashPoof, trigger.transform.position, trigger.transform.rotation), 1f);
            Destroy(trigger.gameObject);


        }


        if (trigger.gameObject.tag == "Trash")
        {
            trashCount += 1;
            
            
            
             PlayerPref.myScore.trashScore ++;
            uiInteraction.UpdateTrashScore(trashCount);

            Debug.Log("trashCount: " + trashCount);
            Destroy(Instantiate(trashPoof, trigger.transform.position, trigger.transform.rotation), 1f);
            Destroy(trigger.gameObject);
        }

        // Pizza heals the active character up to 4. If that character is already at 4, it heals
        // the other one when that one is alive and below 4; otherwise it turns into 3 trash.
        // Example: possum at 4 and raccoon at 0 gives trash +3. pizzaFound counts every pizza,
        // whatever branch runs.
        if (trigger.gameObject.tag == "Pizza")
        {
            Destroy(Instantiate(trashPoof, trigger.transform.position, trigger.transform.rotation), 1f);
            PlayerPref.myScore.pizzaFound++;
            if (isPossum == true)
            {
                if (possumHealth <= 3)
                {
                    possumHealth += 1;

                    possumPizzaImage.sprite = possumPizzaSprites[possumHealth];
                    


                    Debug.Log("PizzaPossum: " + possumHealth);
                    Destroy(trigger.gameObject);
                }
                else if (possumHealth == 4 && raccoonHealth > 0 && raccoonHealth <= 3)
                {
                    raccoonHealth += 1;

                    raccoonPizzaImage.sprite = raccoonPizzaSprites[raccoonHealth];

                    Destroy(trigger.gameObject);

                    Debug.Log("PizzaRaccoon: " + raccoonHealth);
                }
                else
                {
                    trashCount += 3;

                    
            PlayerPref.myScore.trashScore  += 3;

                    uiInteraction.UpdateTrashScore(trashCount);

                    Debug.Log("trashCount: " + trashCount);
                    Destroy(trigger.gameObject);
                }
            }
            else if (isPossum == false)
            {
                if (raccoonHealth <= 3)
                {
                    raccoonHealth += 1;
                    
                    raccoonPizzaImage.sprite = raccoonPizzaSprites[raccoonHealth];



                    Debug.Log("PizzaRaccoon: " + raccoonHealth);
                    Destroy(trigger.gameObject);
                }
                else if (raccoonHealth == 4 && possumHealth > 0 && possumHealth <= 3)
                {
                    possumHealth += 1;
                    
                    possumPizzaImage.sprite = possumPizzaSprites[possumHealth];

                    Destroy(trigger.gameObject);

                    Debug.Log("PizzaPossum: " + possumHealth);
                }
                else
                {
                    trashCount += 3;
                    PlayerPref.myScore.trashScore  += 3;

                    uiInteraction.UpdateTrashScore(trashCount);

                    Debug.Log("trashCount: " + trashCount);
                    Destroy(trigger.gameObject);
                }
            }




        }

        // A Spikes-tagged trigger deals 1 damage through this path as well.
        if (trigger.gameObject.tag == "Spikes")
        {
            TakeDamage(1, true);
        }


    }

    /// <summary>
    /// Ignored while invincible. Otherwise it plays blood effects if bloody, starts two seconds of
    /// invincibility, and subtracts dmg from the active character's health, clamped to 0–4 so it
    /// stays a valid sprite index. Example: health 1 hit for 3 becomes -2, is clamped to 0, and
    /// starts Dying.
    /// </summary>
    public void TakeDamage(int dmg, bool bloody)
    {

        if (!invincible)
        {

            if (bloody == true)
            {
                bloodParticles.Play();

                var audio = bloodParticles.gameObject.GetComponent<AudioSource>();
                // A random pitch from 0.8 to 1.3 varies repeated hit sounds.
                audio.pitch = Random.Range(0.8f, 1.3f);

                audio.Play();
            }

            if (isPossum == true)
            {
                StartCoroutine("TempInvincible");

                if (possumHealth > 0)
                {
                    possumHealth -= dmg;
                    possumHealth = Mathf.Clamp(possumHealth, 0, 4);

                    possumPizzaImage.sprite = possumPizzaSprites[possumHealth];

                }

                Debug.Log("PizzaPossum: " + possumHealth);
                if (possumHealth <= 0)
                {
                    StartCoroutine("Dying");


                }
            }
            else
            {
                StartCoroutine("TempInvincible");

                if (raccoonHealth > 0)
                {
                    raccoonHealth -= dmg;
                    raccoonHealth = Mathf.Clamp(raccoonHealth, 0, 4);

                    raccoonPizzaImage.sprite = raccoonPizzaSprites[raccoonHealth];

                }

                Debug.Log("PizzaRaccoon: " + raccoonHealth);

                if (raccoonHealth <= 0)
                {
                    StartCoroutine("Dying");
                }
            }
        }
    }

    /// <summary>
    /// Two seconds during which TakeDamage ignores hits.
    /// </summary>
    IEnumerator TempInvincible()
    {

        invincible = true;

        yield return new WaitForSeconds(2);

        invincible = false;
    }

    /// <summary>
    /// Blocks input, plays the dying animation and marks the character dead in the score. After two
    /// seconds, if either character has health, the dead sprite is detached (parented to the
    /// platform if on one, else to the scene root) so it stays where it fell. Control then swaps to
    /// the survivor with fresh invincibility. With both at zero, fader runs instead and input stays
    /// disabled.
    /// </summary>
    IEnumerator Dying()
    {
        disableInput = true;


        if (isPossum == true)
        {
            animatorPossum.SetBool("isDying", true);
            PlayerPref.myScore.possumAlive = false;
        } 
        else
        {
            animatorRaccoon.SetBool("isDying", true);
            PlayerPref.myScore.raccoonAlive = false;
        }

        yield return new WaitForSeconds(2);

        if (raccoonHealth > 0 || possumHealth > 0)
        {


            if (isPossum == true)
            {

                if (isOnPlatform)
                {
                    spritePossum.gameObject.transform.SetParent(platformRb.gameObject.transform);
                }
                else
                {
                    spritePossum.gameObject.transform.parent = null;
                }
            }
            else if (isPossum == false)
            {
                if (isOnPlatform)
                {
                    spriteRaccoon.gameObject.transform.SetParent(platformRb.gameObject.transform);
                }
                else
                {
                    spriteRaccoon.gameObject.transform.parent = null;
                }
            }



            SwapCharacter();

            StartCoroutine("TempInvincible");

            disableInput = false;
        }
        else
        {
            fader.FadeIn(2f, 2);
        }
    }



}
