/*
 * Keeps a snow effect just ahead of the player and varies its emission with Perlin noise while the
 * snow setting is on. Start caches the emission modules, takes the first system's rate as the
 * base, and picks a random seed and a noise period in seconds. Each frame every module's rate is
 * set to that base times the noise mapped through minSnowing..maxSnowing.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class snowfollowplayer : MonoBehaviour
{
    public GameObject snow;
    public Transform localSpace;

    public ParticleSystem[] systems;

    public float minSnowTimeMinutes;
    public float maxSnowTimeMinutes;

    public float minSnowing;
    public float maxSnowing;

    public float forward;
    public float visszarakas;

    public ParticleSystem.EmissionModule[] modules;

    public Transform player;
    public Vector3 lastpos;

    public float seed;
    public float perlin;
    public float rate;
    public float defRate;

    public float scale;
    void Start ()
    {
        player = mainscript.M.player.transform;

        // Squared once, so Update can compare it with sqrMagnitude.
        visszarakas *= visszarakas;

        modules = new ParticleSystem.EmissionModule[systems.Length];
        for (int i = 0; i < modules.Length; i++)
        {
            modules[i] = systems[i].emission;
        }

        seed = Random.Range(0f, 1f);
        defRate = systems[0].emission.rateOverTimeMultiplier;

        // Period in seconds. For 2 to 5 minutes it falls between 120 and 300, the Time.time span
        // that moves the noise by one unit.
        scale = Random.Range(minSnowTimeMinutes * 60, maxSnowTimeMinutes * 60);
    }

    void Update()
    {
        if (mainscript.M.Settings.BSnow)
        {
            if (Input.GetButton("debugkey"))
            {
                seed += Time.unscaledDeltaTime * 0.05f;
                if (seed > 1)
                {
                    seed = 0;
                }
            }
            snow.SetActive(true);
            // The offset is the player's movement since last frame times forward, which places the
            // snow ahead of the player's motion.
            snow.transform.position = player.position + (player.position - lastpos) * forward;
            lastpos = player.position;

            if ((localSpace.position - player.position).sqrMagnitude > visszarakas)
            {
                localSpace.position = Vector3.zero;
            }

            perlin = Mathf.PerlinNoise(seed + Time.time / scale, seed);

            // InverseLerp clamps to 0..1. With min 0.4 and max 0.8, noise 0.6 gives half the base
            // rate, and noise below 0.4 gives none.
            rate = Mathf.InverseLerp(minSnowing, maxSnowing, perlin);
            for (int i = 0; i < modules.Length; i++)
            {
                modules[i].rateOverTime = defRate * rate;
            }
        }
        else
        {
            snow.SetActive(false);
        }
    }
}
