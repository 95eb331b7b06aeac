/*
 * Spawns planes at random intervals, flies them forward each frame and removes those that get too
 * far from a reference point that hovers above the player. Every plane is parented to one
 * dedicated transform that only copies the player's position, and any particle system on a plane
 * simulates in that same space. Removal is queued, so a plane that drifts out of range is
 * destroyed over the next frames rather than at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirPlaneSpawnScript : MonoBehaviour
{
    public Transform PlaneCustomSpace;
    public GameObject[] AirPlanePrefab;
    public List<Transform> Planes;
    public float lastSpawnedTime;
    public float minSpawnTime;
    public float maxSpawnTime;
    public float nextSpawnTime;
    public float height;
    public float speed;
    public float rate;
    public float destroyDistance;
    public float spawnDistance;
    public float maxAngle;
    public List<Transform> ToDestroy;

    private void Start()
    {
        // A bare object created at start is the parent and particle simulation space for every
        // plane, and Update needs it to exist.
        PlaneCustomSpace = new GameObject().transform;
        PlaneCustomSpace.gameObject.name = "PlaneCustomSpace";
    }

    private void Update()
    {
        PlaneCustomSpace.position = mainscript.M.player.transform.position + (Vector3.up * height); //Make flying planes not follow the Rotation of objects like flying cars etc.

        foreach (var plane in Planes)
        {
            plane.position += plane.forward * speed * Time.deltaTime;
            // Distance is measured from the moving reference point, so planes that fall far behind
            // the player get queued for removal, each once.
            if (Vector3.Distance(plane.position, PlaneCustomSpace.position) > destroyDistance && !ToDestroy.Contains(plane))
            {
                ToDestroy.Add(plane);
            }
        }

        // Only one queued plane is removed per frame, oldest first, and it leaves Planes before
        // its object is destroyed, so the next frame's loop no longer touches it.
        if (ToDestroy.Count > 0)
        {
            Planes.Remove(ToDestroy[0]);
            Destroy(ToDestroy[0].gameObject);
            ToDestroy.RemoveAt(0);
        }

        if (Time.time - lastSpawnedTime >= nextSpawnTime)
        {
            lastSpawnedTime = Time.time;
            // The wait before the next spawn is rolled anew each time, for example anywhere from 5
            // to 20 seconds with those bounds.
            nextSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);
            // x and z come from a random point within spawnDistance of the world origin, and y
            // from the reference point's current height.
            var circlePoint = Random.insideUnitCircle * spawnDistance;
            var spawnpos = new Vector3(circlePoint.x, PlaneCustomSpace.position.y, circlePoint.y);
            // The plane first faces the point height above the world origin; the next line turns
            // it by a random yaw within plus or minus maxAngle.
            var plane =Instantiate(AirPlanePrefab[Random.Range(0,AirPlanePrefab.Length)], spawnpos, Quaternion.LookRotation(Vector3.zero + (Vector3.up * height) - spawnpos), PlaneCustomSpace);
            plane.transform.Rotate(0, Random.Range(-maxAngle, maxAngle),0);
            Planes.Add(plane.transform);
            var ps = plane.GetComponentInChildren<ParticleSystem>();
            if (ps != null)
            {
                // Assigning through the module structs changes the particle system itself, so
                // trails are simulated relative to the moving parent and emitted at rate per
                // second.
                var main = ps.main;
                main.customSimulationSpace = PlaneCustomSpace;
                var emission = ps.emission;
                emission.rateOverTime = rate;
            }
        }
    }
}
