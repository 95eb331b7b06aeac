/*
 * Survives scene loads with DontDestroyOnLoad, carrying seed, biome, load flag, save file name and
 * startcar onward.
 */
using UnityEngine;

public class DataFromMenuScript : MonoBehaviour {
    public int seed;
    public string biome;
    public bool load;
    public string savefilename;
    public int startcar;
	void Start () {
        DontDestroyOnLoad(gameObject);
	}
    private void OnLevelWasLoaded(int level)
    {
    }
}
