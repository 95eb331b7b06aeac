/*
 * Every frame spins this object about its local axis at speed degrees per second.
 */
using UnityEngine;

namespace GarviFen.GrassShader
{
    public class RotateAxis : MonoBehaviour
    {

        public Vector3 axis = Vector3.forward;
        public float speed = 90;
        void Update()
        {
            transform.rotation *= Quaternion.AngleAxis(speed * Time.deltaTime, axis);
        }
    }

}
