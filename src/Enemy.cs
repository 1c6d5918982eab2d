/*
 * Tracks health from a serialized maximum set at Start; damage reaching zero or below retags the
 * object Corpse.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [SerializeField]
    int maxHealth;
    [HideInInspector]
    public int currentHealth;

    void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        if (currentHealth <= 0)
        {
            gameObject.tag = "Corpse";
        }
    }
}
