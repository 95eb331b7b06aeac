/*
 * Turns one gauge needle to show a value read each frame from its owning meterscript.
 */
using UnityEngine;

public class mutatoscript : MonoBehaviour
{
    public Material OffM;
    public Material OnM;
    public Renderer R;
    public meterscript P;
    public int i;
    public float value;
    public Transform mutato;
    public bool X, Y, Z;
    public bool inv;
    public float minAngle, maxAngle, minValue, maxValue, x, y, z;

    public void TurnOn()
    {
        R.material = OnM;

    }
    public void TurnOff()
    {
        R.material = OffM;
    }
    /// <summary>
    /// Depends on P and i being set by meterscript.Start. The value is mapped from
    /// minValue..maxValue onto minAngle..maxAngle, reversed when inv is set, and InverseLerp clamps
    /// so the needle stays within its angles. Each enabled axis overwrites the whole rotation, so
    /// if several are set the last one, Z, wins.
    /// </summary>
    private void Update()
    {
        value = P.mutatok[i].value;
        if(X)
        {
            mutato.localEulerAngles = new Vector3(Mathf.Lerp(minAngle, maxAngle, inv ? Mathf.InverseLerp(maxValue, minValue, value) : Mathf.InverseLerp(minValue, maxValue, value)), y, z);
        }
        if(Y)
        {
            mutato.localEulerAngles = new Vector3(x, Mathf.Lerp(minAngle, maxAngle, inv ? Mathf.InverseLerp(maxValue, minValue, value) : Mathf.InverseLerp(minValue, maxValue, value)), z);
        }
        if(Z)
        {
            mutato.localEulerAngles = new Vector3(x, y, Mathf.Lerp(minAngle, maxAngle, inv ? Mathf.InverseLerp(maxValue, minValue, value) : Mathf.InverseLerp(minValue, maxValue, value)));
        }
    }
}
