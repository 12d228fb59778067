/*
 * Each frame, turns this object to face the way the main camera looks, keeping world up.
 */
using UnityEngine;

public class FaceMainCamera : MonoBehaviour
{
    private void Update()
    {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Vector3.up);
    }
}
