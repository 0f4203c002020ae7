/*
 * Moves a 2D runner character and turns taps into jumps, hangs and wall jumps. Each Update mirrors
 * the body and clamps its speed, then casts four short rays for Segment-tagged surfaces and sets
 * gravity scale and animator flags. It then picks actions from those contact flags and
 * playerState, and a later check in that order can override an earlier one within the same frame.
 * FixedUpdate keeps a constant horizontal speed outside the wall states. AppReload ends the run,
 * storing a new best distance and filling the game-over labels.
 */
using UnityEngine;


public class MovementV2 : SingletonBehaviour<MovementV2>
{
    public bool altControl;
    public GameObject gameOverInterface, gameInterface;

    public bool collideCelling = false;
    public bool collideFloor = false, collideLeft = false, collideRight = false;
    public bool colliding = false;

    /// <summary>
    /// Jump uses this as is, DoubleJump times 1.1, the side wall jumps 1.2 and WallJump 1.3, so 500
    /// gives 500, 550, 600 and 650.
    /// </summary>
    public int jumpForce = 500;

    public int dashForce = 1500;
    /// <summary>
    /// FixedUpdate reapplies this horizontal speed on every physics step outside the two wall
    /// states.
    /// </summary>
    public int linearVelocity;

    /// <summary>
    /// Seconds since the last Hang: Update adds Time.deltaTime each frame and Hang resets it to 0.
    /// </summary>
    public float stickTimer;

    /// <summary>
    /// AppReload truncates this to an int for the score, so 120.9 counts as 120.
    /// </summary>
    public float distance;

    bool collDetection = false;

    public bool rising = false;

    public Animator anim;

    [Header("Particles")]
    public ParticleSystem runParticle;
    public ParticleSystem dieParticle, jumpParticle, doubleJumpParticle, jumpParticleTop, jumpParticleBot, runParticleTop, runParticleBot, runParticleLeft, runParticleRight;

    //Player states
    public enum states { jumped, doubleJump, hanging, sliding, falling, wallJump, wallSlide };
    public states playerState;

    private Rigidbody2D rigidbody2d;

    RaycastHit2D cellingRaycast, floorRaycast, leftRaycast, rightRaycast;


    [Header("GameOver Elements")]
    public GameObject score;
    public GameObject highScore;

    public int coinCountter = 0;
    public GameObject coinCount;

    public void toggle()
    {
        altControl = !altControl;
    }

    void Awake()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();
    }


 

 

    void OnCollisionEnter2D(Collision2D coll)
    {
        collDetection = true;
       

        // The floor flag comes from the last ray cast in Update, not from this contact; the
        // sliding state lifts the blocks on the air jump and on Hang.
        if (collideFloor && !collideRight)
        {
            
            playerState = states.sliding;
            
        }


    }

    void OnCollisionExit2D(Collision2D coll)
    {
        collDetection = false;
    }

    //Reloads the game, after player death
    public void AppReload()
    {
        FlurryController.EndEvent("Game Length");

        //Force Mute
        SoundManager.instance.gameObject.GetComponent<AudioLowPassFilter>().enabled = true;

        coinCount.GetComponent<UILabel>().text = coinCountter + "$";


        //play game over animations
        UIPlayAnimation[] anims = gameOverInterface.GetComponents<UIPlayAnimation>();

        foreach (UIPlayAnimation a in anims)
        {
            a.Play(true);
        }


        dieParticle.transform.position = transform.position;
        dieParticle.Play();

        // A new best needs a strictly larger truncated distance, so a stored 120 and a distance of
        // 120.7 is not one. GameObject.Find only returns active objects, so the named buttons must
        // be active here.
        if (PlayerPrefs.HasKey("Score"))
        {
            if (PlayerPrefs.GetInt("Score") < (int)distance)
            {
                SoundEffectsScript.instance.PlayCelebration();
                PlayerPrefs.SetInt("Score", (int)distance);
                GameObject.Find("BTN_WatchAd").SetActive(false);
                print("test");
            }
            else
            {
                SoundEffectsScript.instance.PlayDead();
                GameObject.Find("ICO_NewHighscore").SetActive(false);
                GameObject.Find("BTN_Share Android").SetActive(false);
                GameObject.Find("BTN_WatchAd").SetActive(false);

            }
        }
        else
        {
            SoundEffectsScript.instance.PlayCelebration();

            PlayerPrefs.SetInt("Score", (int)distance);
            GameObject.Find("BTN_WatchAd").SetActive(false);
        }
        
        PlayerPrefs.Save();
        // Gravity is global and Hang may have inverted it, so it is reset before the next run.
        Physics2D.gravity = new Vector2(0, -10);
        Debug.LogError(distance);
        //show score

        HighScore.instance.score.text = PlayerPrefs.GetInt("Score", (int)distance).ToString();

        // Score was saved above, so the default argument is not used here.
        GooglePlayController.instance.SaveLeadboard(PlayerPrefs.GetInt("Score", (int)distance));

        score.GetComponent<UILabel>().text = ((int)distance).ToString();
        highScore.GetComponent<UILabel>().text = PlayerPrefs.GetInt("Score").ToString();

        // Disabling stops Update and FixedUpdate before the deferred Destroy takes effect at the
        // end of the frame.
        enabled = false;
        Destroy(gameObject);

    }

    /// <summary>
    /// Casts 0.6-unit rays up, down, left and right from the centre; a side counts only when its
    /// hit collider is tagged Segment, and that side's run particle plays while it does.
    /// </summary>
    public void castRaycasts()
    {


        cellingRaycast = Physics2D.Raycast(transform.position, Vector2.up, 0.6f);

        if (cellingRaycast.collider != null&&cellingRaycast.collider.tag=="Segment")
        {
            collideCelling = true;
            runParticleTop.Play();
        }
        else
        {
            collideCelling = false;
            runParticleTop.Stop();
        }

        floorRaycast = Physics2D.Raycast(transform.position, -Vector2.up, 0.6f);

        if (floorRaycast.collider != null && floorRaycast.collider.tag == "Segment")
        {
            collideFloor = true;
            runParticleBot.Play();
        }
        else
        {
            runParticleBot.Stop();
            collideFloor = false;
        }

        leftRaycast = Physics2D.Raycast(transform.position, -Vector2.right, 0.6f);

        if (leftRaycast.collider != null && leftRaycast.collider.tag == "Segment")
        {
            runParticleLeft.Play();
            collideLeft = true;
        }
        else
        {
            runParticleLeft.Stop();
            collideLeft = false;
        }

        rightRaycast = Physics2D.Raycast(transform.position, Vector2.right, 0.6f);

        if (rightRaycast.collider != null && rightRaycast.collider.tag == "Segment")
        {
            runParticleRight.Play();
            collideRight = true;
        }
        else
        {
            runParticleRight.Stop();
            collideRight = false;
        }




        // colliding blocks the air jump in Update.
        if (collideRight || collideLeft|| collideCelling|| collideFloor)
        {
            colliding = true;
        }
        else
        {
            colliding = false;
        }


    }

    /// <summary>
    /// Zeroing vertical speed first makes the jump height independent of the current rise or fall.
    /// </summary>
    public void Jump()
    {
        SoundEffectsScript.instance.PlayUnStick();
        rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x, 0);
        jumpParticle.Play();
        jumpParticleBot.Play();
        rigidbody2d.AddForce(Vector2.up * jumpForce);
        playerState = states.jumped;
        anim.SetTrigger("Jump");
    }

    public void DoubleJump()
    {
        SoundEffectsScript.instance.PlayJelly();
        doubleJumpParticle.Play();
        rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x, 0);
        rigidbody2d.AddForce(Vector2.up * jumpForce*1.1f);
        playerState = states.doubleJump;
        anim.SetTrigger("Jump");
    }

    /// <summary>
    /// Zeroes all velocity and pushes right, away from a left wall; the wallJump state keeps
    /// FixedUpdate from overwriting that push.
    /// </summary>
    public void LeftWallJump()
    {
        SoundEffectsScript.instance.PlayUnStick();
        jumpParticle.Play();
        playerState = states.doubleJump;
        rigidbody2d.velocity = Vector2.zero;
        rigidbody2d.AddForce(Vector2.right * dashForce);
        rigidbody2d.AddForce(Vector2.up * jumpForce*1.2f);
        playerState = states.wallJump;
        anim.SetTrigger("Jump");
    }

    public void RightWallJump()
    {
        SoundEffectsScript.instance.PlayUnStick();
        jumpParticle.Play();
        rigidbody2d.velocity = Vector2.zero;
        rigidbody2d.AddForce(Vector2.right * -dashForce);
        rigidbody2d.AddForce(Vector2.up * jumpForce*1.2f);
        playerState = states.wallJump;
        anim.SetTrigger("Jump");
    }

    public void LeftWallGlide()
    {
        rigidbody2d.velocity = Vector2.zero;
        rigidbody2d.AddForce(Vector2.right * dashForce);
        playerState = states.wallJump;
    }

    public void RightWallGlide()
    {
        rigidbody2d.velocity = Vector2.zero;
        rigidbody2d.AddForce(Vector2.right * -dashForce);
        playerState = states.wallJump;
    }

    /// <summary>
    /// Reverses global gravity to +10 so the body presses against the ceiling; every Rigidbody2D in
    /// the scene feels this.
    /// </summary>
    public void Hang()
    {
        SoundEffectsScript.instance.PlayStick();
        jumpParticleTop.Play();
        stickTimer = 0;
        Physics2D.gravity = new Vector2(0, 10);
        playerState = states.hanging;
    }

    /// <summary>
    /// The falling state keeps Hang from firing again while the ceiling is still touched.
    /// </summary>
    public void Fall()
    {
        SoundEffectsScript.instance.PlayUnStick();
        jumpParticleTop.Play();
        Physics2D.gravity = new Vector2(0, -10);
        playerState = states.falling;
    }

    /// <summary>
    /// Goes straight up with no sideways push; wallSlide keeps FixedUpdate from adding horizontal
    /// speed.
    /// </summary>
    public void WallJump()
    {
        SoundEffectsScript.instance.PlayJelly();
        rigidbody2d.velocity = Vector2.zero;
        rigidbody2d.AddForce(Vector2.up * jumpForce*1.3f);
        playerState = states.wallSlide;

    }






    // Update is called once per frame
    void Update()
    {
        // These flags are still last frame's, since castRaycasts runs further down.
        if (collideLeft)
        {
            transform.localScale = Vector3.one * -1;
        }
        else
        {
            transform.localScale = Vector3.one;
        }

        // Caps speed at 20 in any direction: (15, 15), about 21.2 long, becomes about (14.14,
        // 14.14).
        rigidbody2d.velocity = Vector2.ClampMagnitude(rigidbody2d.velocity, 20);

        //Activates particles if the player is not bouncing
        if (collideCelling || collideFloor)
        {
            runParticle.enableEmission = true;
        }else
        {
            runParticle.enableEmission = false;
        }

        // With zero horizontal speed the body moves 0.01 times gravity against it: 0.1 units up
        // per frame under (0, -10), or 0.1 down while hanging under (0, 10).
        if(rigidbody2d.velocity.x==0)
        {
            if(playerState != states.wallSlide)
            {
                transform.Translate(-Vector2.up * 0.01f * Physics2D.gravity.y);
            }
            if(playerState == states.wallSlide&&!collideLeft&&!collideRight)
            {
                if (collideFloor||collideCelling)
                {
                    transform.Translate(-Vector2.up * 0.01f * Physics2D.gravity.y);
                }
            }
        }

        //activates raycasts to check for contacts
        castRaycasts();

       
        stickTimer += 1 * Time.deltaTime;


        // Sliding down a wall uses gravity scale 1, a fifth of the usual 5.
        if(       (collideLeft || collideRight)&&    rigidbody2d.velocity.y<0 )
        {
            rigidbody2d.gravityScale = 1;
        }else
        {
            rigidbody2d.gravityScale = 5;
        }

        //set animator Floatable

        anim.SetFloat("Vertical", rigidbody2d.velocity.y);


        //anim set triggers
        if (collideLeft)
        {
            anim.SetBool("LeftWallHit", true);
        }else
        {
            anim.SetBool("LeftWallHit", false);
        }

        if(collideFloor)
        {
            anim.SetBool("GroundHit", true);
        }else
        {
            anim.SetBool("GroundHit", false);
        }

        if (collideCelling)
        {
            anim.SetBool("CellingHit", true);
        }
        else
        {
            anim.SetBool("CellingHit", false);
        }

        if(collideRight)
        {
            anim.SetBool("RightWallHit", true);
        }else
        {
            anim.SetBool("RightWallHit", false);
        }


        //Action based on collisions status
        // One air jump until a surface is touched again, which changes the state.
        if (InputScript.Clicked()&&!colliding&&playerState!=states.doubleJump)
        {
            DoubleJump();
        }

        if(collideCelling&&playerState != states.hanging&&playerState!=states.falling)
        {
            Hang();
        }

        if (InputScript.Clicked()&&playerState==states.hanging)
        {
            // Dropping from the ceiling adds a downward push of half jumpForce, 250 by default.
            Fall();
            rigidbody2d.AddForce(Vector2.up*-jumpForce * 0.5f);
        }       

        

        if(!collideCelling&&playerState==states.hanging)
        {
            Fall();
        }

        if(collideCelling)
        {
            if(collideLeft||collideRight)
            {
                Fall();
            }
        }



        //Wall-Slide-Jump Movement
        if (InputScript.Clicked() && collideLeft && !collideFloor)
        {
            // Wall jumps need no floor; with a floor, the checks below choose Jump or WallJump.
            LeftWallJump();
        }

        if (InputScript.Clicked() && collideRight && !collideFloor)
        {
            RightWallJump();
        }


        //Normal Jump Movement
        if (InputScript.Clicked() && !collideLeft && !collideRight&& collideFloor)
        {
            Jump();
        }

        // This runs after the clicks above, so a wall jump taken this frame still ends in
        // wallSlide while the contact flags hold.
        if(collideLeft||collideRight)
        {
            playerState = states.wallSlide;
        }

        if(InputScript.Clicked()&&collideLeft&&collideFloor)
        {
            Jump();


        }

        if (InputScript.Clicked() && collideRight && collideFloor)
        {

            WallJump();
        }

        

        // Normal gravity returns whenever the ceiling is not touched, so the inverted gravity
        // lasts only while hanging.
        if(!collideCelling)
        {
            Physics2D.gravity = new Vector2(0, -10);
        }

      

    }

    void FixedUpdate()
    {
        // The wall states are left alone so the sideways force of a wall jump or glide survives.
        if (playerState != states.wallJump && playerState != states.wallSlide)
        {
            rigidbody2d.velocity = new Vector2(linearVelocity, rigidbody2d.velocity.y);
        }
    }
}
