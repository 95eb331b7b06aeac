/*
 * Picks a material and uniform scale from a System.Random seeded with init, so equal seeds give
 * equal rocks.
 */
using UnityEngine;

public class randomRock : MonoBehaviour {
    public Material[] materials;
    public float sizeMin;
    public float sizeMax;
    public Renderer r;

    public void FStart(float init) {
        System.Random rand = new System.Random((int)init);
        r.material = materials[rand.Next(0, materials.Length)];
        // Scale is drawn in thousandths with the upper bound excluded: sizes 0.5 and 2 give 0.5 to
        // 1.999.
        transform.localScale = Vector3.one * (rand.Next((int)(sizeMin * 1000), (int)(sizeMax * 1000)) * 0.001f);
    }
}
