using UnityEngine;
/*
 This script manages the behavior of all bus doors and their LED status indicators.
 It monitors user interactions (turning a "sign" or "open" switch) and then
 toggles visual indicators (using different emissive materials) to show the door state.
 When the door is toggled, it calls each door script’s Open()/Close() methods accordingly.
*/
public class busdoorscripts : MonoBehaviour {
	public busdoor[] doors;           // Each bus door (with its sign and open switches, LED renderers, etc.)
	public Material redON, redOFF, greenON, greenOFF;  // LED colors for indicators
	public bool changed, changed2;    // Flags used to update indicator states and door motion

	// Called each frame to update door/LED states based on user switches.
	void Update(){
		// Iterate over each door…
		foreach(busdoor b in doors){
			// Both flags are reset per door, so one door's switch changes never trigger another
			// door's motion or LED refresh.
			changed = false;
			changed2 = false;
			// Check each sign switch; if turned, mark the door as signed.
			foreach(usablescript u in b.Usign){
				if(u.turned){
					u.turned = false;
					b.Bsigned = true;
					changed = true;
				}
			}
			// Check each open switch; if turned, toggle the door open/closed.
			foreach(usablescript u in b.Uopen){
				// Several open switches turned in the same frame each toggle again, so two presses
				// cancel out.
				if(u.turned){
					u.turned = false;
					if(b.Bopened){
						b.Bopened = false;
					}else{
						// Opening clears the sign request, so after the door closes again the
						// indicators fall back to all off.
						b.Bopened = true;
						b.Bsigned = false;
					}
					changed = true;
					changed2 = true;
					// Once the door is toggled, detach the linked attachable (if attached) and forget it.
					if(b.detachIfOpen != null){
						if(b.detachIfOpen.attached){
							b.detachIfOpen.Detach();
						}
						b.detachIfOpen = null;
					}
				}
			}
			// If state changed, update the door animations and LED indicators.
			if(changed){
				// changed2 is set only by open switches; a sign switch alone refreshes LEDs
				// without moving door parts.
				if(changed2){
					if(b.Bopened){
						// Open all door parts.
						foreach(busdooropenscript d in b.doors)
							d.Open();
					}else{
						// Close all door parts.
						foreach(busdooropenscript d in b.doors)
							d.Close();
					}
				}
				// Door open: green indicators off, red indicators on.
				if(b.Bopened){
					// Open state takes priority over signed when choosing materials, since Bsigned
					// may still be true if set in the same frame.
					foreach(Renderer r in b.Rbs)
						r.material = greenOFF;
					foreach(Renderer r in b.Rbo)
						r.material = greenOFF;
					foreach(Renderer r in b.Rbc)
						r.material = redON;
				} else if(b.Bsigned){
					// Door closed but signed: green indicators on, red off.
					foreach(Renderer r in b.Rbs)
						r.material = greenON;
					foreach(Renderer r in b.Rbo)
						r.material = greenON;
					foreach(Renderer r in b.Rbc)
						r.material = redOFF;
				} else {
					// Default (door closed and unsigned): turn off all LED indicators.
					foreach(Renderer r in b.Rbs)
						r.material = greenOFF;
					foreach(Renderer r in b.Rbo)
						r.material = greenOFF;
					foreach(Renderer r in b.Rbc)
						r.material = redOFF;
				}
			}
		}
	}

	/// <summary>
	/// Serializable so each door's switches, renderers and parts can be assigned in the inspector.
	/// </summary>
	[System.Serializable]
	public class busdoor{
		public bool Bopened;           // Current door state: open/closed
		public bool Bsigned;           // True if door is “signed” (LED to indicate request)
		public usablescript[] Usign;   // Sign switches for the door
		public usablescript[] Uopen;   // Open switches for the door
		public Renderer[] Rbs;         // Green LED renderers for “sign”
		public Renderer[] Rbo;         // Green LED renderers for “open”
		public Renderer[] Rbc;         // Red LED renderers
		public busdooropenscript[] doors; // Door open/close scripts for each part of the door
		public attachablescript detachIfOpen; // Optional attachable to detach when the door is toggled
	}
}
