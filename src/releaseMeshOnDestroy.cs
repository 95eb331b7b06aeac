/*
 * Destroys the object's mesh asset immediately along with the object.
 */
using UnityEngine;

public class releaseMeshOnDestroy : MonoBehaviour
{
    private void OnDestroy()
    {
        DestroyImmediate(GetComponent<MeshFilter>().sharedMesh, true);
    }
}
