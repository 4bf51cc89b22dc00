/*
 * Turns keyboard and mouse input into Rigidbody velocity for walking, jumping, dashing, sliding
 * and ground slams, and into yaw. Update first runs MovementManaging. While PlayerManager's hp is
 * above 0, it then runs ground detection and the dash, slide and slam handlers in that order, so
 * each sees this frame's isGrounded. oldPos is stored last and gives the next frame's movement
 * direction. Dash and slam spend stamina on the shared PlayerManager. Slam shockwaves push
 * rigidbodies, and on enemy contact they report score through AddScore.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovementController : MonoBehaviour
{
    public Rigidbody rigid;

    /// <summary>
    /// Set by GroundDetection; it gates jumping and sliding and ends a slam.
    /// </summary>
    [HideInInspector] public bool isGrounded = true;

    [SerializeField] CapsuleCollider collider;

    [SerializeField] GameObject dashParticle;

    [SerializeField] Transform playerTransform;

    [SerializeField] float jumpForce;
    [SerializeField] float speed;

    [SerializeField] PlayerManager manager;

    [SerializeField] GameObject slamPrefab;

    [SerializeField] Animator anim;

    [SerializeField] Transform feetPos;

    [SerializeField] AudioSource footSounds;
    [SerializeField] AudioSource slideSoundSource;
    [SerializeField] AudioSource dashSoundSource;
    [SerializeField] AudioSource fallingSoundSource;

    [SerializeField] AudioClip slamSound;
    [SerializeField] AudioClip jumpSound;
    [SerializeField] AudioClip landingSound;
    [SerializeField] AudioClip footStepSound;

    [HideInInspector] public Vector3 wallPoint;

    bool isDashing;
    bool isSliding;
    bool isSlaming;

    /// <summary>
    /// Refilled to 2 whenever the feet touch ground.
    /// </summary>
    int wallJumpCharge = 2;

    [HideInInspector] public bool isWalled;

    /// <summary>
    /// Grows while the player touches a wall. It lerps the per-frame velocity damping from 0.8
    /// toward 1, where 1 means no damping.
    /// </summary>
    float wallStickTimer;

    float dashTimer;

    /// <summary>
    /// Position at the end of the last Update; the difference from it gives the dash and slide
    /// direction.
    /// </summary>
    Vector3 oldPos;

    /// <summary>
    /// Horizontal direction shared by dash and slide. Neither can start while the other is active.
    /// </summary>
    Vector3 dashDir;
    
    void Start()
    {
        // Locks and hides the cursor at start; PauseManager frees it while paused.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        wallPoint = Vector3.zero;

        

    }

    void Update()
    {
        MovementManaging();

        if(manager.hp > 0)
        {
            // Volume and pitch follow downward speed, and Lerp clamps its input. Rising gives 0,
            // −7.5 gives 0.5, and −15 or faster gives 1.
            fallingSoundSource.volume = Mathf.Lerp(0, 1, rigid.velocity.y / -15f);

            fallingSoundSource.pitch = Mathf.Lerp(0, 1, rigid.velocity.y / -15f);

            GroundDetection();

            DashManager();

            SlideManager();

            SlamManager();

            playerRotation();

            if (isSliding || isSlaming || isDashing)
            {
                dashParticle.SetActive(true);
            }
            else
            {
                dashParticle.SetActive(false);
            }
        }
        else
        {
            fallingSoundSource.volume = 0;
            fallingSoundSource.pitch = 1;
        }

        
        // Stored even while dead, so the next direction sample covers only one frame.
        oldPos = transform.position;
    }

    void GroundDetection()
    {
        // Everything except the Room and Player layers counts as ground.
        int layerMask = 1 << LayerMask.NameToLayer("Room") | 1 << LayerMask.NameToLayer("Player");
        layerMask = ~layerMask;


        // Uses a sphere at the feet with 80% of the capsule radius. Any overlap means grounded,
        // and the landing sound plays only on the airborne-to-grounded transition.
        if (Physics.OverlapSphere(feetPos.position, collider.radius * 0.8f, layerMask).Length != 0)
        {
            wallJumpCharge = 2;

            if(isGrounded == false)
            {
                isGrounded = true;

                footSounds.clip = landingSound;
                footSounds.pitch = 1;
                footSounds.Play();
            }
        }
        else
        {
            isGrounded = false;
        }
        
    }

    void MovementManaging()
    {
        if(Input.GetKeyDown(KeyCode.Space) && isGrounded && manager.hp > 0)
        {
            rigid.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);

            footSounds.clip = jumpSound;
            footSounds.pitch = 1;
            footSounds.Play();
        }

        // Walking overwrites horizontal velocity from the axes each frame but keeps vertical
        // velocity, so gravity and jumps still act. Dash, slide and slam set velocity themselves.
        if(isDashing == false && isSliding == false && !isSlaming)
        {
            if(manager.hp > 0)
            {
                rigid.velocity = new Vector3(0, rigid.velocity.y, 0) + transform.forward * Input.GetAxis("Vertical") * speed + transform.right * Input.GetAxis("Horizontal") * speed;

                // A new footstep with random pitch starts only after the previous sound has ended.
                if (!footSounds.isPlaying && (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) && isGrounded)
                {
                    footSounds.clip = footStepSound;

                    footSounds.pitch = Random.Range(0.9f, 1.1f);

                    footSounds.Play();
                }
            }
            
        }
        else if(isSlaming)
        {
            // A slam forces a straight drop at 200 units per second until landing.
            rigid.velocity = new Vector3(0, -200, 0);
        }
    }

    void DashManager()
    {
        // A dash costs 33 stamina and lasts 0.1 s at four times walk speed. It follows last
        // frame's movement flattened to the horizontal, or the facing direction when standing
        // still.
        if (Input.GetKeyDown(KeyCode.LeftShift) && manager.stamina >= 33 && !isDashing && !isSliding)
        {
            dashDir = (transform.position - oldPos).normalized;

            if(dashDir.x == 0 && dashDir.z == 0)
            {
                dashDir = transform.forward.normalized;
            }

            isDashing = true;
            dashDir.y = 0;

            dashTimer = 0.1f;

            manager.stamina -= 33;

            dashSoundSource.Play();
        }
        else if (isDashing == true)
        {
            // Overwrites all velocity, vertical included, for the dash's duration.
            rigid.velocity = dashDir * speed * 4f;

            dashTimer -= Time.deltaTime;

            if (dashTimer <= 0)
            {
                isDashing = false;
                dashDir = Vector3.zero;
            }
        }
    }

    void SlideManager()
    {
        // Set before this frame's changes, so the animator sees last frame's slide state.
        anim.SetBool("IsSliding", isSliding);

        // Left Control on the ground starts a slide; in the air the same key is handled by
        // SlamManager.
        if (Input.GetKeyDown(KeyCode.LeftControl) && !isDashing && !isSliding && isGrounded)
        {
            dashDir = (transform.position - oldPos).normalized;

            if (dashDir.x == 0 && dashDir.z == 0)
            {
                dashDir = transform.forward.normalized;
            }

            dashDir.y = 0;

            
            isSliding = true;
        }

        if (isSliding == true)
        {
            // A slide moves at twice walk speed and keeps vertical velocity.
            rigid.velocity = new Vector3(dashDir.x * (speed * 2), rigid.velocity.y, dashDir.z * (speed * 2));
        }

        // Releasing Control, or slowing to 0.1 speed or less, ends the slide.
        if (Input.GetKeyUp(KeyCode.LeftControl) || rigid.velocity.magnitude <= 0.1f)
        {
            isSliding = false;
        }

        if (isSliding && !slideSoundSource.isPlaying && isGrounded)
        {
            slideSoundSource.Play();
        }
        else if(slideSoundSource.isPlaying && (!isSliding || !isGrounded))
        {
            slideSoundSource.Stop();
        }
    }

    void SlamManager()
    {
        // Control pressed in the air starts a slam; isSlaming is cleared on the first grounded
        // frame.
        if (Input.GetKeyDown(KeyCode.LeftControl) && !isDashing && !isGrounded)
        {
            isSlaming = true;
        }

        if (isGrounded)
        {
            if (isSlaming)
            {
                isSlaming = false;

                // The shockwave fires only if Control is still held on landing and at least 66
                // stamina remains. It reaches every collider within radius 4.
                if (Input.GetKey(KeyCode.LeftControl) && manager.stamina >= 66)
                {
                    manager.stamina -= 66;

                    Collider[] hitColliders = Physics.OverlapSphere(transform.position, 4);

                    GameObject temp = Instantiate(slamPrefab, transform.position, transform.rotation);

                    footSounds.clip = slamSound;

                    footSounds.pitch = 1;
                    footSounds.Play();
                    footSounds.loop = false;

                    Destroy(temp, 3);

                    List<EnemyManager> touchedEnemy = new List<EnemyManager>();

                    foreach (Collider c in hitColliders)
                    {
                        EnemyManager enemyTouched = c.gameObject.GetComponentInParent<EnemyManager>();

                        Rigidbody touchedRig = c.gameObject.GetComponent<Rigidbody>();

                        DestructibleEnvironement destrWall = c.GetComponent<DestructibleEnvironement>();

                        Vector3 direction = (c.transform.position - transform.position).normalized;

                        if(enemyTouched != null && !touchedEnemy.Contains(enemyTouched))
                        {
                            touchedEnemy.Add(enemyTouched);
                        }

                        if (touchedRig != null)
                        {
                            // Any rigidbody in range gets an outward impulse of 1000.
                            touchedRig.AddForce(direction * 1000, ForceMode.Impulse);
                        }

                        if (destrWall != null)
                        {
                            // Destructible pieces are removed outright.
                            Destroy(destrWall.gameObject);
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Yaw turns playerTransform only while the manager component is enabled. PlayerManager applies
    /// pitch to the camera.
    /// </summary>
    void playerRotation()
    {
        if (manager.enabled == true)
        {
            playerTransform.Rotate(0, Input.GetAxis("Mouse X") * Time.deltaTime * PlayerPrefs.GetFloat("Mouse Sensi", 100), 0);
        }
    }

    /// <summary>
    /// While falling, casts a 0.6-long ray from half a unit above the feet along the input
    /// direction. A hit marks the player as walled: velocity is damped, and Space pushes away from
    /// the hit point. Each wall jump adds 1 to wallStickTimer, which ends the damping.
    /// </summary>
    void WallJumpManager()
    {
        Debug.Log(isWalled);

        if (rigid.velocity.y < 0f)
        {
            Vector3 direction = transform.forward * Input.GetAxis("Vertical") + (transform.right * Input.GetAxis("Horizontal")).normalized;

            Ray wallRay = new Ray(feetPos.position + Vector3.up * 0.5f, direction);

            isWalled = Physics.Raycast(wallRay, out RaycastHit nearestPoint, 0.6f);

            if (isWalled)
            {
                wallPoint = nearestPoint.point;
            }
        }

        if (isWalled)
        {
            rigid.velocity *= Mathf.Lerp(0.8f, 1, wallStickTimer);

            wallStickTimer += Time.deltaTime / 5f;

            if (Input.GetKeyDown(KeyCode.Space) && manager.hp > 0 && !isGrounded)
            {
                Vector3 direction = (transform.position - wallPoint).normalized;

                rigid.AddForce(direction * jumpForce, ForceMode.Impulse);

                wallStickTimer += 1f;
            }
        }
        else
        {
            wallStickTimer = 0;
        }
    }

    /// <summary>
    /// A slam that hits an enemy with Control held and 66 stamina triggers a weaker shockwave, with
    /// impulse 40 instead of 1000. Each distinct EnemyManager within radius 4 is bumped once and,
    /// if givePoints is set, adds 30 points labelled Shockwave.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.gameObject.GetComponent<EnemyManager>() != null && isSlaming == true && Input.GetKey(KeyCode.LeftControl) && manager.stamina >= 66)
        {
            manager.stamina -= 66;

            Collider[] hitColliders = Physics.OverlapSphere(transform.position, 4);

            Destroy(Instantiate(slamPrefab, transform.position, transform.rotation), 3);

            // An enemy with several colliders lands in the list only once, so it is bumped and
            // scored only once.
            List<EnemyManager> touchedEnemy = new List<EnemyManager>();

            foreach (Collider c in hitColliders)
            {
                EnemyManager enemyTouched = c.gameObject.GetComponentInParent<EnemyManager>();

                Rigidbody touchedRig = c.gameObject.GetComponent<Rigidbody>();

                Vector3 direction = (c.transform.position - transform.position).normalized;

                if (enemyTouched != null && !touchedEnemy.Contains(enemyTouched))
                {
                    touchedEnemy.Add(enemyTouched);
                }

                if (touchedRig != null)
                {
                    touchedRig.AddForce(direction * 40, ForceMode.Impulse);
                }
            }

            foreach (EnemyManager ennemy in touchedEnemy)
            {
                ennemy.Bump();

                float points = 30;

                List<string> scoreString = new List<string>();
                scoreString.Add("Shockwave\n");

                if (ennemy.givePoints)
                {
                    manager.AddScore(scoreString, points);
                }
            }
        }
    }

    /// <summary>
    /// Editor gizmos for the ground sphere and, in red, the wall ray.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(feetPos.position, collider.radius * 0.8f);


        Vector3 direction = transform.forward * Input.GetAxis("Vertical") + (transform.right * Input.GetAxis("Horizontal")).normalized;
        Gizmos.color = Color.red;
        Gizmos.DrawLine(feetPos.position + Vector3.up * 0.5f, feetPos.position + Vector3.up * 0.5f + direction * 0.6f);
    }

    
}
