/*
 * Declares a MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;
public class smellsourcescript : MonoBehaviour
{
    void Start ()
    {
        
    }
    void Update()
    {
    }
}
