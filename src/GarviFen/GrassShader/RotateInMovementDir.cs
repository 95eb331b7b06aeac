/*
 * Turns this object to face the way it moved horizontally since the previous frame, ignoring
 * vertical motion and any frame step no longer than movementThreshold.
 */
using UnityEngine;

namespace GarviFen.GrassShader
{
    public class RotateInMovementDir : MonoBehaviour
    {
        public float movementThreshold = 0.01f;

        private Vector3 lastPosition;

        void Start()
        {
            lastPosition = transform.position;
        }

        void LateUpdate()
        {
            Vector3 movementDirection = transform.position - lastPosition;
            movementDirection.y = 0;

            if (movementDirection.magnitude > movementThreshold)
            {
                transform.rotation = Quaternion.LookRotation(movementDirection.normalized);
            }

            // This is stored every frame, so motion slower than the threshold per frame never
            // turns the object.
            lastPosition = transform.position;
        }
    }

}
