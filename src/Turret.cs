/*
 * Sweeps the turret's parent model while the shared GameManager.BaseAlerted is false, and counts
 * down a detection timer while it sees the player; reaching zero sets BaseAlerted, which every
 * turret and wall camera reads. Once the base is alerted, it turns toward the player when a ray
 * reaches them and fires hit-scan shots on a timer. Sight is decided only in the trigger
 * callbacks, which need a Player-tagged collider inside this trigger and a ray from the model
 * whose first hit is the player.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
    [SerializeField] float rotationSpeed = 25f;
    [SerializeField] float enemyDetectionTime = 5f;
    [Tooltip("Should be less than 180")]
    [SerializeField] float rotationA = 50f;
    [Tooltip("Should be more than 180")]
    [SerializeField] float rotationB = 220f;
    [SerializeField] float shootingRate = 1f;
    [SerializeField] int bulletDamage = 5;
    Collider camCollider;
    GameObject player;
    GameObject camModel;
    GameManager manager;
    public GameObject firePoint;
    bool canSeePlayer = false;
    float currentDetectionTime;
    bool rotateRight;
    float currentShootingRate;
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
        if (!manager.BaseAlerted)
        {
            Rotate();
            Detection();
        }

        else
        {
            CheckIfShouldRotate();
            Shoot();   
        }
    }

    /// <summary>
    /// Sweeps in yaw, where eulerAngles.y lies between 0 and 360. With rotationA 50 and rotationB
    /// 220, the model turns left from 50 through 0 down to 220 and then back, covering the 190
    /// degree arc that contains 0.
    /// </summary>
    void Rotate()
    {
        float rotateSpeed = rotationSpeed * Time.deltaTime;
        if(rotateRight)
        {
            camModel.transform.Rotate(0, rotateSpeed, 0);
        }
        else
        {
            camModel.transform.Rotate(0, -rotateSpeed, 0);
        }
        if(camModel.transform.eulerAngles.y >= rotationA && camModel.transform.eulerAngles.y <= 180)
        {
            rotateRight = false;
        }
        else if(camModel.transform.eulerAngles.y <= rotationB && camModel.transform.eulerAngles.y > 180)
        {
            rotateRight = true;
        }
    }

    /// <summary>
    /// Sight drains the timer, which is 5 seconds by default. Without sight it refills at the same
    /// rate while below the full value, so about 5 seconds of net sight are needed to alert the
    /// base.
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

    void RotateModel()
    {
        Vector3 lookDirection = (player.transform.position - camModel.transform.position).normalized;
        // Turns at six times rotationSpeed, 150 degrees per second by default, toward LookRotation
        // of the negated target direction, so the model's forward axis ends up pointing away from
        // the player.
        camModel.transform.rotation = Quaternion.RotateTowards(camModel.transform.rotation, Quaternion.LookRotation(-lookDirection),
                                                                rotationSpeed * 6 * Time.deltaTime);
    }

    void CheckIfShouldRotate()
    {
        Vector3 playerDirection = (player.transform.position - camModel.transform.position).normalized;
        RaycastHit hit;
        if (Physics.Raycast(camModel.transform.position, playerDirection, out hit) && hit.collider.CompareTag("Player"))
        {
            RotateModel();
        }
    }

    /// <summary>
    /// The first shot fires as soon as the player is seen, because currentShootingRate starts at 0.
    /// After that it waits shootingRate seconds, counted down only on frames with sight.
    /// </summary>
    void Shoot()
    {
        if(manager != null && canSeePlayer)
        {
            if(currentShootingRate <= 0) 
            {
                FireBullet();
                currentShootingRate = shootingRate;
            }
            else
            {
                currentShootingRate -= Time.deltaTime;
            }
            
        }
    }

    void FireBullet()
    {
        // The fire point turns only rotationSpeed times deltaTime degrees per shot, but the damage
        // ray goes straight at the target whatever that rotation is. A Player-tagged hit must
        // carry a Health component.
        Vector3 lookDirection = (player.transform.position - firePoint.transform.position).normalized;
        firePoint.transform.rotation = Quaternion.RotateTowards(firePoint.transform.rotation, Quaternion.LookRotation(lookDirection),
                                                            rotationSpeed * Time.deltaTime);
        RaycastHit hit;
        if(Physics.Raycast(firePoint.transform.position, player.transform.position - firePoint.transform.position, out hit))
        {
            if(hit.transform.CompareTag("Player"))
            {
                hit.transform.GetComponent<Health>().TakeDamage(bulletDamage);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            Vector3 playerDirection = (player.transform.position - camModel.transform.position).normalized;
            RaycastHit hit;
            if (Physics.Raycast(camModel.transform.position, playerDirection, out hit))
            {
                canSeePlayer = hit.collider.CompareTag("Player");
            }
            else
            {
                canSeePlayer = false;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canSeePlayer = false;
        }
    }
}
