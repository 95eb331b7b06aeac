using System.Collections.Generic;
using UnityEngine;

public class forgoszamlap : MonoBehaviour
{
    [System.Serializable]
    public class C
    {
        public Transform T;
        public char c;
        public float angle;
        public bool upd;

        public Renderer r;
        public Material MOn;
        public Material MOff;
    }

    public List<C> szamok;

    public void TurnOn()
    {
        foreach (C c in szamok)
            c.r.material = c.MOn;
    }

    public void TurnOff()
    {
        foreach (C c in szamok)
            c.r.material = c.MOff;
    }

    public void Upd(float value)
    {
        string s = string.Format("{0:0.0}", value);
        string digits = "";
        for (int i = 0; i < s.Length; i++)
        {
            if (i != s.Length - 2)
                digits += s[i];
        }
        s = digits;
        for (int i = 0; i < szamok.Count; i++)
        {
            if (s.Length - 1 - i >= 0 && s.Length - 1 - i < s.Length)
                Change(szamok[i], s[s.Length - 1 - i]);
            else
                Change(szamok[i], '0');
        }
    }

    public void Change(C s, char c)
    {
        if (s.c != c)
        {
            s.upd = true;
            enabled = true;
        }
        s.c = c;
    }

    void Update()
    {
        foreach (C c in szamok)
        {
            if (c.upd)
            {
                float t = Ivalue(c.c) * 36;
                if (t < 30 && c.angle > 30)
                {
                    c.angle = -(360 - c.angle);
                }
                c.angle = Mathf.Lerp(c.angle, t, Time.deltaTime * 2);
                c.T.localEulerAngles = new Vector3(c.angle, 0, 0);
                if (Mathf.Abs(c.T.localEulerAngles.x - t) < 1)
                {
                    c.upd = false;
                }
            }
        }
        bool be = true;
        foreach (C c in szamok)
        {
            if (c.upd)
            {
                be = false;
                break;
            }
        }
        if (be)
        {
            enabled = false;
        }
    }

    public int Ivalue(char c)
    {
        int digit = 0;
        switch (c)
        {
            case '0': digit = 0; break;
            case '1': digit = 1; break;
            case '2': digit = 2; break;
            case '3': digit = 3; break;
            case '4': digit = 4; break;
            case '5': digit = 5; break;
            case '6': digit = 6; break;
            case '7': digit = 7; break;
            case '8': digit = 8; break;
            case '9': digit = 9; break;
        }

        return digit;
    }
}
