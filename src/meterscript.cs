/*
 * Groups a gauge's needles, counters and LED displays so they can be switched on, off or zeroed
 * together, and holds the values that the needles read each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class meterscript : MonoBehaviour
{
    public Material OffM;
    public Material OnM;

    public Renderer R;
    public List<meterstuff> mutatok;
    public List<szamlap> szamlapok;
    public ledkijelzoscript[] leds;

    [System.Serializable]
    public class meterstuff
    {
        public float value;
        public string tipus;
        public mutatoscript mutato;
    }
    [System.Serializable]
    public class szamlap
    {
        public forgoszamlap forgo;
        public string name;
        public float value;

        /// <summary>
        /// Adds f to the running total rather than replacing it, then pushes the new total to the
        /// counter.
        /// </summary>
        public void ChangeValue(float f)
        {
            value += f;
            forgo.Upd(value);
        }
    }

    public void TurnOn()
    {
        R.material = OnM;
        foreach (var a in mutatok)
        {
            a.mutato.TurnOn();
        }
        foreach (var a in szamlapok)
        {
            a.forgo.TurnOn();
        }
    }
    public void TurnOff(bool resetLeds)
    {
        R.material = OffM;
        foreach (var b in mutatok)
        {
            b.mutato.TurnOff();
        }
        foreach (var s in szamlapok)
        {
            s.forgo.TurnOff();
        }
        // The parameterless TurnOff always clears the LEDs; pass false to keep their values.
        if (resetLeds)
        {
            foreach (var l in leds)
            {
                l.value = 0;
                l.Upd();
            }
        }
    }
    public void TurnOff()
    {
        TurnOff(true);
    }
    /// <summary>
    /// Sets each needle's value to that needle's own minValue, then switches everything off with
    /// the LEDs cleared.
    /// </summary>
    public void nullaz()
    {
        foreach(var i in mutatok)
        {
            i.value = i.mutato.minValue;
        }
        TurnOff();
    }
    [System.Serializable]
    public class saveclass : saveloadmanagerscript.saveclass
    {
        public List<float> mutatoValues, szamlapValues;
        public saveclass()
        {
            mutatoValues = new List<float>();
            szamlapValues = new List<float>();
        }
    }
    private void Start()
    {
        // Each needle gets its owner and its index so it can read its own entry in mutatok;
        // reordering the list changes which value a needle shows.
        for (int i = 0; i < mutatok.Count; i++)
        {
            mutatok[i].mutato.P = this;
            mutatok[i].mutato.i = i;
        }
    }
}
