/*
 * Four coroutines download one remote image and, if that succeeds, retint the terrain material.
 * They then restyle the TerrainPrefab of every scene root whose name contains "newmap" into a
 * tiled, translucent trigger surface with a water component, and activate that root. Whatever the
 * download result, each coroutine then waits one real-time second, spawns d.items[132] through
 * mainscript.M.PostSpawn, and textures matching children of items[127] from
 * mainscript.loadTexture, loading it from disk first if it is null. The four differ only in the
 * terrain tint and in the layer given to TerrainPrefab. They share mainscript.loadTexture, so a
 * texture loaded in one run is reused by later runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable

public partial class itemdatabase : MonoBehaviour
{
    /// <summary>
    /// Base variant: retints the terrain with Color(100, 0.6, 0.25) and leaves the layer of
    /// TerrainPrefab unchanged; it runs as a coroutine, so every step after the first yield happens
    /// across later frames.
    /// </summary>
    IEnumerator downTest()
    {
        // The using block disposes the request when it exits, so the downloaded texture has to be
        // read with GetContent inside it, as the success branch does.
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            // Suspends the coroutine until the download finishes or fails; nothing below runs in
            // the frame the request starts.
            yield return www.SendWebRequest();

            // On a network or HTTP error only the message is logged and the map is left as it was,
            // but control still falls through to the spawn and texture steps after the using
            // block.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // Color does not clamp its components, so values above 1 reach the material as
                // given.
                mainscript.M.nG.terrainMaterial.color = new Color(100f, 0.6f, 0.25f);
                // GetRootGameObjects also returns inactive roots, which is why a matching map root
                // that is switched off can still be found and activated below.
                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    // The match is a case-insensitive substring test, so names such as "NewMap" or
                    // "newmap(Clone)" qualify; roots without the component are skipped.
                    if (go.name.ToLower().Contains("newmap"))
                    {
                        if (go.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            // A new material on the multiply particle shader replaces the
                            // renderer's current one; the following lines configure that instance
                            // through the same material property.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            // Takes the texture decoded from the response, which is only possible
                            // while the request is still alive inside the using block.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                            // A scale of 500 on both axes repeats the image 500 times across the
                            // mesh's UV range, so each tile covers 1/500 of the surface in each
                            // direction.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            // White leaves the texture colors unchanged under the tint; only alpha
                            // is lowered.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            // As a trigger, the collider reports overlaps but no longer blocks
                            // movement.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            // With size y 100000 and center y -50000, the box spans local y from
                            // -100000 to 0, so it hangs straight down with its top at the prefab's
                            // origin.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
                            // Only y is flattened to 0.001 while x and z keep their current
                            // values; the collider scales with the transform, so its 100000 local
                            // height becomes 100 units in the parent's space.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            // This runs on every successful pass, so repeated runs call
                            // AddComponent again on the same prefab.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                            // Activation comes after all the changes, so the root appears with the
                            // restyled prefab already in place.
                            go.SetActive(true);
                        }
                    }
                }
            }
        }
        // Real-time wait, unaffected by Time.timeScale, reached after both a successful and a
        // failed download.
        yield return new WaitForSecondsRealtime(1f);
        {
            // Spawns index 132 of d.items at (55, 5, 50) with a random yaw between 0 and 360
            // degrees and hands the new instance to PostSpawn.
            mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
            // items[127] is changed directly rather than through an instance, so the texture
            // changes land on that object itself.
            GameObject go = items[127];
            for (int i = 0; i < go.transform.childCount; i++)
            {
                // Only direct children are scanned, matched by a lowercase substring test on their
                // names.
                if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
                {
                    // The disk load starts only when nothing is cached; once
                    // mainscript.loadTexture is set, later matches and later runs reuse it.
                    if (mainscript.loadTexture == null)
                    {
                        // Builds a file URL from Application.dataPath plus a path inside its
                        // Managed subfolder.
                        StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    }

                    // Polls every 0.1 s of scaled time; Unity's implicit object test treats both
                    // null and a destroyed texture as not ready, so the loop keeps waiting until a
                    // live texture is present.
                    while (!mainscript.loadTexture)
                        yield return new WaitForSeconds(0.1f);

                    // Reading material gives this renderer its own material instance, so other
                    // renderers sharing the original material keep their texture.
                    go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
                }
            }
        }
    }
    /// <summary>
    /// Same flow as downTest, with a tint of (1.5, 1, 0.125) and TerrainPrefab moved to layer 1.
    /// </summary>
    IEnumerator downTest2()
    {
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.125f);
                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (go.name.ToLower().Contains("newmap"))
                    {
                        if (go.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                            // Layer 1 is Unity's built-in TransparentFX layer; cameras and physics
                            // queries filter by layer, so this changes which of them see the
                            // terrain.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
                            go.SetActive(true);
                        }
                    }
                }
            }
        }
        // From here the steps match downTest exactly, including use of the shared texture cache.
        yield return new WaitForSecondsRealtime(1f);
        {
            mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
            GameObject go = items[127];
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
                {
                    if (mainscript.loadTexture == null)
                    {
                        StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    }

                    while (!mainscript.loadTexture)
                        yield return new WaitForSeconds(0.1f);

                    go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
                }
            }
        }
    }
    /// <summary>
    /// Same flow as downTest2, with a paler tint of (1.5, 1.42, 1.176); TerrainPrefab again goes to
    /// layer 1.
    /// </summary>
    IEnumerator downTest3()
    {
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1.42f, 1.176f);
                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (go.name.ToLower().Contains("newmap"))
                    {
                        if (go.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
                            go.SetActive(true);
                        }
                    }
                }
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        {
            mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
            GameObject go = items[127];
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
                {
                    if (mainscript.loadTexture == null)
                    {
                        StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    }

                    while (!mainscript.loadTexture)
                        yield return new WaitForSeconds(0.1f);

                    go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
                }
            }
        }
    }
    /// <summary>
    /// Same flow as downTest2, with tint (1.5, 1.42, 0.8), but TerrainPrefab is put on layer 0
    /// instead of layer 1.
    /// </summary>
    IEnumerator downTest4()
    {
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1.42f, 0.8f);
                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (go.name.ToLower().Contains("newmap"))
                    {
                        if (go.GetComponent<newNewRandomMapGenRegi>() != null)
                        {
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500f, 500f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                            // Layer 0 is Unity's Default layer, so this undoes a layer 1 set
                            // earlier by downTest2 or downTest3 on the same prefab.
                            go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 0;
                            go.SetActive(true);
                        }
                    }
                }
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        {
            // Spawning and texturing repeat downTest unchanged; each run adds one more spawned
            // object to the scene.
            mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
            GameObject go = items[127];
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
                {
                    if (mainscript.loadTexture == null)
                    {
                        StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    }

                    while (!mainscript.loadTexture)
                        yield return new WaitForSeconds(0.1f);

                    go.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
                }
            }
        }
    }
}
