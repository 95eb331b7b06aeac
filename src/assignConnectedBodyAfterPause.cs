/*
 * Each frame, while its joint has no connected body, gives it T's rigidbody, or destroys its own
 * object once T no longer exists.
 */
using UnityEngine;

public class assignConnectedBodyAfterPause : MonoBehaviour
{
    public ConfigurableJoint J;
    public Transform T;

    private void Update()
    {
        if (J.connectedBody == null)
        {
            if (T == null)
            {
                Destroy(gameObject);
                return;
            }
            if (T.GetComponent<Rigidbody>() != null)
            {
                J.connectedBody = T.GetComponent<Rigidbody>();
            }
        }
    }
}
