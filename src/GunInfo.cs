/*
 * Holds per-weapon settings for other scripts to read: firing mode, rate, ammo counts, damage,
 * bullet force and speed, fire point and prefab.
 */
using UnityEngine;

public class GunInfo : MonoBehaviour
{
    [Tooltip("True is full auto. False is semi auto")]
    public bool shootingMod;
    public float shootingRate;
    public int totalAmmoCount;
    public Transform firePoint;
    public int ammoInMagazine;
    public int magazineSize = 6;
    public int BulletDamage;
    public float BulletForce;
    public float BulletSpeed;
    public GameObject bulletPrefab;
   
}
