/*
 * Drives the player's weapons. Each frame it refreshes the ammo text. While the camera reports
 * aiming, it shows the current weapon and crosshair, reads fire, reload and scroll input, and
 * tints the crosshair by what the muzzle points at; otherwise it hides both. Ammo and timing
 * values come from the active weapon's GunInfo, which is re-read every frame. A shot spends a
 * round, spawns a short-lived bullet, and applies damage and push through a separate ray cast from
 * the camera.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering;

public class PlayerShooting : MonoBehaviour
{

    //CrossHair
    public GameObject crossHair;

    // bullet counter
    public TextMeshProUGUI bulletCounter;

    /// <summary>
    /// Found in Start by the MainCamera tag; its isAiming flag picks the aim or free path every
    /// frame.
    /// </summary>
    private playerCamera cam;

    private GunInfo info;
    /// <summary>
    /// Seconds left before the next shot is allowed; only automatic fire sets it.
    /// </summary>
    private float currentShootingRate;

    // Weapon list    
    public GameObject[] weapons;
    private int currentWeaponIndex = 0;


    public bool onTarget = false;

    [HideInInspector]
    public bool infiniteAmmo;

    // Start is called before the first frame update
    void Start()
    {
        cam = GameObject.FindWithTag("MainCamera").GetComponent<playerCamera>();
        info = weapons[currentWeaponIndex].GetComponent<GunInfo>();
        SwitchWeapon(currentWeaponIndex);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateUI();
        
        if(cam.isAiming){
            HandleAim();
        }
        else{
            HandleFree();
        }
        // Runs after HandleInput, so on a frame where the weapon switches, HandleCross still uses
        // the previous weapon's fire point.
        info = weapons[currentWeaponIndex].GetComponent<GunInfo>();

        // Decrements only while positive, so it can end slightly below zero, which CanShoot
        // accepts.
        if (currentShootingRate > 0)
        {
            currentShootingRate -= Time.deltaTime;
        }
    }

    private void UpdateUI(){
       
        bulletCounter.SetText(info.totalAmmoCount.ToString() + "/" + info.ammoInMagazine.ToString());
    }

    private void HandleFree(){
        weapons[currentWeaponIndex].SetActive(false);
        crossHair.SetActive(false);
    }
    private void HandleAim(){

        crossHair.SetActive(true);
        weapons[currentWeaponIndex].SetActive(true);

        HandleInput();
        HandleCross();
    }

    private void HandleInput(){
        
        // With shootingMod off, each press fires once and no delay is set, so the firing speed is
        // bounded only by how fast the button is pressed.
        if(!info.shootingMod && Input.GetButtonDown("Fire1")){

            if(CanShoot()){
                ShootRay();
            } 
        }

        // Holding the button fires whenever the timer has expired; for example, a shootingRate of
        // 0.1 gives about ten shots per second.
        if(info.shootingMod && Input.GetButton("Fire1")){

            if(CanShoot()){
                ShootRay();
                currentShootingRate = info.shootingRate;

            }
        }

        if(Input.GetButtonDown("Reload")){

            if(CanReload()){
                Reload();
                
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0f) // forward
        {
            SwitchWeapon((currentWeaponIndex + 1) % weapons.Length);
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0f) // backwards
        {
            // Adding the length keeps the index non-negative; with 3 weapons at index 0: (0-1+3)%3
            // = 2.
            SwitchWeapon((currentWeaponIndex - 1 + weapons.Length) % weapons.Length);
        }

    }

    private void HandleCross(){
        Ray ray = new Ray(info.firePoint.position, info.firePoint.forward);

        // If the ray hits nothing, the crosshair keeps its last color.
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.transform.CompareTag("Enemy") || hit.transform.CompareTag("Bullet") || hit.transform.CompareTag("EnemyPart"))
            {
                crossHair.GetComponent<Image>().color = new Color32(255,135,135,255);
            }
            else
            {
                crossHair.GetComponent<Image>().color = new Color32(255,255,255,255);
            }
        }
    }

    private bool CanShoot(){
        return info.ammoInMagazine > 0 && currentShootingRate <= 0;
    }

    private bool CanReload()
    {   
        return info.ammoInMagazine != info.magazineSize && info.totalAmmoCount > 0;
    }

    private void Reload()
    {
        // Example: size 30, 12 loaded, 10 in reserve gives min(18,10)=10, so the magazine ends at
        // 22 and the reserve at 0.
        int taken = Mathf.Min(info.magazineSize - info.ammoInMagazine, info.totalAmmoCount);
        info.totalAmmoCount -= taken;
        info.ammoInMagazine += taken;
    }

    private void ShootRay(){
    // Infinite ammo skips only the decrement; CanShoot still needs a loaded round.
    if (!infiniteAmmo) {
        info.ammoInMagazine--;
    }
        // raycast
        Ray ray = new Ray(cam.transform.position, cam.transform.forward);
        // Damage is decided by this camera-center ray, not by where the spawned bullet flies.
        Debug.DrawRay(cam.transform.position, cam.transform.forward*100, Color.yellow);

        // bullet physics
        GameObject bullet = Instantiate(info.bulletPrefab, info.firePoint.position, transform.rotation);
        Destroy(bullet, 2f);
        bullet.GetComponent<Rigidbody>().AddForce(transform.forward * info.BulletSpeed, ForceMode.Impulse);

        // raycast for enemy hit
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.transform.CompareTag("Enemy") || hit.transform.CompareTag("EnemyPart"))
            {
                if(hit.transform.GetComponent<Enemy>() != null){
                    hit.transform.GetComponent<Enemy>().TakeDamage(info.BulletDamage);
                }else{
                   // Falls back to searching from the parent upward when the struck collider has
                   // no Enemy of its own.
                   hit.transform.parent.GetComponentInParent<Enemy>().TakeDamage(info.BulletDamage);

                }
                Debug.Log(hit.transform.name);
            }
            Rigidbody rb = hit.collider.GetComponent<Rigidbody>();
            if(rb != null){
                // The push follows the line from the player to the hit point.
                Vector3 forceDirection = hit.point - transform.position;
                rb.AddForce(forceDirection.normalized * info.BulletForce);
            }
        }
    }

    private void SwitchWeapon(int index){

        // The old weapon is deactivated before the new one is activated, so passing the current
        // index leaves that weapon active.
        weapons[currentWeaponIndex].SetActive(false);
        weapons[index].SetActive(true);
        currentWeaponIndex = index;
    }

}
