using UnityEngine;

/// <summary>
/// Keeps the texture's URL on the object, so every copy of it that starts loads the texture onto its
/// own renderer.
/// </summary>
public class setURLtexture : MonoBehaviour
{
    public string URL;

    void Start()
    {
        StartCoroutine(mainscript.getTexture(URL, GetComponent<Renderer>()));
    }
}
