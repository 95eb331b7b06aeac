/*
 * Marks an object as a part that can sit in a slot and finds the nearest slot that accepts it.
 * Scan gathers colliders on mainscript.M.scanLayer around the part, orders them nearest first and
 * returns the first partslotscript whose CanCraft allows this part.
 */
using UnityEngine;

public class partscript : MonoBehaviour {
    public tosaveitemscript tosaveitem;
    [System.Serializable]
	public class saveclass:saveloadmanagerscript.saveclass{
		
	}
	public partscript.saveclass save;

	public partslotscript slot;
	public pickupable p;
	public Transform T;

	public string[] maintipus;
	public string[] tipus;

	public bool started;
	void Start(){
		if (!started) {
			FStart ();
		}
	}
	public void FStart(){

		if (p == null && GetComponent<pickupable> () != null) {
			p = GetComponent<pickupable> ();
		}

		if (T == null) {
			T = transform;
		}

		if (!p.started) {
			p.FStart ();
		}
		started = true;

	}

	public float scanRadius=0;
	public Collider[] C;
	public partslotscript Scan(){
		// scanRadius multiplies the default radius, and zero means the default alone, so a value
		// of 2 doubles it.
		C = Physics.OverlapSphere (transform.position, scanRadius==0?mainscript.M.defScanRadius:mainscript.M.defScanRadius*scanRadius, mainscript.M.scanLayer);
		for (int i = 0; i <C.Length;i++){
			// A bubble sort by squared distance puts the nearest collider first.
			for (int j = 1; j < C.Length - i; j++) {
				if ((C [j].transform.position - transform.position).sqrMagnitude < (C [j - 1].transform.position - transform.position).sqrMagnitude) {
					Collider temp = C [j];
					C [j] = C [j-1];
					C [j - 1] = temp;
				}
			}
		}

		partslotscript t = null;
		foreach (Collider c in C) {
			if (c.GetComponent<partslotscript> () != null) {
				t = c.GetComponent<partslotscript> ();
				if (t.CanCraft(this)) {
					return t;
				}
			}
		}
		return null;
	}
}
