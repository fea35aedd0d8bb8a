/*
 * Keeps the object it sits on alive across scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoadScript : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }   
}
