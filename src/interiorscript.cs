/*
 * Computes a value from 0 to 1 for an interior. Each door's contribution is summed, the parent
 * interior's value can be added weighted by the connecting door, and the total is divided by the
 * door count. The result is then optionally capped.
 */
using UnityEngine;
using System.Collections.Generic;


public class interiorscript : MonoBehaviour
{
	public bool invert;
	public int minDoorToMax;
	public float maxAtengedes;
	public interiorscript parent;
	public List<usablescript> doors;
	public List<partslotscript> doorSlots;
	public bool removableDoor;
	public usablescript parentDoor;
	public partslotscript parentDoorSlot;
	public bool useValue;
	public float value;
	float allDoors;

	public float GetValue(){
		return GetValue(true);
	}
	public float GetValue(interiorscript p){
		// If p is this interior's own parent, the parent is not consulted again. This stops two
		// interiors that name each other as parent from recursing forever.
		if(p == parent){
			return GetValue(false);
		}
		return GetValue(true);
	}
	public float GetValue(bool useParent){
		float v = 0;
		allDoors = 0;
		if(removableDoor){
			allDoors = doorSlots.Count;
			foreach(partslotscript s in doorSlots){
				if(s.part != null){
					if(s.part.p.usable != null){
						// Each door adds its value times 2, capped at 1, so a door at 0.5 or more
						// counts in full. An empty slot, or a part with no usable, also adds 1.
						v+= Mathf.Clamp(s.part.p.usable.GetValue()*2,0,1);
					}else{
						v++;
					}
				}else{
					v++;
				}
			}
		}else{
			allDoors = doors.Count;
			foreach(usablescript d in doors){
				v+= Mathf.Clamp(d.GetValue()*2,0,1);
			}
		}
		if(useParent && parent != null){
			float parentDoorClosed = 1;
			if(removableDoor){
				if(parentDoorSlot.part != null){
					if(parentDoorSlot.part.p.usable != null){
						parentDoorClosed = Mathf.Clamp(parentDoorSlot.part.p.usable.GetValue()*2,0,1);
					}else{
						parentDoorClosed = 1;
					}
				}else{
					parentDoorClosed = 1;
				}
			}else if(parentDoor != null){
				parentDoorClosed = Mathf.Clamp(parentDoor.GetValue()*2,0,1);
			}else{
				parentDoorClosed = 1;
			}
			// The parent's value is scaled by the connecting door. For example, a parent value of
			// 0.8 through a door at 0.25 adds 0.8 × 0.5 = 0.4.
			v+=parent.GetValue(this)*parentDoorClosed;
		}
		// Once v reaches a nonzero minDoorToMax, the result is 1 without any division by the door
		// count.
		if(minDoorToMax==0 || v < minDoorToMax){
			float r = 0;
			// The door count is clamped to at least 1 before dividing. For example, v = 1 with two
			// doors gives 0.5, and any excess from the parent is clamped to 1.
			r = Mathf.InverseLerp(0,Mathf.Clamp(allDoors,1,100),v);
			if(maxAtengedes!=0){
				return Mathf.Clamp(r,0,maxAtengedes);
			}else{
				return r;
			}
		}else{
			if(maxAtengedes!=0){
				return Mathf.Clamp(1,0,maxAtengedes);
			}else{
				return 1;
			}
		}
	}

	
}
