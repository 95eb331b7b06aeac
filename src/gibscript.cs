/*
 * Handles short-lived debris. A main object passes its scale to its children, releases them and
 * destroys itself. Other objects are removed by distance from the player or after a lifetime, and
 * their colliders are switched off shortly before removal.
 */
using UnityEngine;
using System.Collections.Generic;

public class gibscript : MonoBehaviour {
	
	public Rigidbody[] RBs;
	public List<Transform> ts;
	public bool gibMain;
	public bool distance;
	public float life;
	public float life2;
	public float startTime;
	public bool colsOff;
	mainscript m;
	

	void Start(){
		m = mainscript.M;
		startTime = Time.time;
		// life2 is the point where colliders switch off. For example, with life 10 the colliders
		// turn off at 9.5 seconds and the object is destroyed at 10.
		life2 = life*0.95f;
		if(gibMain){
			transform.DetachChildren();
			for(int i=0;i<ts.Count;i++){
				ts[i].localScale = transform.localScale;
			}
			Destroy(gameObject);
		}
	}

	void Update(){
		if(distance){
			// In distance mode, life is a distance in world units rather than seconds.
			if(Vector3.Distance(m.player.transform.position,transform.position)>=life){
				Destroy(gameObject);
			}
		}else{
			if(colsOff){
				if(Time.time - startTime >= life){
					Destroy(gameObject);
				}
			}else{
				if(Time.time - startTime >= life2){
					foreach(Collider c in GetComponentsInChildren<Collider>()){
						c.enabled = false;
					}
					colsOff = true;
				}
			}
		}
		
	}

}
