/*
 * Maps a part's condition state, clamped to the range 0 to 4, onto wheel slip values between
 * global minimums and maximums. For example, state 2 gives the midpoint of each range.
 */
using UnityEngine;

public class gumiscript : MonoBehaviour {

	public partconditionscript pc;
	public float radius;
	public float slip1;
	public float slip2;

	public void Refresh(){
		slip1 = Mathf.Lerp(mainscript.M.WheelSlip1Min,mainscript.M.WheelSlip1Max,Mathf.InverseLerp(0,4,pc.state));
		slip2 = Mathf.Lerp(mainscript.M.WheelSlip2Min,mainscript.M.WheelSlip2Max,Mathf.InverseLerp(0,4,pc.state));
	}
}
