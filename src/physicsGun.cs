using UnityEngine;

/// <summary>
/// Added to a gun by weaponscript (trainer, F8): while LMB is held, the rigidbody the camera points at
/// is held in front of the camera; releasing LMB lets it go.
/// </summary>
public class physicsGun : MonoBehaviour
{
    public float pull = 10f;
    Rigidbody held;
    float holdDistance;

    void Update()
    {
        pickupable P = GetComponent<weaponscript>().P;
        fpscontroller player = mainscript.M.player;
        // Only the gun the player is holding acts.
        if (!Input.GetButton("LMB") || (P != player.pickedUp && P != player.inHandP))
        {
            held = null;
            return;
        }
        Transform cam = player.Cam.transform;
        RaycastHit hit;
        if (held == null && Input.GetButtonDown("LMB") && Physics.Raycast(cam.position, cam.forward, out hit, Mathf.Infinity, GetComponent<weaponscript>().LM))
        {
            held = hit.collider.attachedRigidbody;
            holdDistance = hit.distance;
        }
        if (held != null)
        {
            // Pulls the body towards the point holdDistance ahead of the camera.
            held.velocity = (cam.position + cam.forward * holdDistance - held.position) * pull;
        }
    }
}
