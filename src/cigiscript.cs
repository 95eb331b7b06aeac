/*
 * Shows one randomly chosen renderer from R and hides the rest; the int Random.Range upper bound
 * is exclusive.
 */
using System.Collections.Generic;
using UnityEngine;

public class cigiscript : MonoBehaviour
{
    public List<Renderer> R;
    public int tipus;
    void Start()
    {
        tipus = Random.Range(0, R.Count);
        for (int i = 0; i < R.Count; i++)
        {
            R[i].enabled = i==tipus;
        }
    }
}
