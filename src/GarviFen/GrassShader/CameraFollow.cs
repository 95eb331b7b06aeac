/*
 * Each frame keeps this object followHeight units above the follow target; with no target it takes
 * the main camera's transform and skips moving for that frame.
 */
using UnityEngine;

namespace GarviFen.GrassShader
{
    [AddComponentMenu("GarviFen/Camera Follow")]
    public class CameraFollow : MonoBehaviour
    {

        public Transform follow;
        public float followHeight = 20;

        void Update()
        {

            if (follow == null)
            {
                follow = Camera.main.transform;
                return;
            }

            transform.position = follow.position + Vector3.up * followHeight;
        }
    }

}
