/*
 * Destroys its own GameObject in non-debug builds, so it only lives in development builds.
 */
using UnityEngine;

public class DebugMode : MonoBehaviour
{
    void Awake()
    {
        if (!Debug.isDebugBuild)
        {
            Destroy(this.gameObject);
            return;
        }
    }

    void Update()
    {
        if (!Debug.isDebugBuild)
            return;
    }
}
