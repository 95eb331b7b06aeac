/*
 * Switches a light between a list of states with a fade. A switch request first drains energy to
 * zero, then changes the active state, then refills energy to one. After that the component
 * disables itself until the next request.
 */
using UnityEngine;
using System.Collections.Generic;

public class headlightscript : MonoBehaviour {
	public Material MOFF;
	public float energy;
	public float energyMove;
	public List<lightState> states;
	public int currentState;
	public int switchToState;

	[System.Serializable]
	public class lightState {
		public float intensity;
		public Light L;
		public Renderer R;
		public Material M;
	}


	public void SwitchState(){
		switchToState++;
		// Past the last state the index wraps to 0, so repeated calls cycle through every state.
		if(switchToState>=states.Count){
			switchToState = 0;
		}
		enabled = true;
	}
	public void SwitchState(int i){
		// A request for the state that is already pending or already current does nothing, so no
		// fade starts.
		if(i!=switchToState && i!=currentState){
			switchToState = i;
			enabled = true;
		}
	}
		
	void Start(){
		RefreshLights();
	}

	void Update () {
		if(switchToState!=currentState){
			if(energy>0){
				energy = Mathf.Clamp(energy - Time.deltaTime*energyMove,0,1);
				RefreshLights();
			}else{
				RefreshLights();
				// The state only changes once energy has reached zero, so the old light has faded
				// out fully first.
				currentState = switchToState;
			}
		}else{
			if(energy<1){
				energy = Mathf.Clamp(energy + Time.deltaTime*energyMove,0,1);
				RefreshLights();
			}else{
				RefreshLights();
				enabled = false;
			}
		}

	}

	public void RefreshLights(){
		for(int i = 0;i<states.Count;i++){
			if(i != currentState){
				// States with no Light are skipped entirely, so their renderer keeps whatever
				// material it had.
				if(states[i].L!=null){
					states[i].L.enabled = false;
					states[i].R.material = MOFF;
				}
			}
		}
		if(states[currentState].L!=null){
			states[currentState].L.enabled = true;
			states[currentState].L.intensity = states[currentState].intensity*energy;
			// The state's lit material is shown only while energy is above zero. If the state has
			// no material, MOFF is used instead.
			states[currentState].R.material = energy>0 ? (states[currentState].M != null ? states[currentState].M : MOFF) : MOFF;
		}
	}

}
