/*
 * Spawns a grip from a prefab at GripPos, connects the joint J to the grip's rigidbody, and
 * registers the grip's attachable with the save item. Listed grips are started first, and the
 * started flag lets FStart run only once even when another grip's FStart reaches it before its own
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class attachgripscript : MonoBehaviour
{
    public attachgripscript[] grips;
    public tosaveitemscript tosaveitem;
    public Transform GripPos;
    public Joint J;
    public GameObject Grip;
    public GameObject GripPrefab;
    public bool fixGripPos;
    public Vector3 VgripPos;
    public bool started;

    private void Start()
    {
        FStart();
    }

    public void FStart()
    {
        if (started) return;
        started = true;
        foreach (var t in grips)
        {
            t.FStart();
        }
        if (Grip == null)
        {
            Grip = Instantiate(GripPrefab, GripPos.position, GripPos.rotation);
            J.connectedAnchor = Vector3.zero;
            // The anchor is VgripPos when fixGripPos is set, otherwise GripPos expressed in the
            // joint owner's local space.
            J.anchor = fixGripPos ? VgripPos : J.transform.InverseTransformPoint(GripPos.position);
            J.connectedBody = Grip.GetComponent<Rigidbody>();
            if (tosaveitem.attachs == null)
            {
                tosaveitem.attachs = new List<attachablescript>();
            }
            tosaveitem.attachs.Add(Grip.GetComponent<attachablescript>());
        }
    }
}
