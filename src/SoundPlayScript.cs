/*
 * Plays random ambient clips at random intervals, picking the clip list by the phase of a
 * napszakvaltakozas day cycle. Update waits until randomTime seconds have passed since lastTime.
 * It then calls PlaySound(int) for each phase that is set on both the cycle and this component,
 * and whose nap.lerp lies strictly inside that phase's min/max window. PlaySound(int) maps 0 to 3
 * onto the four lists. With no cycle component, clipsReggel is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class soundplayscript : MonoBehaviour
{
    public AudioSource SSource;
    public float minVolume;
    public float maxVolume;

    public float minPitch;
    public float maxPitch;

    public bool findNap;
    public napszakvaltakozas nap;

    public List<AudioClip> clipsReggel;
    public List<AudioClip> clipsNappal;
    public List<AudioClip> clipsEsteledik;
    public List<AudioClip> clipsEste;

    /// <summary>
    /// When set, every phase plays from clipsReggel.
    /// </summary>
    public bool same;

    public float minTime;
    public float maxTime;
    /// <summary>
    /// Probability that a due sound plays: a roll above chance skips it, so a chance of 1 plays on
    /// every try.
    /// </summary>
    public float chance;

    public bool reggeledik;
    public bool nappal;
    public bool esteledik;
    public bool este;

    public float minLerpReggel;
    public float maxLerpReggel;

    public float minLerpNappal;
    public float maxLerpNappal;

    public float minLerpEsteledik;
    public float maxLerpEsteledik;

    public float minLerpEste;
    public float maxLerpEste;

    public float randomTime;
    public float lastTime;
    void Start()
    {
        if (findNap)
        {
            // Takes the cycle from mainscript.M's object. Otherwise nap keeps its Inspector value,
            // and if that is null Update falls back to clipsReggel.
            nap = mainscript.M.GetComponent<napszakvaltakozas>();
        }
    }

    void Update()
    {
        if (Time.time - lastTime > randomTime)
        {
            if (nap != null)
            {
                // The timer is checked only once above, so if several phases match in one frame,
                // each of them calls PlaySound.
                if (nap.reggeledik && reggeledik && nap.lerp > minLerpReggel && nap.lerp < maxLerpReggel)
                {
                    PlaySound(0);
                }
                if (nap.nappal && nappal && nap.lerp > minLerpNappal && nap.lerp < maxLerpNappal)
                {
                    PlaySound(1);
                }
                if (nap.esteledik && esteledik && nap.lerp > minLerpEsteledik && nap.lerp < maxLerpEsteledik)
                {
                    PlaySound(2);
                }
                if (nap.este && este && nap.lerp > minLerpEste && nap.lerp < maxLerpEste)
                {
                    PlaySound(3);
                }
            }
            else
            {
                PlaySound(clipsReggel);
            }
        }
    }
    public void PlaySound(int n)
    {
        if (same)
        {
            PlaySound(clipsReggel);
            return;
        }
        switch (n)
        {
            case 0:
                PlaySound(clipsReggel);
                break;
            case 1:
                PlaySound(clipsNappal);
                break;
            case 2:
                PlaySound(clipsEsteledik);
                break;
            case 3:
                PlaySound(clipsEste);
                break;
            default:
                break;
        }
    }

    public void PlaySound(List<AudioClip> clips)
    {
        // The timer restarts before the chance roll, so a skipped roll still waits a new interval.
        lastTime = Time.time;
        randomTime = Random.Range(minTime, maxTime);

        if (Random.Range(0f, 1f) > chance)
        {
            return;
        }

        if (SSource == null)
        {
            // With no AudioSource, a one-shot plays at this position with a random volume; pitch
            // is not applied here. The list needs at least one clip.
            mainscript.PlayClipAtPoint(clips[Random.Range(0, clips.Count)], transform.position, Random.Range(minVolume, maxVolume));
        }
        else
        {
            // A clip that is still playing is not interrupted, and that due sound is lost.
            if (!SSource.isPlaying)
            {
                SSource.clip = clips[Random.Range(0, clips.Count)];
                SSource.volume = Random.Range(minVolume, maxVolume);
                SSource.pitch = Random.Range(minPitch, maxPitch);
                SSource.Play();
            }
        }
    }
}
