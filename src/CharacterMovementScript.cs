/*
 * Moves the player's CharacterController from axis input, then runs a fixed chain of steps from
 * Update: sprint, stance, climb, cover, gravity, ground check, animation, crouch-button timing,
 * carrying and aim-target placement. The steps share flags such as isCrouching, isCrawling,
 * isSprinting, isGrounded and canFall, plus movementSpeed, so a later step can override an earlier
 * one within the same frame. A separate PlayerBody object holds the Animator and the visible
 * facing, and it is snapped to this object's position at the end of each frame. playerCamera reads
 * the stance and movement flags from here, and its isAiming in turn gates sprinting and body
 * turning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterMovementScript : MonoBehaviour
{
    [Header("Speed Options")] public float walkSpeed = 6;
    public float sprintSpeed = 10;
    public float crouchSpeed = 3;
    public float crawlingSpeed = 2;
    /// <summary>
    /// Current horizontal speed. Sprint, then Crouch, then Crawl set it each frame, so the last of
    /// these that applies wins.
    /// </summary>
    private float movementSpeed;
    private Vector3 movement;
    public float gravity = -9.81f;
    /// <summary>
    /// Vertical velocity in units per second. Gravity integrates it and it is kept between frames;
    /// it is not updated while canFall is false.
    /// </summary>
    private float verticalVelocity;
    /// <summary>
    /// Cleared while in cover and during a short pause after a climb. Gravity does nothing while it
    /// is false.
    /// </summary>
    private bool canFall = true;

    [Header("Stand, Crouch, Crawl Options")]
    float standingHeight = 1.9f;
    float crouchingHeight = 1f;
    Vector3 standingCenter = new Vector3(0f, 1f, 0f);
    Vector3 crouchingCenter = new Vector3(0, 0.6f, 0);
    Vector3 crawlingCenter = new Vector3(0, 0.4f, 0);
    float timeToCrawl = 0.3f;

    [Header("Player Checks")] [HideInInspector] public bool isMoving;
    [HideInInspector] public bool isCrouching, isCrawling;
    bool isSprinting;
    bool isGrounded;
    bool canClimb;
    bool canCover;
    bool isInCover;
    bool isClimbing;
    public bool carryingBody;
    float crawlingHeight = 0.6f;
    float groundCheckRadius = 0.5f;
    /// <summary>
    /// Seconds the Crouch button has been held without a break; it resets to zero on any frame the
    /// button is up.
    /// </summary>
    float pressAmount;

    [Header("Referances")] 
    CharacterController characterController;
    GameObject PlayerBody;
    Animator animator; 
    playerCamera cam;
    GameObject GroundCheck;
    
    [Header("Layers and Distances")]
    public LayerMask groundLayer;
    GameObject interactTransform;
    public float climbDistance;
    public LayerMask climbLayer;
    Coroutine GravityCoroutine;
    public float coverDistance;
    public LayerMask coverLayer;
    public Ray climbRay;
    Transform respawnPoint;
    public Ray interactRay;
    public Transform carryBody;
    GameObject currentBodyCarried;

    private float vertical;
    public GameObject target;

    /// <summary>
    /// Each tagged object must exist when Start runs, because the results are dereferenced
    /// directly.
    /// </summary>
    void Start()
    {
        PlayerBody = GameObject.FindWithTag("PlayerBody");
        animator = PlayerBody.GetComponent<Animator>();
        characterController = GetComponent<CharacterController>();
        cam = GameObject.FindWithTag("MainCamera").GetComponent<playerCamera>();
        GroundCheck = GameObject.FindWithTag("GroundCheck");
        interactTransform = GameObject.FindWithTag("interect");
        target = GameObject.FindWithTag("EnemyAimTarget");
        movementSpeed = walkSpeed;
    }
    void Update()
    {
        Walk();
        Sprint();
        Crouch();
        Crawl();
        Climb();
        Cover();
        Gravity();
        Grounded();
        Animate();
        HoldButton();
        Interact();
        Target();
        Bugs();
        
    }

    void Walk()
    {
        float horizontal = Input.GetAxis("Horizontal");
        if(!isInCover) vertical = Input.GetAxis("Vertical");
        if(isInCover) vertical = 0;
    
        // The move is built on this object's right and forward, which playerCamera turns toward
        // the camera's yaw. Normalizing makes any nonzero input, diagonal or partial, move at the
        // full movementSpeed; with walkSpeed 6 the magnitude is 6.
        movement = (transform.right * horizontal + transform.forward * vertical).normalized;
        movement *= movementSpeed;
        characterController.Move(movement * Time.deltaTime);

        if(movement.magnitude >= 0.1f)
        {
            if (!cam.isAiming)
            {
                // Atan2(x, z) gives the world yaw of the move, with 0 along +Z and 90 along +X.
                // The visible body faces the walking direction unless the player is aiming or in
                // cover.
                float targetAngle = Mathf.Atan2(movement.x, movement.z) * Mathf.Rad2Deg;
                Quaternion targetRotation = Quaternion.Euler(0, targetAngle, 0);
                if (!isInCover)
                {
                    PlayerBody.transform.rotation = targetRotation;
                }
            }
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }
    }

    void Sprint()
    {
        // A sprint starts only while moving, not crouching and not aiming. It ends when movement
        // stops or the button is released, which restores walkSpeed.
        if(Input.GetButton("Sprint") && isMoving && isSprinting == false && isCrouching == false && cam.isAiming == false)
        {
            isSprinting = true;
            movementSpeed = sprintSpeed;
        }
        if(isSprinting)
        {
            if(!isMoving || !Input.GetButton("Sprint"))
            {
                isSprinting = false;
                movementSpeed = walkSpeed;
            }
        }
    }

    void Crouch()
    {
        // The crouched capsule is applied only while grounded. The standing capsule below is
        // restored whether or not the player is grounded.
        if(isCrouching && isGrounded)
        {
            characterController.height = crouchingHeight;
            characterController.center = crouchingCenter;
            animator.SetBool("isMoving", false);
            animator.SetBool("isSprinting", false);
        }
        if(!isCrouching && !isCrawling)
        {
            characterController.height = standingHeight;
            characterController.center = standingCenter;
        }
        if(isCrouching && !isCrawling)
        {
            movementSpeed = crouchSpeed;
        }
        // Falls back to walking speed when no stance or sprint applies, which also undoes
        // crouchSpeed after the player leaves a crouch.
        if(!isCrouching && !isSprinting && !isCrawling)
        {
            movementSpeed = walkSpeed;
        }
    }

    void Crawl()
    {
        if(isCrawling && isGrounded)
        {
            characterController.height = crawlingHeight;
            characterController.center = crawlingCenter;
            animator.SetBool("isMoving", false);
            animator.SetBool("isSprinting", false);
        }
        // Runs after Crouch, so crawlingSpeed replaces any speed set there. HoldButton turns
        // crawling on only together with crouching.
        if(isCrawling)
        {
            movementSpeed = crawlingSpeed;
        }
    }

    void Climb()
    {
        if (Input.GetButton("Jump") && isGrounded && !isClimbing)
        {
           
            climbRay = new Ray(interactTransform.transform.position, transform.forward);

            // Casts climbDistance along this object's facing from the interact point, against
            // climbLayer. Only a target with a BoxCollider is climbed, and the player is placed on
            // its top face.
            canClimb = Physics.Raycast(climbRay, out RaycastHit hit, climbDistance, climbLayer);
            if (canClimb && hit.transform.GetComponent<BoxCollider>())
            {
                Bounds bounds = hit.transform.GetComponent<BoxCollider>().bounds;

                Vector3 closestPoint = GetClosestPointOnUpperEdge(bounds, transform.position);
                // Stopping an earlier pause first keeps its pending canFall = true from ending the
                // new pause early.
                if (GravityCoroutine != null)
                {
                    StopCoroutine(GravityCoroutine);
                }

                GravityCoroutine = StartCoroutine(DisableGravity());

                transform.position = closestPoint;
            }
        }

      
    }

    /// <summary>
    /// Holds gravity off for 0.02 seconds, so Gravity, which runs later in this frame, does not
    /// pull the teleported player straight down.
    /// </summary>
    IEnumerator DisableGravity()
    {
        canFall = false;
        yield return new WaitForSeconds(0.02f);
        canFall = true;
    }

    /// <summary>
    /// Clamps the position into the box and lifts it to the top face. For a box from (0, 0, -1) to
    /// (2, 2, 1) and a player at (3, 0, 0), ClosestPoint gives (2, 0, 0) and the result is (2, 2,
    /// 0).
    /// </summary>
    Vector3 GetClosestPointOnUpperEdge(Bounds bounds, Vector3 playerPosition)
    {
        Vector3 closestPoint = bounds.ClosestPoint(playerPosition);
        closestPoint.y = bounds.max.y;
        return closestPoint;
    }

    void Cover()
    {
        // The cover ray runs every frame along the interact point's own forward, whereas the climb
        // and interact rays use this object's forward.
        canCover = Physics.Raycast(interactTransform.transform.position, interactTransform.transform.forward, out RaycastHit hit, coverDistance, coverLayer);

        // Pressing Cover while the ray hits flips both canFall and isInCover. While in cover, Walk
        // ignores forward input and stops turning the body.
        if(canCover && Input.GetButtonDown("Cover"))
        {
            canFall = !canFall;
            isInCover = !isInCover;
        }

        // Losing the cover hit takes the player out of cover and restores gravity.
        if(!canCover && !isClimbing)
        {
            isInCover = false;
            canFall = true;
        }

    }

    void Gravity()
    {
        if (canFall)
        {
            // While grounded and falling, velocity is reset to -2 so it does not keep growing. At
            // 60 fps the next line makes it about -2.16, and the frame's move is about -0.036
            // units.
            if (isGrounded && verticalVelocity < 0)
            {
                verticalVelocity = -2f;
            }

            verticalVelocity += gravity * Time.deltaTime;
            Vector3 verticalMov = new Vector3(0, verticalVelocity, 0);
            // This is a second Move call in the frame, after the horizontal one in Walk.
            characterController.Move(verticalMov * Time.deltaTime);
        }
    }

    void Grounded()
    {
        
        // Ground contact is a single downward ray, 0.5 units long, from the GroundCheck object
        // against groundLayer. DrawRay only shows it in the Scene view.
        isGrounded = Physics.Raycast(GroundCheck.transform.position, Vector3.down, groundCheckRadius, groundLayer);
        Debug.DrawRay(GroundCheck.transform.position, Vector3.down * groundCheckRadius, Color.white);
    }

    /// <summary>
    /// Copies the flags into the Animator's bools each frame. The Animator's isMoving is driven
    /// here only while standing; Crouch and Crawl clear isMoving and isSprinting while grounded in
    /// those stances.
    /// </summary>
    void Animate()
    {
        if(isMoving == true && isSprinting == false && isCrouching == false && isCrawling == false)
        {
            animator.SetBool("isMoving", true);
        }
        if (isMoving == false && isSprinting == false && isCrouching == false && isCrawling == false)
        {
            animator.SetBool("isMoving", false);
        }
        if(isMoving && isSprinting && isCrouching == false && cam.isAiming == false)
        {
            animator.SetBool("isSprinting", true);
        }
        if(isMoving && isSprinting == false && isCrouching == false)
        {
            animator.SetBool("isSprinting", false);
        }
        if(isCrouching == true)
        {
            animator.SetBool("isCrouching", true);
        }
        if(isCrouching == false)
        {
            animator.SetBool("isCrouching", false);
        }
        if(isCrouching == true && isMoving == true)
        {
            animator.SetBool("isCrouchWalking", true);
        }
        if(isCrouching == true && isMoving == false)
        {
            animator.SetBool("isCrouchWalking", false);
        }
        if(isCrouching == false)
        {
            animator.SetBool("isCrouchWalking", false);
        }
        if(isCrawling == true)
        {
            animator.SetBool("isCrawling", true);
        }
        if(isCrawling == false)
        {
            animator.SetBool("isCrawling", false);
        }
    }

    /// <summary>
    /// A tap toggles crouching, because on the press frame pressAmount is only that frame's
    /// deltaTime. Holding past timeToCrawl (0.3 s) starts crawling. A press while crawling fires
    /// both the toggle and the last block in the same frame, and the last block wins, so the player
    /// ends up crouched, not standing.
    /// </summary>
    void HoldButton()
    {
        if (Input.GetButton("Crouch"))
        {
            pressAmount += Time.deltaTime;
        }
        else
        {
            pressAmount = 0;
        }
        if (Input.GetButtonDown("Crouch") && pressAmount < timeToCrawl)
        {
            isCrouching = !isCrouching;
        }

        if (Input.GetButton("Crouch") && pressAmount > timeToCrawl && !isCrawling)
        {
            isCrawling = true;
            isCrouching = true;
        }

        if (Input.GetButtonDown("Crouch") && isCrawling == true)
        {
            isCrawling = false;
            isCrouching = true;
        }
    }

    void Interact()
    {
        // E drops a carried body where it is. Otherwise a 1-unit ray along this object's forward,
        // against all layers, picks up the first hit tagged Hostage or Corpse.
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (carryingBody)
            {
                carryingBody = false;
                currentBodyCarried = null;
            }
            else
            {
                interactRay = new Ray(interactTransform.transform.position, transform.forward);
                RaycastHit hit;
                if (Physics.Raycast(interactRay, out hit, 1))
                {
                    if (hit.transform.CompareTag("Hostage"))
                    {
                        carryingBody = true;
                        currentBodyCarried = hit.transform.gameObject;
                    }

                    if (hit.transform.CompareTag("Corpse"))
                    {
                        carryingBody = true;
                        currentBodyCarried = hit.transform.gameObject;
                    }
                }
            }
        }

        // The carried object follows the carryBody point through a direct position write each
        // frame.
        if (carryingBody && currentBodyCarried != null)
        {
            currentBodyCarried.transform.position = carryBody.position;
        }
    }

    /// <summary>
    /// Sets the EnemyAimTarget 0.8, 0.4 or 0.1 units above the player for standing, crouching and
    /// crawling. Turret and WallCamera cast their rays toward this object.
    /// </summary>
    void Target()
    {
        if (!isCrouching && !isCrawling)
        {
            target.transform.position = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
        }
        if (isCrouching && !isCrawling)
        {
            target.transform.position = new Vector3(transform.position.x, transform.position.y + 0.4f, transform.position.z);
        }
        if (isCrawling)
        {
            target.transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
        }
    }

    /// <summary>
    /// Keeps the visible body at the controller's position, since only this object is moved by the
    /// CharacterController.
    /// </summary>
    void Bugs()
    {
        PlayerBody.transform.position = transform.position;
    }
}
