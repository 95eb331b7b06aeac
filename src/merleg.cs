/*
 * Shows a weight based on a downward ray cast against LM. At maxDist or farther it shows 0, at
 * minDist or closer it shows force, and it is linear in between; a miss shows 0, and both texts
 * use three digits.
 */
using UnityEngine;
using UnityEngine.UI;
public class merleg : MonoBehaviour
{
    public float minDist, maxDist, force, display;
    public Text text, text2;
    public float distance;
    public LayerMask LM;
    private void Update()
    {
        RaycastHit hit;


        if (Physics.Raycast(transform.position, -transform.up, out hit, float.PositiveInfinity, LM))
        {
            distance = Vector3.Distance(transform.position, hit.point);
        }
        else { distance = float.MaxValue; }

        display = Mathf.InverseLerp(maxDist, minDist, distance) * force;

        text.text = $"{display:000} kg";
        text2.text = $"{display:000} kg";
    }
}
