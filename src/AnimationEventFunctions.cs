/*
 * Hides two hit-trail objects found by name at start, then lets animation events show or hide one
 * of them by a side string.
 */
using UnityEngine;

public class AnimationEventFunctions : MonoBehaviour
{
    GameObject leftTrail;
    GameObject rightTrail;
    // Start is called before the first frame update
    void Start()
    {
        leftTrail = GameObject.Find("HitTrailLeft");
        rightTrail = GameObject.Find("HitTrailRight");

        leftTrail.SetActive(false);
        rightTrail.SetActive(false);
    }

    public void EnableTrail(string side)
    {
        // Any value other than exactly "left", null included, selects the right trail.
        if (side == "left")
        {
            leftTrail.SetActive(true);
        }
        else
        {
            rightTrail.SetActive(true);
        }
    }

    public void DisableTrail(string side)
    {
        if (side == "left")
        {
            leftTrail.SetActive(false);
        }
        else
        {
            rightTrail.SetActive(false);
        }
    }
}
