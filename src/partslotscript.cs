/*
 * Holds one part at a time. Craft attaches a partscript by parenting its T under this slot's T,
 * storing and removing its rigidbody and recording it in the save data, and UnCraft reverses each
 * of these steps. FStart runs once from the first Update and installs any part that was assigned
 * beforehand. CanCraft decides which parts fit by comparing the maintipus and tipus strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class partslotscript : MonoBehaviour {
	public bool fixDt;
	public Vector3 VfixDt;

	public bool fixDtR;
	public Vector3 VfixDtR;

    public int id;
    public tosaveitemscript tosaveitem;
    [System.Serializable]
	public class saveclass:saveloadmanagerscript.saveclass{
		public int id;
		public partscript.saveclass part;
	}
	public partslotscript.saveclass save;

	bool bstart=true;
	public pickupable pick;
	public bool cantCraft;
	public bool cantUnCraft;

	public GameObject InstalledG;
	/// <summary>
	/// InstalledG is shown when a part is installed and hidden when the slot is empty; inverse
	/// swaps the two cases.
	/// </summary>
	public bool inverse;

	public partscript part;

	public Transform T;
	public Transform DT;
	void Update(){
		if (bstart) {
			bstart = false;
			FStart ();
		}
	}

	public List<mainscript.partstuff> S;
	public bool disableCollidersOnCraft;
	public string[] maintipus;
	public string[] tipus;


	public void FStart(){
		
		if (T == null) {
			T = transform;
		}

		if (part != null) {
			if (!part.started) {
				part.FStart ();
			}
			Craft (part);
		} else {
			if (InstalledG != null) {
				InstalledG.SetActive (inverse);
			}
		}
	}


	public void Craft(partscript p){
		Craft (p, true);
	}
	public void Craft(partscript p,bool placeAtSlot){
		
		if (InstalledG != null) {
			InstalledG.SetActive (!inverse);
		}
		// The rigidbody settings are kept in RBStore so UnCraft can rebuild the body after it is
		// destroyed here, which lets the part follow the slot.
		if (p.p.RB != null) {
			p.p.RBs = new mainscript.RBStore (p.p.RB);
			Destroy (p.p.RB);
		}


		if (placeAtSlot) {
			if (p.T != null) {
				p.T.parent = T;
				p.transform.parent=p.T;
			} else {
				p.T = p.transform;
				p.transform.parent = T;
			}
			p.T.position = T.position;
			p.T.rotation = T.rotation;
		}
		p.p.crafted = true;

		p.slot = this;

		part = p;
		p.p.Crafted ();

        if (tosaveitem != null)
        {
            // The save entry with this slot's id receives the part's save data; UnCraft sets it
            // back to null.
            foreach (partslotscript.saveclass slotSave in tosaveitem.item.c.partslots)
            {
                if (slotSave.id == id)
                {
                    slotSave.part = p.tosaveitem.item.c.part;
                    break;
                }
            }
        }




		// Colliders of the part, and of parts in its own slots, are switched off here and back on
		// in UnCraft.
		if (disableCollidersOnCraft) {
			foreach (layerScript L in p.p.cols) {
				L.GetComponent<Collider> ().enabled = false;
			}
			foreach (partslotscript pp in p.p.slots) {
				if ((pp != null)&&(pp.part != null)) {
					foreach (layerScript L in pp.part.p.cols) {
						L.GetComponent<Collider> ().enabled = false;
					}
				}
			}
		}
	}

	public void UnCraft(){
		
		if (InstalledG != null) {
			InstalledG.SetActive (inverse);
		}

		if (disableCollidersOnCraft) {
			foreach (layerScript L in part.p.cols) {
				L.GetComponent<Collider> ().enabled = true;
			}
			foreach (partslotscript pp in part.p.slots) {
				if ((pp != null)&&(pp.part != null)) {
					foreach (layerScript L in pp.part.p.cols) {
						L.GetComponent<Collider> ().enabled = true;
					}
				}
			}
		}


		// The detached part is placed at DT if set; fixDt then moves it to an offset from the
		// slot, and fixDtR sets its rotation.
		part.T.parent = null;
		if (DT != null) {
			part.T.position = DT.position;
			part.T.rotation = DT.rotation;
		}
		if (fixDt) {
			part.T.position = T.position+VfixDt;
		}

		if (fixDtR) {
			part.T.eulerAngles = VfixDtR;
		}

		// When T is separate from the part, the hierarchy is turned back so that T is once more a
		// child of the part.
		if (part.T != part.transform) {
			part.transform.parent = null;
			part.T.parent = part.transform;
		}
		part.p.RB=part.p.RBs.AddRB (part.p.gameObject);
		part.p.crafted = false;
		part.p.resetLayer ();
		part.slot = null;
		part.p.Crafted ();
		// part is cleared last, because every step above reads it.
		part = null;


		if (tosaveitem != null) {
			foreach (partslotscript.saveclass slotSave in tosaveitem.item.c.partslots)
			{
				if (slotSave.id == id) {
					slotSave.part = null;
					break;
				}
			}
		}
	}

	public bool CanCraft(partscript PP){
		if (part != null) {
			return false;
		}
		bool CC = false;
		// maintipus passes if either list is empty or the two share a string, and a shared tipus
		// string is still required after that. For example, a slot with no maintipus and tipus
		// {"a"} accepts any part that lists "a".
		if (maintipus.Length < 1 || PP.maintipus.Length < 1) {
			CC = true;
		} else {
			foreach (string MT in maintipus) {
				foreach (string PMT in PP.maintipus) {
					if (MT == PMT) {
						CC = true;
					}
				}
			}
		}
		if (CC) {
			foreach (string T in tipus) {
				foreach (string PT in PP.tipus) {
					if (T == PT) {
						return true;
					}
				}
			}
		}
		return false;
	}
}
