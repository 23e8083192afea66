using UnityEngine;

/// <summary>
/// On the main camera. Each frame it moves smoothly towards a point behind and above the target.
/// </summary>
public class CamSmoothFollow : MonoBehaviour {

    public Transform target;
    public float distance = 8;
    public float height = 3;
    public float smooth = 4;

    void Update ()
    {
        if (!target)
            return;
        Vector3 wanted = target.position - target.forward * distance + new Vector3(0, height, 0);
        transform.position = Vector3.Lerp(transform.position, wanted, smooth * Time.deltaTime);
    }
}
