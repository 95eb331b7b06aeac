/*
 * Switchable light fixture: a shared on flag and per-lamp broken flags drive switch objects, light
 * objects, renderer materials and looping audio. Refresh applies that state and, when a building
 * is set, writes the on flag and broken flags into the building's memory entry at this component's
 * index in its buttons list. TURN toggles with a sound, SET restores saved state silently, and
 * Break is reached through breakablescript triggers, which Start links back to this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class flashlightscript : MonoBehaviour
{
    /// <summary>
    /// One part of the fixture; in Refresh its broken flag overrides the shared on flag.
    /// </summary>
    [System.Serializable]
    public class Lamp
    {
        /// <summary>
        /// Per-lamp materials; when left null, Refresh fills them from the component's mON and mOFF
        /// and keeps them.
        /// </summary>
        public Material mON;
        public Material mOFF;

        public GameObject[] Lights;
        /// <summary>
        /// Shown only while the fixture is off and the lamp is not broken; Lights are shown only
        /// while on and not broken.
        /// </summary>
        public GameObject[] nLights;
        public Renderer[] R;
        public AudioSource[] Sources;

        /// <summary>
        /// Working objects are shown unless the lamp is broken; nWorking objects only when it is
        /// broken.
        /// </summary>
        public GameObject[] Working;
        public GameObject[] nWorking;

        public bool broken;

        public breakablescript[] breaktrigger;
    }

    public bool randomStart;
    public bool reverseSwitch;

    public buildingscript building;

    public AudioClip sound;

    public Material mON;
    public Material mOFF;
    public float volume;
    public GameObject GON;
    public GameObject GOFF;

    public bool ON;

    public List<Lamp> Lamps;

    /// <summary>
    /// Set by the first Refresh so Start does not refresh again after SET or a random start has
    /// already applied state.
    /// </summary>
    public bool started;

    void Start()
    {
        if (randomStart)
        {
            // Integer Range excludes its maximum, so this gives a one in two chance of starting
            // lit.
            if (Random.Range(0, 2) == 0)
            {
                TurnOn(false);
            }
        }
        foreach (Lamp l in Lamps)
            foreach (breakablescript b in l.breaktrigger)
                b.lamp = this;
        // Skipped when a random start or an earlier SET has already run Refresh.
        if (!started)
            Refresh();
    }

    public void SET(bool turnOn, List<bool> brokenStates)
    {
        // Copies only up to the shorter list; lamps beyond the saved list keep their current
        // broken flag.
        for (int i = 0; i < Lamps.Count && i < brokenStates.Count; i++)
        {
            Lamps[i].broken = brokenStates[i];
        }
        // No sound, since this restores state rather than reacting to the player.
        if (turnOn)
            TurnOn(false);
        else
            TurnOff(false);
    }

    public void TURN()
    {
        if (ON)
            TurnOff(true);
        else
            TurnOn(true);
    }

    public void TurnOn(bool bsound)
    {
        ON = true;
        Refresh();
        if (bsound)
        {
            mainscript.PlayClipAtPoint(sound, transform.position, volume, true);
        }
    }

    public void TurnOff(bool bsound)
    {
        ON = false;
        Refresh();
        if (bsound)
        {
            mainscript.PlayClipAtPoint(sound, transform.position, volume, true);
        }
    }

    /// <summary>
    /// Every lamp owning this trigger is marked broken; the break exits just the inner
    /// loop, so a trigger shared by several lamps breaks each of them.
    /// </summary>
    public void Break(breakablescript p)
    {
        foreach (Lamp l in Lamps)
            foreach (breakablescript b in l.breaktrigger)
            {
                if (b == p)
                {
                    l.broken = true;
                    break;
                }
            }
        // Refresh also writes the new broken flags into building memory.
        Refresh();
    }

    public void Refresh()
    {
        started = true;
        if (GON != null)
            GON.SetActive(reverseSwitch ? !ON : ON);
        if (GOFF != null)
            GOFF.SetActive(reverseSwitch ? ON : !ON);
        foreach (Lamp l in Lamps)
        {
            if (l.broken)
            {
                foreach (GameObject g in l.Working)
                {
                    g.SetActive(false);
                }
                foreach (GameObject g in l.nWorking)
                {
                    g.SetActive(true);
                }
                // The fallback is written into the lamp, so later changes to the component's mOFF
                // do not reach it.
                if (l.mOFF == null)
                    l.mOFF = mOFF;
                foreach (Renderer r in l.R)
                {
                    r.material = l.mOFF;
                }
                foreach (AudioSource s in l.Sources)
                {
                    s.Stop();
                }
                foreach (GameObject g in l.Lights)
                    g.SetActive(false);
                foreach (GameObject g in l.nLights)
                    g.SetActive(false);
            }
            else if (ON)
            {
                foreach (GameObject g in l.Working)
                {
                    g.SetActive(true);
                }
                foreach (GameObject g in l.nWorking)
                {
                    g.SetActive(false);
                }
                if (l.mON == null)
                    l.mON = mON;
                foreach (Renderer r in l.R)
                {
                    r.material = l.mON;
                }
                foreach (AudioSource s in l.Sources)
                {
                    s.Play();
                }
                foreach (GameObject g in l.Lights)
                    g.SetActive(true);
                foreach (GameObject g in l.nLights)
                    g.SetActive(false);
            }
            else
            {
                foreach (GameObject g in l.Working)
                {
                    g.SetActive(true);
                }
                foreach (GameObject g in l.nWorking)
                {
                    g.SetActive(false);
                }
                if (l.mOFF == null)
                    l.mOFF = mOFF;
                foreach (Renderer r in l.R)
                {
                    r.material = l.mOFF;
                }
                foreach (AudioSource s in l.Sources)
                {
                    s.Stop();
                }
                foreach (GameObject g in l.Lights)
                    g.SetActive(false);
                foreach (GameObject g in l.nLights)
                    g.SetActive(true);
            }
        }
        // The memory entry is found by this component's position in building.buttons; for example,
        // index 2 with two stored entries appends a third at position 2, which is then written.
        if (building != null)
        {
            int ind = building.buttons.IndexOf(this);
            if (ind >= building.memory.buttons.Count)
            {
                List<bool> list = new List<bool>();
                foreach (Lamp l in Lamps)
                    list.Add(l.broken);
                building.memory.buttons.Add(new buildingclass.button(ON, list));
            }
            building.memory.buttons[ind].value = ON;
            List<bool> brokenStates = new List<bool>();
            foreach (Lamp l in Lamps)
                brokenStates.Add(l.broken);
            building.memory.buttons[ind].broken = new List<bool>(brokenStates);
        }
    }
}
