/*
 * Each LateUpdate, the camera eases toward target, or toward the midpoint of target and targetBis
 * when targetBis is set. The aim is clamped inside the min to max box on all three axes. The
 * orthographic size is also pulled toward targetOrthoSize, so a size written directly to the
 * camera drifts back.
 */
using UnityEngine;

public class ConstrainedCamera : MonoBehaviour
{
    public Transform target;
    public Transform targetBis;
    public Vector3 min;
    public Vector3 max;
    float smoothing = 5f;
    public float refSmoothing = 5f;
    public float refSmoothingBis = 10f;
    Camera cam;
    public float targetOrthoSize;
    // Use this for initialization
    void Start () {
        targetBis = null;
        cam = gameObject.GetComponent<Camera>();
        targetOrthoSize = cam.orthographicSize;
	}
	
    void LateUpdate()
    {
        Vector3 targetPos = target.position;
        if (targetBis != null)
        {
            targetPos = 0.5f * (target.position + targetBis.position);
            // Smoothing drifts toward refSmoothingBis or refSmoothing rather than jumping, so
            // switching targets changes speed gradually.
            smoothing = Mathf.Lerp(smoothing, refSmoothingBis, Time.deltaTime);
        }
        else
        {
            smoothing = Mathf.Lerp(smoothing, refSmoothing, Time.deltaTime);
        }
        targetPos.x = Mathf.Clamp(targetPos.x, min.x, max.x);
        targetPos.y = Mathf.Clamp(targetPos.y, min.y, max.y);
        targetPos.z = Mathf.Clamp(targetPos.z, min.z, max.z);
        // Example: with smoothing 5 and a 0.02 s frame, the camera closes 10% of the remaining
        // gap.
        transform.position = Vector3.Lerp(transform.position, targetPos, smoothing * Time.deltaTime);
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetOrthoSize, Time.deltaTime);
    }


}
