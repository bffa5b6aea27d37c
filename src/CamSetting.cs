using UnityEngine;

/// <summary>
/// Sets per-layer culling distances; layers 11 to 14 vanish beyond 25, 45, 65 and 85 units.
/// </summary>
public class CamSetting : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Unity requires 32 entries, one per layer; 0 means the camera's far plane is used.
        float[] distance = new float[32];
        distance[11] = 25;
        distance[12] = 45;
        distance[13] = 65;
        distance[14] = 85;
        GetComponent<Camera>().layerCullDistances = distance;
    }
}
