/*
 * Six coroutine variants share one sequence: download an image over HTTP, put it on the shared
 * terrain material and tint it, wait one real-time second, spawn a randomly rotated copy of the
 * prefab at index 132 of d.items, then texture the matching child meshes of items[127]. The
 * variants differ only in image source, tint and whether an extra flattened mesh is spawned. A
 * failed download is only logged, so the tint is skipped but the spawn and child texturing still
 * run. The child texturing goes through mainscript.loadTexture in every variant, so whichever runs
 * first loads the local image and later runs reuse it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.AI;

public partial class itemdatabase : MonoBehaviour
{
    /// <summary>
    /// Must be started with StartCoroutine, since each yield hands control back to Unity until the
    /// request or the wait has finished.
    /// </summary>
    IEnumerator getTexture()
    {
        // The request is built with a texture download handler, which is what lets
        // DownloadHandlerTexture.GetContent decode the response below; the using block disposes
        // the request once the texture has been read.
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://www.textures.com/system/gallery/photos/Soil/Beach/107843/SoilBeach0087_1_download600.jpg"))
        {
            yield return www.SendWebRequest();
            // Either flag means there is no usable image, so the material keeps whatever texture
            // and color it already had.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.mainTexture = DownloadHandlerTexture.GetContent(www);
                // The tint is written to the same shared Material object as the texture, so every
                // renderer that uses this material changes at once.
                mainscript.M.nG.terrainMaterial.color = Color.yellow;
            }
        }
        // This is a real-time wait, so a Time.timeScale of zero does not stall the spawn, and it
        // runs whether or not the download succeeded.
        yield return new WaitForSecondsRealtime(1f);
        // Random.Range(0f, 360f) sets only the yaw, so the copy stands upright at (55, 5, 50)
        // facing a random direction before PostSpawn receives the new instance.
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        // Every child is checked, and the name is lowercased first, so mixed-case names still
        // match the fixed substring.
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // Only the first matching child starts the load. It then polls every 0.1 s of
                // scaled game time until mainscript.loadTexture is set, and later children find it
                // non-null and go straight to assignment. The path is built by joining
                // Application.dataPath with a backslash-separated relative path under a file URL.
                if (mainscript.loadTexture == null) { StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png")); while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f); }
                // Reading .material rather than .sharedMaterial gives this renderer its own
                // material instance, so the texture lands on this child only.
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    /// <summary>
    /// Same steps as getTexture, with a different image source and a tint given in HSV.
    /// </summary>
    IEnumerator getTexture1()
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://images.example/terrain-avatar.jpg"))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {             
                mainscript.M.nG.terrainMaterial.mainTexture = DownloadHandlerTexture.GetContent(www);
                // Hue 39 of 360 degrees, saturation 0.52, value 0.97 gives roughly (0.97, 0.79,
                // 0.47), a sandy tint close to the one in getTexture5.
                mainscript.M.nG.terrainMaterial.color = Color.HSVToRGB(39f / 360f, 0.52f, 0.97f);
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null) { StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png")); while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f); }
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Same as getTexture except for the tint, which is the direct RGB value (0.96, 0.79, 0.46).
    /// </summary>
    IEnumerator getTexture5()
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://www.textures.com/system/gallery/photos/Soil/Beach/107843/SoilBeach0087_1_download600.jpg"))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.mainTexture = DownloadHandlerTexture.GetContent(www);
                mainscript.M.nG.terrainMaterial.color = new Color(0.96f, 0.79f, 0.46f);
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null) { StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png")); while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f); }
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Same steps again; the tint keeps the red and green of getTexture5 but raises blue from 0.46
    /// to 0.89.
    /// </summary>
    IEnumerator getTexture2()
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://www.textures.com/system/gallery/photos/Soil/Beach/107843/SoilBeach0087_1_download600.jpg"))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.mainTexture = DownloadHandlerTexture.GetContent(www);
                mainscript.M.nG.terrainMaterial.color = new Color(0.96f, 0.79f, 0.89f);
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null) { StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png")); while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f); }
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Differs from getTexture5 in its tint (1, 0.46, 0.32) and in spawning an extra flattened mesh
    /// when the download succeeds.
    /// </summary>
    IEnumerator getTexture3()
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://www.textures.com/system/gallery/photos/Soil/Beach/107843/SoilBeach0087_1_download600.jpg"))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.mainTexture = DownloadHandlerTexture.GetContent(www);
                mainscript.M.nG.terrainMaterial.color = new Color(1, 0.46f, 0.32f);
                // Copies the game object that holds the first MeshRenderer found in gerror or its
                // children. The copy goes 20 units below the origin and is scaled by 1000, 0.001
                // and 1000, which turns it into a near-flat sheet 1000 times its original width
                // and depth.
                Instantiate(gerror.GetComponentInChildren<MeshRenderer>().gameObject, new Vector3(0, -20, 0), Quaternion.identity).transform.localScale = new Vector3(1000, 0.001f, 1000);
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null) { StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png")); while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f); }
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Same as getTexture3 but with another image source and the tint (1, 0.5, 0.1).
    /// </summary>
    IEnumerator getTexture4()
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.mainTexture = DownloadHandlerTexture.GetContent(www);
                mainscript.M.nG.terrainMaterial.color = new Color(1, 0.5f, 0.1f);
                // As in getTexture3, the sheet is spawned only inside the success branch, so a
                // failed download leaves it out.
                Instantiate(gerror.GetComponentInChildren<MeshRenderer>().gameObject, new Vector3(0, -20, 0), Quaternion.identity).transform.localScale = new Vector3(1000, 0.001f, 1000);
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // Uses the same mainscript.loadTexture cache, so if any earlier variant already
                // loaded the image, this call does no waiting.
                if (mainscript.loadTexture == null) { StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png")); while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f); }
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
}
