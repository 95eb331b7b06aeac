/*
 * Destroys this object when hit hard enough, spawning a gib, playing a random clip, dropping it if
 * held and marking its save record for removal. Trigger contacts compare a rigidbody's momentum,
 * speed times mass, with health, while collisions compare relative speed alone.
 */
using UnityEngine;

public class breakablescript : MonoBehaviour
{
    public float health;
    public GameObject Gib;
    public bool destroyed;
    public bool noTrigger;
    public bool noCollider;
    public bool noGib;
    public flashlightscript lamp;
    public AudioClip[] clips;
    public bool snow;
    public bool scaleapply;

    void OnTriggerEnter(Collider c)
    {
        if (destroyed || noTrigger) return;
        if (c.attachedRigidbody != null)
        {
            TryBreak(c.attachedRigidbody);
        }
    }
    
    void OnCollisionEnter(Collision c)
    {
        if (destroyed || noCollider) return;
        TryBreak(c.relativeVelocity.magnitude);
        // destroyed can only be true here if this collision broke the object, since the method
        // returns early when it was already destroyed.
        if (snow && destroyed && c.transform.GetComponent<nightterrorscript>() != null)
        {
            c.transform.GetComponent<nightterrorscript>().GROW();
        }
    }

    public void TryBreak(Rigidbody RB)
    {
        if (destroyed) return;
        // For example, a 2 kg body moving at 5 m/s gives 10, which breaks anything with health 10
        // or less.
        var force = RB.velocity.magnitude * RB.mass;
        var finalforce = RB.velocity * RB.mass;
        if (force >= health)
        {
            Break(finalforce);
        }
    }

    public void TryBreak(float force)
    {
        if (destroyed) return;
        if (force >= health)
        {
            Break();
        }
    }
    
    public void Break()
    {
        Break(Vector3.zero);
    }
    
    public void Break(Vector3 force)
    {
        // The destroyed flag stops a second break from further hits before the deferred Destroy
        // takes effect.
        if (destroyed) return;
        if (lamp != null)
        {
            lamp.Break(this);
        }
        if (GetComponent<pickupable>() != null)
        {
            GetComponent<pickupable>().Drop2();
        }
        destroyed = true;
        if (!noGib)
        {
            var gib = Instantiate(Gib, transform.position, transform.rotation);
            if (scaleapply)
            {
                gib.transform.localScale = transform.localScale;
            }
        }
        if (clips.Length != 0)
        {
            mainscript.PlayClipAtPoint(clips[Random.Range(0,clips.Length)], transform.position, 1f);
        }
        if (GetComponent<tosaveitemscript>() != null)
        {
            GetComponent<tosaveitemscript>().removeFromMemory = true;
        }
        Destroy(gameObject);
    }
}
