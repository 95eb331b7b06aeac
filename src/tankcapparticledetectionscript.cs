/*
 * Turns fuel particles that strike a tank cap into a transfer into that tank. Each collision
 * resolves the hit object, or its parent, to a tankscript. Every collision event is then tested
 * against that tank's caps, and a hit within a twentieth of a cap's radius fills through it.
 * Tankolas mixes a share of the pouring tank's fluid into the target and lowers particle bounce
 * and damping by how far the cap is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class tankcapparticledetectionscript : MonoBehaviour
{
    public tankcapscript T;
    public List<ParticleCollisionEvent> pc = new List<ParticleCollisionEvent>();
    private void OnParticleCollision(GameObject g)
    {
        // The events are those of the object hit, read before a child is redirected to its tank.
        T.ps.GetCollisionEvents(g, pc);
        if (g.GetComponent<tankscript>() == null)
        {
            if (g.transform.parent != null && g.transform.parent.GetComponent<tankscript>() != null)
            {
                g = g.transform.parent.gameObject;
            }
            else
            {
                return;
            }
        }
        if (g.GetComponent<tankscript>() == null && g.GetComponent<layerScript>() != null)
        {
            g = g.GetComponent<layerScript>().p.gameObject;
        }

        foreach (ParticleCollisionEvent item in pc)
        {
            foreach (tankcapscript cap in g.GetComponent<tankscript>().TC)
            {
                // Reaching the pouring container's own cap ends the whole call, including the
                // remaining events.
                if(cap == T)
                {
                    return;
                }
                if ((item.intersection - cap.transform.position).magnitude < cap.radius * 0.05f)
                {
                    Tankolas(cap);
                    // break leaves only the cap loop, so each event can fill once.
                    break;
                }
            }
        }
    }
    public void Tankolas(tankcapscript t)
    {
        tankscript Tank = t.Tank;
        if (Tank.F.C < Tank.F.maxC && t.valve > 0)
        {
            // Valve fully open (1) gives zero bounce and damping. A closed valve or a full tank
            // restores the pourer's own values.
            T.psc.bounce = Mathf.Lerp(t.bounce,0,t.valve);
            T.psc.dampen = Mathf.Lerp(t.dampen,0,t.valve);
            // Each event moves poured divided by this call's event count, so together the events
            // move about poured.
            Tank.F.mix(T.Tank.F, T.poured / pc.Count);
            T.V = 5;
            Tank.Upd();
            t.Filling();
        }
        else
        {
            T.psc.bounce = T.bounce;
            T.psc.dampen = T.dampen;
        }
    }
}
