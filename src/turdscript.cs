/*
 * Randomises the look at spawn: each renderer gets a random material from M, and exactly one
 * random object in G stays active.
 */
using UnityEngine;
public class turdscript : MonoBehaviour {
	public Material[] M;
	public Renderer[] R;
	public GameObject[] G;
	void Start () {
		foreach (Renderer r in R){
			r.material = M[Random.Range(0, M.Length)];
		}
		foreach (GameObject g in G){
			g.SetActive(false);
		}
		G[Random.Range(0, G.Length)].SetActive(true);
	}
}
