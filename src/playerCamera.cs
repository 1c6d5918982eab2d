/*
 * Orbits the camera around the player using accumulated mouse and stick input, eases into an aim
 * view while aiming, and then pulls the camera in front of anything between it and the player.
 * Update runs input, orbit, aim and collision in that order, so the collision step corrects
 * whichever position the previous two produced. The camera turns the Player-tagged object toward
 * its own yaw, which CharacterMovementScript uses as its movement frame.
 */
using UnityEngine;

public class playerCamera : MonoBehaviour
{
    [Header("Fov Options")] public float aimFov;
    public float tpsFov;
    
    [Header("Camera Options")]
    public float distance = 3f;
    public float sensitivity = 2f;
    public float rotationSpeed = 500f;
    /// <summary>
    /// Fraction of the remaining distance and rotation closed each frame in the aim view. At 0.1 a
    /// tenth is closed per frame, so the easing speed depends on frame rate.
    /// </summary>
    public float lampSpeed = 0.1f;
    Transform playerTransform;
    GameObject PlayerBody;

    float currentX, currentY;
    public bool isAiming;
    public bool isUsingController;
    [Header("Aim Camera Targets")]
    public Transform aimCamTarget;
    public Transform crouchAimCamTarget, crawlingAimCamTarget;

    [Header("Look Camera Targets")] public Transform lookCamTarget;
    public Transform crouchLookCamTarget, crawlLookCamTarget;
    
    [Header("Camera Collider")]
    Camera cameraComponent;
    CharacterMovementScript characterMovementScript;
    bool crouching;
    bool crawling;
    public LayerMask collisionLayer;
    public int maxCollisionDistance = 590;
    
    [Header("Enemy Cover")]
    public Renderer mat;
    public float hitDistance;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        cameraComponent = GetComponent<Camera>();
        PlayerBody = GameObject.FindWithTag("PlayerBody");
        playerTransform = GameObject.FindWithTag("Player").GetComponent<Transform>();
        characterMovementScript = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();
    }

    void Update()
    {
        TakeInput();
        TpsCamera();
        AimCamera();
        CameraCollision();
    }

    /// <summary>
    /// Yaw accumulates without limit, while pitch is held between -40 and 50 degrees. The stick's
    /// vertical axis is added and the mouse's is subtracted, so they move pitch in opposite senses.
    /// </summary>
    void TakeInput()
    {
        currentX += Input.GetAxis("Mouse X") * sensitivity;
        currentY -= Input.GetAxis("Mouse Y") * sensitivity;

        currentX += Input.GetAxis("LeftStickX") * sensitivity;
        currentY += Input.GetAxis("LeftStickY") * sensitivity;

        currentY = Mathf.Clamp(currentY, -40f, 50f);

        if(isUsingController)
        {
            // The trigger axis is rounded. Aiming starts once the axis rounds to -1 and stops only
            // when it rounds to 0; a value that rounds to 1 leaves the state unchanged.
            if (Mathf.Round(Input.GetAxisRaw("AimController")) < -.9f)
            {
                isAiming = true;

            }
            if (Mathf.Round(Input.GetAxisRaw("AimController")) == 0f)
            {
                isAiming = false;
            }
        }
        if (!isUsingController)
        {
            if (Input.GetButton("Aim"))
            {
                isAiming = true;
            }
            if (Input.GetButtonUp("Aim"))
            {
                isAiming = false;
            }
        }
        
        crouching = characterMovementScript.isCrouching;
        crawling = characterMovementScript.isCrawling;
    }

    /// <summary>
    /// Places the camera distance units behind the stance target along the orbit rotation. With
    /// distance 3, pitch 0 and yaw 90, rot * (0, 0, -3) is (-3, 0, 0). The camera always looks at
    /// the standing target, and while the player is moving it turns the player's yaw toward the
    /// camera's at rotationSpeed degrees per second.
    /// </summary>
    void TpsCamera()
    {
        if (!isAiming)
        {
            cameraComponent.fieldOfView = tpsFov;
            Vector3 dir = new Vector3(0, 0, -distance);
            Quaternion rot = Quaternion.Euler(currentY, currentX, 0);
            if (!crouching && !crawling)
            {
                transform.position = lookCamTarget.position + rot * dir;
            }

            if (crouching && !crawling)
            {
                transform.position = crouchLookCamTarget.position + rot * dir;
            }

            if (crouching && crawling)
            {
                transform.position = crawlLookCamTarget.position + rot * dir;
            }

            transform.LookAt(lookCamTarget.position);

            if(playerTransform && characterMovementScript.isMoving)
            {
                Quaternion targetRot = Quaternion.LookRotation(transform.forward);
                targetRot.eulerAngles = new Vector3(playerTransform.eulerAngles.x, targetRot.eulerAngles.y, playerTransform.eulerAngles.z);
                playerTransform.rotation = Quaternion.RotateTowards(playerTransform.rotation, targetRot, rotationSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// The camera eases toward the stance aim target. aimCamTarget's rotation is set after the
    /// camera lerps toward it, so the camera follows the previous frame's value. The player's yaw
    /// is set straight to currentX.
    /// </summary>
    void AimCamera()
    {
        if(isAiming)
        {
            cameraComponent.fieldOfView = aimFov;
            if (!crouching && !crawling)
            {
                transform.position = Vector3.Lerp(transform.position, aimCamTarget.position, lampSpeed);
            }
            if (crouching && !crawling)
            {
                transform.position = Vector3.Lerp(transform.position, crouchAimCamTarget.position, lampSpeed);
            }

            if (crouching && crawling)
            {
                transform.position = Vector3.Lerp(transform.position, crawlingAimCamTarget.position, lampSpeed);
            }
            transform.rotation = Quaternion.Lerp(transform.rotation, aimCamTarget.rotation, lampSpeed);
            aimCamTarget.rotation = Quaternion.Euler(currentY, playerTransform.eulerAngles.y, 0);
            playerTransform.rotation = Quaternion.Euler(0, currentX, 0);
            float newAngle = transform.eulerAngles.y;
            PlayerBody.transform.rotation = Quaternion.Euler(0, newAngle, 0);
        }
    }

    /// <summary>
    /// Casts from the player to the camera against collisionLayer and ignores triggers. Outside the
    /// aim view, a hit not tagged Hostage moves the camera 0.2 units horizontally past the hit
    /// point and 0.5 units up, and sets the dissolve value to 0.9 minus the hit distance: 0.4 at
    /// 0.5 units and -1.1 at 2 units. Otherwise the value is -0.1.
    /// </summary>
    void CameraCollision()
    {
        Vector3 cameraDirection = transform.position - playerTransform.position;
        float rayDistance = cameraDirection.magnitude;
        RaycastHit hit;
        if (Physics.Raycast(playerTransform.position, cameraDirection.normalized, out hit, rayDistance, collisionLayer, QueryTriggerInteraction.Ignore))
        {
            hitDistance = Vector3.Distance(playerTransform.position, hit.point);
            if(hit.collider != null && !isAiming && !hit.collider.gameObject.CompareTag("Hostage"))
            {
                if(hitDistance <= maxCollisionDistance) 
                {
                    transform.position = new Vector3(hit.point.x + cameraDirection.normalized.x * .2f, hit.point.y + .5f, hit.point.z + cameraDirection.normalized.z * .2f);
                    mat.material.SetFloat("_DissolveAmount", -hitDistance + .9f);
                }
            }
            else
            {
                mat.material.SetFloat("_DissolveAmount", -0.1f);
            }
        }

        else
        {
            hitDistance = 0;
            mat.material.SetFloat("_DissolveAmount", -0.1f);
        }
        
    }
}
