/*
 * Five coroutines download one remote image as a texture and, if the download succeeds, tint
 * mainscript.M.nG.terrainMaterial and put the image on the TerrainPrefab of each matching scene
 * root, then activate those roots. They differ only in how that renderer and collider are set up:
 * the ground variant also clones a wide flat slab, the tiled variants repeat the image, and the
 * additive and alpha-blended variants swap in a particle shader. Whether the download works or
 * fails, each then waits one real-time second, spawns a copy of items[127+5] through PostSpawn and
 * textures matching children of items[127]. They share the static mainscript.loadTexture: a file
 * load is started only while it is null, and once set it is reused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class itemdatabase : MonoBehaviour
{
    private IEnumerator LoadTerrainTextureWithGround()
    {
        // The using block disposes the request when it ends, so DownloadHandlerTexture.GetContent
        // has to be called inside it.
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            // Suspends until the request finishes; the code sets no timeout of its own.
            yield return request.SendWebRequest();
            // On failure the error is only logged and the terrain is left as it was, but the spawn
            // and vehicle texturing after the block still run.
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                // Each variant uses a slightly different tint, here red 1, green 0.5, blue 0.1.
                mainscript.M.nG.terrainMaterial.color = new Color(1, .5f, .1f);
                // Only root objects are scanned. A root named "NewMap_A" matches because the name
                // is lowercased before the substring test, and every matching root gets the same
                // setup.
                foreach (GameObject rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (rootObject.name.ToLower().Contains("newmap") && rootObject.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                        // Turning the collider off removes both physical contact and trigger
                        // events, where the other variants keep it as a trigger.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().enabled = false;
                        // The root is activated only after its renderer and collider are
                        // configured.
                        rootObject.SetActive(true);
                    }
                }
                // GetComponentInChildren can return gerror's own renderer or the first one on an
                // active child. The whole object holding it is cloned at y = -20 and scaled to
                // 1000 by 0.001 by 1000, a wide, nearly flat slab.
                GameObject.Instantiate(gerror.GetComponentInChildren<MeshRenderer>().gameObject, new Vector3(0, -20, 0), Quaternion.identity).transform.localScale = new Vector3(1000, .001f, 1000);
            }
        }
        // Real-time waiting ignores Time.timeScale, so this pause still ends while the game runs
        // at time scale 0.
        yield return new WaitForSecondsRealtime(1f);
        // Spawns at a fixed point (55, 5, 50) with a random yaw between 0 and 360 degrees. No
        // other rotation axis is used.
        mainscript.M.PostSpawn(GameObject.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        // This is the stored items[127] object itself, not a spawned copy, so its child materials
        // are changed in place.
        GameObject vehicle = items[127];
        for (int i = 0; i < vehicle.transform.childCount; i++)
        {
            // The child name is lowercased before the substring test, so differences in letter
            // case still match.
            if (vehicle.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // A load is started only while the shared texture is unset. Later matching
                // children, and later runs of any variant, reuse it.
                if (mainscript.loadTexture == null)
                {
                    // The file URL is built from Application.dataPath with backslash separators,
                    // pointing into its Managed folder.
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    // Polls every 0.1 s of scaled time. Nothing but loadTexture becoming non-null
                    // ends this wait.
                    while (mainscript.loadTexture == null)
                        yield return new WaitForSeconds(.1f);
                }
                // Every matching child gets the same texture object.
                vehicle.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    private IEnumerator LoadTerrainTextureTiled10()
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                // Same flow as the ground variant, with a tint of green 0.65 and no slab.
                mainscript.M.nG.terrainMaterial.color = new Color(1, .65f, .1f);
                foreach (GameObject rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (rootObject.name.ToLower().Contains("newmap") && rootObject.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                        // Tiling of 10 repeats the image ten times along each axis of the surface.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(10, 10);
                        // As a trigger the collider still reports overlaps, but it no longer
                        // blocks bodies physically.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        rootObject.SetActive(true);
                    }
                }
            }
        }
        // The rest runs exactly as in the other variants, whether or not the download worked.
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(GameObject.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject vehicle = items[127];
        for (int i = 0; i < vehicle.transform.childCount; i++)
        {
            if (vehicle.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    while (mainscript.loadTexture == null)
                        yield return new WaitForSeconds(.1f);
                }
                vehicle.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    private IEnumerator LoadTerrainTextureTiled100()
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                // The tint here is green 0.55 and blue 0.12.
                mainscript.M.nG.terrainMaterial.color = new Color(1, .55f, .12f);
                foreach (GameObject rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (rootObject.name.ToLower().Contains("newmap") && rootObject.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                        // With tiling of 100 each repeat covers a tenth of the size it has in the
                        // tiled-10 variant.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(100, 100);
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        rootObject.SetActive(true);
                    }
                }
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        // Same fixed spawn point and random yaw as the other variants.
        mainscript.M.PostSpawn(GameObject.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject vehicle = items[127];
        for (int i = 0; i < vehicle.transform.childCount; i++)
        {
            if (vehicle.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    while (mainscript.loadTexture == null)
                        yield return new WaitForSeconds(.1f);
                }
                vehicle.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    private IEnumerator LoadTerrainTextureAdditive()
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                // The shared terrain material is tinted here, while the prefab's own renderer gets
                // a new material below.
                mainscript.M.nG.terrainMaterial.color = new Color(1, .65f, .25f);
                foreach (GameObject rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (rootObject.name.ToLower().Contains("newmap") && rootObject.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        // The material is replaced first because the texture, tiling and colour
                        // below are set on the new material and would be lost if set before.
                        // Shader.Find returns null for a shader that is not in the build.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                        // Tiling of 500 makes each repeat very small across the surface.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500, 500);
                        // White keeps the image's colours, and alpha 0.25 is passed to the
                        // particle shader's tint.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, .25f);
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        rootObject.SetActive(true);
                    }
                }
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        // The spawn and texturing below still run when the request failed.
        mainscript.M.PostSpawn(GameObject.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject vehicle = items[127];
        for (int i = 0; i < vehicle.transform.childCount; i++)
        {
            if (vehicle.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    while (mainscript.loadTexture == null)
                        yield return new WaitForSeconds(.1f);
                }
                vehicle.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    private IEnumerator LoadTerrainTextureAlphaBlended()
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                // The tint here uses the smallest blue of all the variants, 0.025.
                mainscript.M.nG.terrainMaterial.color = new Color(1, .7f, .025f);
                foreach (GameObject rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (rootObject.name.ToLower().Contains("newmap") && rootObject.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        // This uses the same replace-then-configure order as the additive variant,
                        // but with an alpha-blended particle shader.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Legacy Shaders/Particles/Alpha Blended"));
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500, 500);
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, .25f);
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        // Keeps the prefab's x and z scale and sets its height to 0.001,
                        // flattening it into a thin sheet.
                        rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, .001f, rootObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                        rootObject.SetActive(true);
                    }
                }
            }
        }
        yield return new WaitForSecondsRealtime(1f);
        // Same tail as the other variants: a one-second real-time wait, then the spawn.
        mainscript.M.PostSpawn(GameObject.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject vehicle = items[127];
        for (int i = 0; i < vehicle.transform.childCount; i++)
        {
            if (vehicle.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // If an earlier variant has already set loadTexture, this block is skipped and no
                // new load starts.
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    while (mainscript.loadTexture == null)
                        yield return new WaitForSeconds(.1f);
                }
                vehicle.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
}
