/*
 * Registers itself in mainscript.M.cheatedStuffs on Start; Delete flags any tosaveitemscript for
 * removal from memory, then destroys the object.
 */
using UnityEngine;

public class cheatedStuff : MonoBehaviour
{
    public bool lekert;
    void Start()
    {
        mainscript.M.cheatedStuffs.Add(this);
    }
    public void Delete()
    {
        try
        {
            if(GetComponent<tosaveitemscript>() != null) GetComponent<tosaveitemscript>().removeFromMemory = true;
            Destroy(gameObject);
        }
        catch
        {
        }
    }
}
