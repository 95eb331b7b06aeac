/*
 * Simulates a radio controlled by two usable knobs: one steps the volume v and switches the set on
 * or off, the other steps the frequency FR. Each frame Update consumes the knob flags, refreshes
 * labels, swaps on/off materials and places the dial needle; while on, SetRadio picks the nearest
 * channel from mainscript and mixes static against channel audio.
 */
using UnityEngine;

public class radioscript : MonoBehaviour {
    public bool ON = false;
    public usablescript Bvolume;
    public usablescript Btune;
    public float FRmin;
    public float FRmax;
    public float FRSpeed;
    public float FR = 0;
    public float v = 0;
    public float vSpeed;
    public float turnVolume;
    public AudioSource SS;
    public AudioSource SC;
    public AudioClip Cturned;

    mainscript m;
    public float staticVolume;
    public float channelVolume;
    public Transform ST1;
    public Transform ST2;
    public Transform TMutato;
    public Material SOff;
    public Material SOn;
    public Material MutatoOff;
    public Material MutatoOn;

    public Renderer RS;
    public Renderer RMutato;

    void Start() {
        m = mainscript.M;
        Bvolume.tuneValue = "volume: " + string.Format("{0:00}", v*10);
        Btune.tuneValue = "fm " + string.Format("{0:00.0}", FR);
    }

    void Update() {
        if (Bvolume.tunedDown) {
            Bvolume.tunedDown = false;
            // Volume moves in vSpeed steps within 0..1; reaching 0 switches the set off and rising
            // above 0 switches it on, so this knob is also the power switch.
            v = Mathf.Clamp(v - vSpeed, 0f, 1f);
            if (v == 0 && ON) {
                TurnRadio(false);
            }
            // The label shows v × 10 as two digits, so v 0.3 reads "volume: 03".
            Bvolume.tuneValue = "volume: " + string.Format("{0:00}", v * 10);
        }
        if (Bvolume.tunedUp) {
            Bvolume.tunedUp = false;
            v = Mathf.Clamp(v + vSpeed, 0f, 1f);
            if (v > 0 && !ON) {
                TurnRadio(true);
            }
            Bvolume.tuneValue = "volume: " + string.Format("{0:00}", v * 10);
        }

        if (Btune.tunedUp) {
            Btune.tunedUp = false;
            FR = Mathf.Clamp(FR + FRSpeed, FRmin, FRmax);
            Btune.tuneValue = "fm " + string.Format("{0:00.0}", FR);
        }
        if (Btune.tunedDown) {
            Btune.tunedDown = false;
            FR = Mathf.Clamp(FR - FRSpeed, FRmin, FRmax);
            Btune.tuneValue = "fm " + string.Format("{0:00.0}", FR);
        }

        if (ON) {
            SetRadio();
            RS.material = SOn;
            RMutato.material = MutatoOn;
        } else {
            RS.material = SOff;
            RMutato.material = MutatoOff;
        }
        // The needle sits between ST1 and ST2 at FR's fraction of the FRmin..FRmax range.
        TMutato.transform.position = Vector3.Lerp(ST1.position, ST2.position, Mathf.InverseLerp(FRmin, FRmax, FR));
    }

    public void TurnRadio(bool on) {
        // Both sources start silent; SetRadio sets their volumes on the next Update.
        SS.volume = 0;
        SC.volume = 0;
        if (on) {
            ON = true;
            SS.Play();
            SC.Play();
        } else {
            ON = false;
            SS.Stop();
            SC.Stop();
        }
        mainscript.PlayClipAtPoint(Cturned, SS.transform.position, turnVolume, true);
    }

    public void SetRadio() {
        //find channel
        int ch = 0;
        float nearest = float.MaxValue;
        // Linear search for the channel whose frequency is closest to FR.
        for (int i = 0; i < m.radioChs.Count; i++) {                        
            float t=Mathf.Abs(m.radioChs[i].FR - FR);
            if (t<nearest) {
                nearest = t;
                ch = i;
            }
        }

        // A new clip starts at 0, then the source is synced to the channel's clock whenever it
        // drifts more than 0.5 s; a channel time at or past the clip length plus one second
        // restarts at 0.
        if (SC.clip!=m.radioChs[ch].currentClip) {
            SC.clip = m.radioChs[ch].currentClip;
            SC.time = 0;
        }
        if (Mathf.Abs(SC.time-m.radioChs[ch].cTime)>0.5f) {
            if (m.radioChs[ch].cTime-1>=SC.clip.length) {
                SC.time = 0;
            } else {
                SC.time = m.radioChs[ch].cTime;
            }
         }         

        // Channel loudness falls linearly from 1 on the exact frequency to 0 at m.FRT away, static
        // takes the rest, and both scale with v: FRT 0.5 and 0.2 off give 0.6 channel and 0.4
        // static.
        channelVolume = Mathf.InverseLerp(m.FRT, 0, nearest);
        staticVolume = 1 - channelVolume;
        SS.volume = Mathf.Lerp(0, staticVolume, v);
        SC.volume = Mathf.Lerp(0, channelVolume , v);
        if (!SS.isPlaying) {
            SS.Play();
        }
        if (!SC.isPlaying) {
            SC.Play();
        }
    }
}
