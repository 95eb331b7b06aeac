/*
 * Adds grass to a shared list, shows or hides it according to the grass setting, and removes it
 * from the list when destroyed.
 */
using UnityEngine;

public class grassscript : MonoBehaviour {

	void Start(){
		mainscript.M.Grasss.Add(gameObject);
		gameObject.SetActive(mainscript.M.Settings.BGrass);
	}

	void OnDestroy () {
		if(mainscript.M.Grasss.Contains(gameObject)){
			mainscript.M.Grasss.Remove(gameObject);
		}
	}
}
