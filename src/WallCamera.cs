/*
 * Sweeps a wall camera's parent model and sets the shared GameManager.BaseAlerted once the player
 * has been seen long enough. It uses the same timer rule as Turret but tests sight against a layer
 * mask, and it keeps sweeping after the alert.
 */
using UnityEngine;

public class WallCamera : MonoBehaviour
{
    [SerializeField] float rotationSpeed = 25f;
    [SerializeField] float aRotation = 45f;
    [SerializeField] float bRotation = 325f;
    [SerializeField] float enemyDetectionTime = 5f;
    Collider camCollider;
    GameObject player;
    GameObject camModel;
    GameManager manager;
    [SerializeField] bool canSeePlayer;
    [SerializeField] bool startRight;
    bool rotateRight;
    float camY;
    public LayerMask mask;
    public float currentDetectionTime;

    private void Start()
    {
        camCollider = GetComponent<Collider>();
        manager = GameObject.FindWithTag("Manager").GetComponent<GameManager>();
        player = GameObject.FindWithTag("EnemyAimTarget");
        camModel = transform.parent.gameObject;
        currentDetectionTime = enemyDetectionTime;
    }

    void Update()
    {
        RotateCamera();
        Detection();
    }


    /// <summary>
    /// camY is read before this frame's turn. With startRight, the sweep covers the arc through 0
    /// between aRotation and bRotation. Otherwise, with 45 and 325, it turns right at or below 45
    /// and left at or above 325, keeping its direction in between, so it sweeps the 280 degree arc
    /// through 180.
    /// </summary>
    void RotateCamera()
    {
        camY = camModel.transform.eulerAngles.y;
        float rotateSpeed = rotationSpeed * Time.deltaTime;
        if(rotateRight)
        {
            camModel.transform.Rotate(0, rotateSpeed, 0);
        }
        else
        {
            camModel.transform.Rotate(0, -rotateSpeed, 0);
        }
        if(startRight)
        {
            if (camY >= aRotation && camY <= 180)
            {
                rotateRight = false;
            }
            else if (camY <= bRotation && camY > 180)
            {
                rotateRight = true;
            }
        }
        else
        {
            if (camY <= aRotation)
            {
                rotateRight = true;
            }
            else if (camY >= bRotation)
            {
                rotateRight = false;
            }
        }
        }

        void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Vector3 playerDirection = (player.transform.position - camModel.transform.position).normalized;
            // Only colliders on mask can block or count, and sight needs the first masked hit to
            // be tagged Player.
            if (Physics.Raycast(camModel.transform.position, playerDirection, out RaycastHit hit, Mathf.Infinity, mask))
            {
                if (hit.collider.CompareTag("Player"))
                {
                    canSeePlayer = true;
                }
                else
                {
                    canSeePlayer = false;
                }
            }
            else
            {
                canSeePlayer = false;
            }
        }
    }



    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canSeePlayer = false;
        }
    }

    /// <summary>
    /// Once BaseAlerted is set, neither branch runs and the timer freezes.
    /// </summary>
    void Detection()
    {
        if (canSeePlayer && manager.BaseAlerted == false)
        {
            currentDetectionTime -= Time.deltaTime;
            if (currentDetectionTime <= 0)
            {
                manager.BaseAlerted = true;
            }
        }
        else if (!canSeePlayer && currentDetectionTime < enemyDetectionTime && manager.BaseAlerted == false)
        {
            currentDetectionTime += Time.deltaTime;
        }
    }
}
