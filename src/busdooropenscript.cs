/*
 * Swings a door between closed and opened Euler angles, easing each frame toward the chosen one at
 * a speed rolled once per instance. Open and Close only set the goal, and play a random clip only
 * when at least minTime has passed since the last call of either.
 */
using System;
using UnityEngine;

public class busdooropenscript : MonoBehaviour
{

    public float minspeed; 
    public float maxspeed;
    public Vector3 current;
    public Vector3 closed;
    public Vector3 opened;
    public AudioClip[] sounds;
    public float minTime;
    public float speed;
    public bool open;
    public float lastused;

    private void Start()
    {
        speed = UnityEngine.Random.Range(minspeed, maxspeed);
        current = closed;
    }

    public void Open()
    {
        if (sounds.Length != 0 && Time.time - lastused >= minTime)
        {
            mainscript.PlayClipAtPoint(sounds[UnityEngine.Random.Range(0,sounds.Length)], transform.position, 1f);
        }
        open = true;
        lastused = Time.time;
    }

    public void Close()
    {
        if (sounds.Length != 0 && Time.time - lastused >= minTime)
        {
            mainscript.PlayClipAtPoint(sounds[UnityEngine.Random.Range(0,sounds.Length)], transform.position, 1f);
        }
        open = false;
        lastused = Time.time;
    }

    private void Update()
    {
        // Moving by deltaTime times speed covers a fixed share of the remaining angle each frame,
        // for example about 8% with speed 5 at 60 fps, so the motion slows near the goal.
        current = Vector3.Lerp(current, open ? opened : closed, Time.deltaTime * speed);
        transform.localEulerAngles = current;
    }
}
