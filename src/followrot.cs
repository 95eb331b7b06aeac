/*
 * Each frame copies TT1's rotation onto TR1 and TT2's onto TR2.
 */
using UnityEngine;

public class followrot : MonoBehaviour
{
    public Transform TR1, TR2;
    public Transform TT1, TT2;

    void Update()
    {
        TR1.rotation = TT1.rotation;
        TR2.rotation = TT2.rotation;
    }
}
