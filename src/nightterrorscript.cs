/*
 * Drives a creature that turns toward the player and slides after them along the ground, playing a
 * looping sound while it moves. Start chooses once between a calm form and an evil form and sets
 * the matching model, gib, speeds and sound range. It also squares the distance limits so upd can
 * compare them with squared magnitudes. Evil instances run upd from their own Update, while calm
 * ones are only added to mainscript.M.nightTerrors, and OnDestroy removes them again. An evil one
 * that gets close enough while moving kills the player through PlayerTooNear.
 */
using UnityEngine;

public class nightterrorscript : MonoBehaviour
{
	public float growth;
	mainscript m;
	public float heightDist=5;


	/// <summary>
	/// Adds growth to every axis of the local scale on each call, so repeated calls keep enlarging
	/// it evenly.
	/// </summary>
	public void GROW(){
		transform.localScale += Vector3.one * growth;
	}	
		
	public Renderer R;

	public float minrestTime;
	public float maxrestTime;
	public float currentrestTime;

	public float minsearchspeed;
	public float maxsearchspeed;
	public float currentsearchspeed;

	public float minchasespeed;
	public float maxchasespeed;
	public float currentchasespeed;

	public float minchasedist1;
	public float maxchasedist1;
	public float currentchasedist1;

	public float minchasedist2;
	public float maxchasedist2;
	public float currentchasedist2;

	public float minchasevolume;
	public float maxchasevolume;
	public float currentchasevolume;

	public float minchasepitch;
	public float maxchasepitch;
	public float currentchasepitch;



	public GameObject def;
	public GameObject angry;
	public GameObject angry2;
	public GameObject angryhead;

	public GameObject defgib;
	public GameObject angrygib;
	public GameObject angrygib2;

	public breakablescript breakable;

	public float evilchance=0.5f;
	public bool evil=false;
	public bool evil2=false;


	void Start(){
		m = mainscript.M;

		currentchasedist2=Random.Range(minchasedist2,maxchasedist2);

		currentchasevolume=Random.Range(minchasevolume,maxchasevolume);

		currentchasepitch=Random.Range(minchasepitch,maxchasepitch);
		Source.pitch=currentchasepitch;

		// Evil can only be rolled for creatures spawned more than 30 seconds after the level
		// loaded; earlier ones stay calm unless hardcore forces evil.
		if (Time.timeSinceLevelLoad>30) {
			evil = Random.Range (0, 1f) <= evilchance;
		}

		// Hardcore raises the maximum speeds before the evil branch copies them into the current
		// speeds.
		if (mainscript.hardcore) {
			maxsearchspeed *= 5f;
			maxchasespeed *= 1.05f;
			evil = true;
		}

		if (evil) {
			// evil2 chooses between the two angry looks and their gibs, using the same chance as
			// evil itself.
			evil2 = Random.Range (0, 1f) <= evilchance;

			def.SetActive (false);
			angry.SetActive (true);
			angry2.SetActive (evil2);
			angryhead.SetActive (!evil2);

			breakable.Gib=evil2?angrygib2:angrygib;

			// Evil chases at any range up to 500 units; after squaring below, the limits become 0
			// and 250000.
			currentchasedist1=0;
			currentchasedist2=500;
			currentsearchspeed =maxsearchspeed;
			currentchasespeed = maxchasespeed;

			Source.volume = 1;
			Source.minDistance = 5;
			Source.maxDistance = 5000;
		} else {
			def.SetActive (true);
			angry.SetActive (false);
			angry2.SetActive (false);

			breakable.Gib=defgib;

			currentrestTime=Random.Range(minrestTime,maxrestTime);

			// Calm speeds are rolled within their ranges and then scaled by ten.
			currentsearchspeed =Random.Range(minsearchspeed,maxsearchspeed)*10;
			currentchasespeed = Random.Range (minchasespeed, maxchasespeed)*10;

			currentchasedist1=Random.Range(minchasedist1,maxchasedist1);

			mainscript.M.nightTerrors.Add (this);
		}


		// The limits are squared so that upd can compare them against sqrMagnitude; for example, a
		// chase distance of 20 becomes 400.
		currentchasedist1 *= currentchasedist1;
		currentchasedist2 *= currentchasedist2;

		// height is halved because PlayerTooNear compares it against the vertical gap from the
		// centre, in either direction.
		height *= 0.5f;

		radius *= radius;
		// autosavedist becomes 5625 from its default of 75, so the check in upd fires within 75
		// horizontal units.
		autosavedist *= autosavedist;
	}





	public AudioSource Source;

	public float lastrested;

	public float dist;
	public Vector3 towards;

	RaycastHit hit;
	public LayerMask lm;
	public float raydist;

	bool moving=false;

	public AudioClip[] sounds;

	void Update(){
		if (evil) {
			upd ();
		}
	}

	public Vector3 center;
	public float radius;
	public float height;
	float autosavedist = 75;

	/// <summary>
	/// Tests a sphere of squared radius around transform.position + center, but only for a player
	/// whose height is within the half height of that centre.
	/// </summary>
	public bool PlayerTooNear(){
		if (Mathf.Abs (m.player.transform.position.y - (transform.position.y + center.y)) <= height) {
			return (m.player.transform.position - (transform.position + center)).sqrMagnitude <= radius;
		} else {
			return false;
		}
	}
	bool near = false;
	/// <summary>
	/// Runs every frame for evil creatures, and for the others in turn from mainscript; returns
	/// whether the creature was tracking the player this frame.
	/// </summary>
	public bool upd(){
		near = false;
		moving = false;

		// The chase logic runs only while one of the m.napszak flags is set or the creature is
		// evil, and only while m.crsrLocked is true.
		if (m.napszak.esteledik || m.napszak.este || evil) {


			if (m.crsrLocked) {
				// towards is the flattened vector to the player, and dist is its squared length,
				// which matches the squared limits from Start.
				towards = Vector3.ProjectOnPlane (m.player.transform.position - transform.position, Vector3.up);
				dist = towards.sqrMagnitude;
				if (dist < currentchasedist2) {
					// The angle is measured between the player's flattened facing and the
					// direction from the player to the creature, so above 60 degrees the creature
					// is outside the player's forward cone. Inside that cone, the else branch
					// stamps lastrested, so a calm creature must wait currentrestTime after the
					// player looks away.
					if (Vector3.Angle (Vector3.ProjectOnPlane (m.player.Th.forward, Vector3.up), -towards) > 60f || evil) {

						if ((!R.isVisible || evil)  && ((Time.time - lastrested > currentrestTime) || evil)) {
							near = true;
							transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (towards), Time.deltaTime * currentsearchspeed);

							// Moves only once it has turned within 5 degrees of the player and is
							// within heightDist vertically. A calm one must also be beyond the
							// inner distance while the player is not sitting; an evil one skips
							// the angle and distance tests.
							if (((Vector3.Angle (transform.forward, towards) < 5f) || evil) && (Mathf.Abs (transform.position.y - m.player.transform.position.y) < heightDist) && ((dist > currentchasedist1 && !m.player.Bsitting) || evil)) {
								// Three short forward rays, from the centre and from 0.15 to each
								// side, must all be clear for a straight step at six times the
								// chase speed. Otherwise it tries a plain-speed sideways step to
								// the right, then to the left.
								if (!Physics.Raycast (transform.position + Vector3.up, transform.forward, out hit, 0.5f, lm) && 
									!Physics.Raycast (transform.position + Vector3.up + transform.right * 0.15f, transform.forward, out hit, 0.5f, lm) && 
									!Physics.Raycast (transform.position + Vector3.up + -transform.right * 0.15f, transform.forward, out hit, 0.5f, lm)) {
									
											moving = true;

											transform.position += towards.normalized * Time.deltaTime * currentchasespeed*6;

											// After each step, a downward ray from just above the
											// new position snaps it to the ground; with no ground
											// within raydist, the creature is destroyed.
											if (Physics.Raycast (transform.position + transform.up*0.25f, Vector3.down, out hit, raydist, lm)) {
													transform.position = hit.point;
											} else {
													Debug.Log ("Night(T)Error", gameObject);
													Destroy (gameObject);
											}
									} else if (!Physics.Raycast (transform.position + Vector3.up, transform.right, out hit, 0.5f, lm)) {
										moving = true;

										transform.position += transform.right * Time.deltaTime * currentchasespeed;

										if (Physics.Raycast (transform.position + transform.up*0.25f, Vector3.down, out hit, raydist, lm)) {
											transform.position = hit.point;
										} else {
											Debug.Log ("Night(T)Error", gameObject);
											Destroy (gameObject);
										}
									} else if (!Physics.Raycast (transform.position + Vector3.up, -transform.right, out hit, 0.5f, lm)) {
										moving = true;

										transform.position += -transform.right * Time.deltaTime * currentchasespeed;

										if (Physics.Raycast (transform.position + transform.up*0.25f, Vector3.down, out hit, raydist, lm)) {
											transform.position = hit.point;
										} else {
											Debug.Log ("Night(T)Error", gameObject);
											Destroy (gameObject);
										}
									
								}
							}
						}
					}
					else{
						lastrested=Time.time;
					}
				}
			}
		}



		if (moving) {
			if (!Source.isPlaying) {
				// Evil ones pick a random clip each time the sound restarts, while calm ones
				// replay whatever clip is assigned.
				if (evil) {
					Source.clip=sounds [Random.Range (0, sounds.Length)];
				}
				Source.Play ();
			}

			if (evil) {

				// Compares the squared horizontal distance with the squared autosavedist from
				// Start.
				if (towards.sqrMagnitude <autosavedist) {
					m.player.vterror = 3;
				}

				Source.volume = 1;
				// The kill check runs only for evil creatures and only while m.died is false.
				if (PlayerTooNear () && !m.died) {
					m.player.Death ();
				}

			} else {
				// Calm ones fade toward their rolled volume over time instead of jumping to it.
				Source.volume = Mathf.Lerp (Source.volume, currentchasevolume, Time.deltaTime);
			}
		} else {
			// When idle, the volume fades toward zero and the source stops once it falls to 0.01,
			// so the next move restarts the clip.
			if (Source.volume > 0.01f) {
				Source.volume = Mathf.Lerp (Source.volume, 0, Time.deltaTime);
			} else {
				Source.Stop ();
			}
		}
		return near;
	}


	void OnDestroy(){
		// Only calm creatures were added to the list in Start, so only they are removed here.
		if (!evil) {
			if (mainscript.M.nightTerrors.Contains (this)) {
				mainscript.M.nightTerrors.Remove (this);
			}
		}
	}
}
