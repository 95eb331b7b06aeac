/*
 * Four coroutines each download one fixed remote image and re-skin the procedural map's terrain
 * prefab with it. Each then spawns one item and textures part of another. They differ only in the
 * tint given to the shared terrain material and in the height of the trigger box built under the
 * terrain. The order inside each is fixed: the download finishes before the terrain is touched,
 * then a one-second realtime pause, then the spawn, then the texture swap on children of entry 127
 * of items. The static mainscript.loadTexture is shared state: these methods start
 * mainscript.getTexture while it is null, then wait for it to be filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class itemdatabase : MonoBehaviour
{
    /// <summary>
    /// Variant with the yellow-orange tint (1, 0.75, 0.123) and a trigger box 1000 units tall in
    /// local space; since it yields, it has to be run through StartCoroutine.
    /// </summary>
    IEnumerator getTexturered()
    {
        // The using block disposes the request when the block ends, after the downloaded texture
        // has been handed to the terrain material.
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            // Yielding the send operation suspends the coroutine until the download completes or
            // fails, without blocking a frame.
            yield return www.SendWebRequest();

            // On a network or HTTP error only the message is logged and the terrain keeps its
            // current look, but the code after the block still runs, so the item spawn and texture
            // swap happen either way.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // The shared terrain material is tinted before the roots are searched, so the tint
                // applies even when no matching map root exists.
                mainscript.M.nG.terrainMaterial.color = new Color(1f, 0.75f, 0.123f);

                // GetRootGameObjects also returns inactive roots, which is how a disabled map root
                // can be found here and switched on below.
                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    // Case-insensitive substring match, so a name such as "NewMap(Clone)"
                    // qualifies; every matching root with the component is processed.
                    if (root.name.ToLower().Contains("newmap"))
                    {
                        if (root.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            // Replaces the renderer's material with a new one on a multiply
                            // particle shader; the lines below configure this new material, so it
                            // must be assigned first or their settings would be lost.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            // DownloadHandlerTexture.GetContent reads the image out of the
                            // finished request.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(www);
                            // A tiling of 500 by 500 repeats the image 500 times along each axis
                            // of the mesh's UV range, giving a small repeating pattern rather than
                            // one stretched picture.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            // A white tint keeps the texture's own colours, with alpha set to
                            // 0.25.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            // As a trigger the box reports overlaps instead of blocking, so
                            // objects enter the volume rather than resting on it.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 1000f, 1f);
                            // A centre at minus half the height makes the box span local y 0 down
                            // to -1000, wholly below the surface; after the 0.001 y scale below,
                            // that is 1000 × 0.001 = 1 unit deep before any parent scale.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -500f, 0f);
                            // Only y is flattened to 0.001; x and z are read back, so the
                            // footprint is unchanged. Colliders scale with the transform, which is
                            // why the box heights are so large.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();

                            // The root is activated only after its terrain prefab already carries
                            // the new material, trigger and water component.
                            root.SetActive(true);
                        }
                    }
                }
            }
        }

        // A realtime wait ignores Time.timeScale, so this second elapses even while the game is
        // paused.
        yield return new WaitForSecondsRealtime(1f);
        // Entry 132 is spawned at (55, 5, 50) with a random yaw between 0 and 360 degrees and
        // passed to mainscript.M.PostSpawn; this reads items through the static itemdatabase.d,
        // while the next line uses this instance's items.
        mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));

        // go is the stored entry itself, not a copy made here, so the texture change below is
        // applied to that entry's children.
        GameObject go = items[127];
        // Every child is checked, so more than one matching child can receive the texture.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                // Polls every 0.1 s of scaled time until the texture is set; if it never becomes
                // non-null the coroutine stays here, and with Time.timeScale at 0 this wait does
                // not advance.
                while (mainscript.loadTexture == null)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // Each matching child's material gets the same shared texture.
                go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Same sequence as getTexturered, with a pale tint (1, 0.9, 0.75) and a trigger box 100 times
    /// taller.
    /// </summary>
    IEnumerator getTextureorange()
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            // As above, failure here only logs and skips the terrain changes.
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.color = new Color(1f, 0.9f, 0.75f);

                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (root.name.ToLower().Contains("newmap"))
                    {
                        if (root.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(www);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            // A height of 100000 centred at -50000 spans local y 0 to -100000;
                            // with the 0.001 y scale that is 100 units deep before parent scale.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();

                            root.SetActive(true);
                        }
                    }
                }
            }
        }

        // Reached whether or not the download succeeded.
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));

        GameObject go = items[127];
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // If an earlier run already filled the shared texture, no new load starts and the
                // wait below ends at once.
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                while (mainscript.loadTexture == null)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Same sequence with a dark tint (0.5, 0.45, 0.25) and the 100000-unit box used by
    /// getTextureorange.
    /// </summary>
    IEnumerator getTexturedark()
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
                // This tint is the only setting that sets this method apart from getTextureorange
                // and getTexturefaded.
                mainscript.M.nG.terrainMaterial.color = new Color(0.5f, 0.45f, 0.25f);

                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (root.name.ToLower().Contains("newmap"))
                    {
                        if (root.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(www);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            // Same tall box as the orange variant: local y 0 to -100000, 100 units
                            // deep after the y scale.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();

                            root.SetActive(true);
                        }
                    }
                }
            }
        }

        // Realtime pause, unaffected by a paused time scale.
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));

        GameObject go = items[127];
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // Same shared-texture check; a load already finished by another variant is reused.
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                while (mainscript.loadTexture == null)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Same sequence with a reddish-brown tint (0.75, 0.45, 0.25) and the 100000-unit box.
    /// </summary>
    IEnumerator getTexturefaded()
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
                // The only value that differs from getTexturedark is the red channel, 0.75 instead
                // of 0.5.
                mainscript.M.nG.terrainMaterial.color = new Color(0.75f, 0.45f, 0.25f);

                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (root.name.ToLower().Contains("newmap"))
                    {
                        if (root.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(www);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            // Tall trigger box again: spans local y 0 to -100000, 100 units after
                            // the 0.001 y scale.
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();

                            root.SetActive(true);
                        }
                    }
                }
            }
        }

        yield return new WaitForSecondsRealtime(1f);
        // Spawn happens after the one-second pause, whether or not the terrain was changed.
        mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));

        GameObject go = items[127];
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                // Waits in scaled time until mainscript.loadTexture is filled by the load started
                // above or an earlier one.
                while (mainscript.loadTexture == null)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // Applied once per matching child after the shared texture is available.
                go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
}
