/*
 * Connects two tank caps with a tube. Each end holding this script joints itself to a cap's
 * rigidbody, and the main piece moves fluid between the caps of its ends T1 and T2 every frame.
 * Fluid flows from the higher end's cap into the lower one, scaled by their height difference and
 * the smaller valve. While the cursor is locked, an end re-attaches when its joint loses its body
 * and detaches when its joint is gone. Storing hides the tube and parents the pieces under the
 * main one.
 */
using UnityEngine;
using System.Collections.Generic;
public class tubescript : MonoBehaviour {
	public bool isMain;
	public float breakForce;
	public Vector3 connectAnchor;
	public bool isAttached;
	public float attachedTime;
	public Rigidbody RB;
	public Collider C;
	public GameObject Graphic;
	public List<tubescript> tubes;
	public tankcapscript cap;
	public tubescript T1;
	public tubescript T2;
	public ConfigurableJoint J;
	public pickupable mainPickupable;
	void Start () {
		foreach (tubescript T in tubes){
			Physics.IgnoreCollision(C, T.C);
		}
	}
	void Update () {
		// AddJoint makes joints unbreakable; breakForce applies only from 0.5 seconds after
		// attaching.
		if (Time.time - attachedTime >= 0.5f && J != null){
			J.breakForce = breakForce;
		}
		if (isAttached && mainscript.M.crsrLocked){
			if (J != null){
				if (J.connectedBody == null && cap != null){
					ReAttach();
				}
			}
			else{
				// An attached end without a joint, such as one whose joint broke and was removed,
				// is detached.
				Detach();
			}
		}
		if (isMain && T1.isAttached && T2.isAttached){
			// Speed is 0 at a height difference of minTubeVerticalHeight and 1 at
			// maxTubeVerticalHeight, clamped. Example: min 0, max 2 and ends 0.5 apart give 0.25.
			float speed = Mathf.InverseLerp(mainscript.M.minTubeVerticalHeight, mainscript.M.maxTubeVerticalHeight, Mathf.Abs(T1.transform.position.y - T2.transform.position.y));
			// Fill's first cap receives fluid, so the higher end is the source.
			if (T1.transform.position.y > T2.transform.position.y){
				Fill(T2.cap, T1.cap, speed);
			}
			else{
				Fill(T1.cap, T2.cap, speed);
			}
		}
	}
	public void Fill(tankcapscript cap1, tankcapscript cap2, float vspeed){
		// For example, valves 1 and 0.5 at 60 fps and speed 1 move 0.5 × 1/60 × 0.125 ≈ 0.00104
		// per frame.
		float fillammount = Mathf.Min(cap1.valve, cap2.valve) * Time.deltaTime * 0.125f * vspeed;
		if (cap1.Tank.F.C < cap1.Tank.F.maxC && cap2.Tank.F.C > 0 && fillammount > 0){
			float c1 = cap1.Tank.F.C;
			cap1.Tank.F.mix(cap2.Tank.F, fillammount);
			// The source loses exactly what the target gained, which can be less than fillammount.
			cap2.Tank.F.C -= cap1.Tank.F.C - c1;
			cap1.Filling();
			cap1.PlayFillSound();
			cap1.Tank.Upd();
			cap2.Tank.Upd();
		}
	}
	public void TryAttach(tankcapscript pcap){
		// A cap already held by either end is ignored. Otherwise the nearer free end takes it,
		// falling back to the other end; when both ends are attached, nothing happens.
		if (T1.cap == pcap || T2.cap == pcap){
			return;
		}
		float f1 = (T1.transform.position - pcap.transform.position).sqrMagnitude;
		float f2 = (T2.transform.position - pcap.transform.position).sqrMagnitude;
		if (f1 < f2){
			if (!T1.isAttached){
				T1.Attach(pcap);
			}
			else if (!T2.isAttached){
				T2.Attach(pcap);
			}
		}
		else{
			if (!T2.isAttached){
				T2.Attach(pcap);
			}
			else if (!T1.isAttached){
				T1.Attach(pcap);
			}
		}
	}
	public void Attach(tankcapscript pcap){
		cap = pcap;
		isAttached = true;
		// The end is snapped to the cap first because AddJoint computes connectedAnchor from this
		// position.
		transform.position = pcap.transform.position;
		transform.rotation = pcap.transform.rotation;
		AddJoint(pcap);
	}
	public void Detach(){
		cap = null;
		isAttached = false;
		if (J != null){
			Destroy(J);
		}
	}
	public void AddJoint(tankcapscript pcap){
		attachedTime = Time.time;
		// Linear motion is locked and rotation free, so the end pivots at connectAnchor on the
		// cap's root Rigidbody.
		J = gameObject.AddComponent<ConfigurableJoint>();
		J.autoConfigureConnectedAnchor = false;
		J.anchor = connectAnchor;
		J.connectedBody = pcap.transform.root.GetComponent<Rigidbody>();
		J.angularXMotion = ConfigurableJointMotion.Free;
		J.angularYMotion = ConfigurableJointMotion.Free;
		J.angularZMotion = ConfigurableJointMotion.Free;
		J.xMotion = ConfigurableJointMotion.Locked;
		J.yMotion = ConfigurableJointMotion.Locked;
		J.zMotion = ConfigurableJointMotion.Locked;
		J.projectionMode = JointProjectionMode.PositionAndRotation;
		J.enablePreprocessing = false;
		J.enableCollision = false;
		J.connectedAnchor = J.connectedBody.transform.InverseTransformPoint(transform.position);
		J.breakForce = Mathf.Infinity;
	}
	/// <summary>
	/// Rebuilds the joint to the same cap.
	/// </summary>
	public void ReAttach(){
		tankcapscript lastCap = cap;
		Detach();
		Attach(lastCap);
	}
	void OnCollisionEnter(Collision collision){
		// Collisions between this collider and layer 11 objects are switched off after the first
		// contact.
		if (collision.gameObject.layer == 11){
			Physics.IgnoreCollision(collision.collider, C);
		}
	}
	void OnDestroy(){
		for (int i = 0; i < tubes.Count; i++){
			if (tubes[i] != null){
				Destroy(tubes[i].gameObject);
			}
		}
		Destroy(Graphic);
	}
	public void Store(int slot){
		// Each piece's pickupable gets slot, which UnStore resets to 0, and both ends drop their
		// caps.
		Graphic.SetActive(false);
		foreach (tubescript T in tubes){
			T.mainPickupable.inIninventory = slot;
			T.transform.parent = transform;
		}
		T1.Detach();
		T2.Detach();
	}
	public void UnStore(){
		Graphic.SetActive(true);
		foreach (tubescript T in tubes){
			T.mainPickupable.inIninventory = 0;
			T.transform.parent = null;
		}
	}
}
