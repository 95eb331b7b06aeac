using UnityEngine; //alap

public class ladderscript : MonoBehaviour {
	public Transform T;
	public Collider Col;
	public float speed;

	private void OnTriggerStay(Collider c) {
		// Layer 12 bodies refill the player's ladder countdown (ladderV) and claim this ladder if
		// none is held; the first ladder entered keeps the claim. The climbing speed is this
		// ladder's speed, read by fpscontroller.LadderMove.
		if (c.gameObject.layer == 12) {
			mainscript.M.player.ladderV = 5;
			if (mainscript.M.player.TLadder == null) {
				mainscript.M.player.TLadder = this;
			}
		} else {
			// Other colliders stop colliding with the ladder, so only the layer 12 body interacts
			// with it.
			Physics.IgnoreCollision(c, Col);
		}
	}
}
