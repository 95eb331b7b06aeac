/*
 * Moves this object across world X and Z from the Horizontal and Vertical input axes, then sets
 * its height to sit height units above the ground found by a downward ray.
 */
using UnityEngine;

namespace GarviFen.GrassShader
{
    public class SimpleMover : MonoBehaviour
    {
        public float speed = 5;
        public float height = 0.5f;
        public LayerMask rayCastLayers;

        void Update()
        {
            transform.position += speed * Vector3.right * Input.GetAxis("Horizontal") * Time.deltaTime;
            transform.position += speed * Vector3.forward * Input.GetAxis("Vertical") * Time.deltaTime;


            RaycastHit hit;
            // The ray starts 1000 units up so ground above the object is still found; with no hit,
            // y falls back to height above zero.
            if (Physics.Raycast(new Ray(transform.position + Vector3.up * 1000, Vector3.down), out hit, Mathf.Infinity, rayCastLayers))
            {
                Vector3 newPos = transform.position;
                newPos.y = hit.point.y + height;
                transform.position = newPos;
            }
            else
            {
                Vector3 newPos = transform.position;
                newPos.y = height;
                transform.position = newPos;
            }
        }
    }

}
