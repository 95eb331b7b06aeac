/*
 * Holds one recorded world position and the time it was created, serializable so Unity can store
 * it.
 */
using UnityEngine;

namespace GarviFen.GrassShader
{
    [System.Serializable]
    public struct TrailPoint
    {
        public Vector3 pos;
        public float creationTime;

        public TrailPoint(Vector3 pos, float creationTime)
        {
            this.pos = pos;
            this.creationTime = creationTime;
        }
    }
}
