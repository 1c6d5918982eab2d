/*
 * Keeps availableCovers as a list of objects with the cover tag. It is filled once after 0.2
 * seconds and then rebuilt every 0.2 seconds from a line-of-sight test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerFieldOfView : MonoBehaviour
{
    public string coverTag = "Cover";
    public List<GameObject> availableCovers;
    void Start()
    {
        availableCovers= new List<GameObject>();
        StartCoroutine(FOVRoutine());
    }

    IEnumerator FOVRoutine()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        yield return wait;
        GameObject[] covers = GameObject.FindGameObjectsWithTag(coverTag);
        foreach (GameObject cover in covers)
        {
            availableCovers.Add(cover);
        }
        while (true)
        {
            yield return wait;
            FieldOfViewCheck();
        }
    }

    /// <summary>
    /// Casts a ray from this object toward each cover, with unlimited range and all layers. A cover
    /// is listed when the ray hits nothing or first hits an object not tagged Cover; it is left out
    /// when the first hit is tagged Cover, including the cover itself.
    /// </summary>
    void FieldOfViewCheck()
    {
        availableCovers.Clear();
        GameObject[] covers = GameObject.FindGameObjectsWithTag(coverTag);
        foreach(GameObject cover in covers)
        {
            if (cover == null)
            {
                Debug.LogWarning("Cover object is null!");
                continue;
            }

            if (Physics.Raycast(transform.position, cover.transform.position - transform.position, out RaycastHit hit) && hit.transform.CompareTag("Cover"))
            {
                availableCovers.Remove(cover);
            }
            else
            {
                availableCovers.Add(cover);
            }
        }
        
        
    }
}
