using UnityEngine;

public class CanvasLookatCamera : MonoBehaviour
{
    Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named "Main Camera" with a Camera component in the scene.
        cam = GameObject.Find("Main Camera").GetComponent<Camera>();   
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(cam.transform);
        // LookAt points +Z at the camera; turning 180° makes the UI face the camera so its text is
        // not mirrored.
        transform.Rotate(Vector3.up, 180);
    }
}
