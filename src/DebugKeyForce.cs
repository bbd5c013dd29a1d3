/*
 * Each physics step pushes this object's Rigidbody along the indicator's forward axis with a
 * steady force of stregth.
 */
using UnityEngine;

// Test run force controls
public class DebugKeyForce : MonoBehaviour
{
    [SerializeField] private Transform forceIndicator = null;

    [SerializeField] private float stregth = 1000;

    private void FixedUpdate()
    {
        Rigidbody rig = GetComponent<Rigidbody>();
        rig.AddForce(forceIndicator.transform.forward * stregth, ForceMode.Force);
    }
}
