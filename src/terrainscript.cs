/*
 * Copies filter1's mesh to filter2 once filter1 has one, then disables itself.
 */
using UnityEngine;

public class terrainscript : MonoBehaviour {

	public MeshFilter filter1;
	public MeshFilter filter2;
	
	void Update () {
		if (filter1.sharedMesh != null) {
			filter2.mesh = filter1.mesh;
			enabled = false;
		}
	}
}
