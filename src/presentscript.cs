/*
 * Opening spawns contents a quarter unit up, shows a sparkle, marks the item for removal from the
 * save and destroys it.
 */
using UnityEngine;
public class presentscript : MonoBehaviour {
    public newRandomStuffSpawnScript spawn;
    public GameObject presentSparkle;
    public tosaveitemscript tosave;

    public void Open() {
        spawn.Spawn(Vector3.up * 0.25f);
        Instantiate(presentSparkle, transform.position, Quaternion.identity);
        tosave.removeFromMemory = true;
        Destroy(gameObject);
    }
}
