/*
 * Downloads a ground texture and spreads it over the active scene's generated map terrain, then
 * spawns an item and puts a locally loaded texture on parts of another item model. The four
 * coroutines share one tail: a download that is only logged if it fails, a one-second pause, the
 * spawn, and the texture swap. They differ only in the tint passed to ApplyTerrainTexture, and the
 * tropical one downloads only when its menu flag is set. ApplyTerrainTexture holds the scene edits
 * for every variant.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public partial class itemdatabase : MonoBehaviour
{
    /// <summary>
    /// Every coroutine here downloads from this one address, so changing it changes all four.
    /// </summary>
    private const string TerrainTextureUrl = "https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg";

    /// <summary>
    /// This is the lightest tint. It passes green 1.23 and blue 0.8, against 1.1/0.6 for
    /// LoadSandTerrain and 1/0.5 for the dark and tropical variants. Red stays 1.5 in all of them.
    /// </summary>
    private IEnumerator LoadSandTerrainLight()
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(TerrainTextureUrl))
        {
            yield return request.SendWebRequest();
            // A failed download is only logged. The coroutine still goes on to the pause and spawn
            // below, so the item appears even when the terrain keeps its old look.
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                ApplyTerrainTexture(request, new Color(1.5f, 1.23f, 0.8f));
            }
        }

        // Real time ignores Time.timeScale, so the pause lasts one second even while the game is
        // paused or slowed.
        yield return new WaitForSecondsRealtime(1f);

        // The spawn gets a random yaw between 0 and 360 degrees at a fixed spot, and the new
        // object is handed to PostSpawn.
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
        GameObject model = items[127];
        for (int i = 0; i < model.transform.childCount; i++)
        {
            // The name is lowercased before matching, so the substring test ignores the child's
            // capitalisation.
            if (model.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // The file load starts only if nothing is loaded yet. Later matching children, and
                // later runs, reuse the texture already in mainscript.loadTexture.
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    // Polls every 0.1 seconds and resumes only once getTexture has set
                    // loadTexture. Until then, the remaining children are not visited.
                    while (mainscript.loadTexture == null)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                model.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    private IEnumerator LoadSandTerrain()
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(TerrainTextureUrl))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                ApplyTerrainTexture(request, new Color(1.5f, 1.1f, 0.6f));
            }
        }

        yield return new WaitForSecondsRealtime(1f);

        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
        GameObject model = items[127];
        for (int i = 0; i < model.transform.childCount; i++)
        {
            if (model.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    while (mainscript.loadTexture == null)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                model.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    private IEnumerator LoadSandTerrainDark()
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(TerrainTextureUrl))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                ApplyTerrainTexture(request, new Color(1.5f, 1f, 0.5f));
            }
        }

        yield return new WaitForSecondsRealtime(1f);

        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
        GameObject model = items[127];
        for (int i = 0; i < model.transform.childCount; i++)
        {
            if (model.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    while (mainscript.loadTexture == null)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                model.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    /// <summary>
    /// When mainmenuscript.tropical is false, no download or terrain change happens, but the spawn
    /// and texture swap still run.
    /// </summary>
    private IEnumerator LoadTropicalTerrain()
    {
        if (mainmenuscript.tropical)
        {
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(TerrainTextureUrl))
            {
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log(request.error);
                }
                else
                {
                    ApplyTerrainTexture(request, new Color(1.5f, 1f, 0.5f));
                }
            }
        }

        yield return new WaitForSecondsRealtime(1f);

        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
        GameObject model = items[127];
        for (int i = 0; i < model.transform.childCount; i++)
        {
            if (model.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                {
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                    while (mainscript.loadTexture == null)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                model.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }

    /// <summary>
    /// The request must already have finished successfully, because the downloaded texture is read
    /// from it here.
    /// </summary>
    private void ApplyTerrainTexture(UnityWebRequest request, Color terrainColor)
    {
        // This tint is set before the scene search, so it applies even if no map root matches.
        mainscript.M.nG.terrainMaterial.color = terrainColor;
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            // Every root whose lowercased name contains the text and that carries the generator
            // component is changed. With several matches, each gets its own new material.
            if (root.name.ToLower().Contains("newmap") && root.GetComponent<newNewRandomMapGenRegi>() != null)
            {
                GameObject terrain = root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab;
                MeshRenderer terrainRenderer = terrain.GetComponent<MeshRenderer>();
                // Replaces the renderer's material with a fresh one on the named shader instead of
                // editing the existing one.
                terrainRenderer.material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                terrainRenderer.material.mainTexture = DownloadHandlerTexture.GetContent(request);
                // Repeats the texture 250 times along each axis of the mesh's UVs. The 0.25 alpha
                // then goes to the material's colour.
                terrainRenderer.material.mainTextureScale = new Vector2(250f, 250f);
                terrainRenderer.material.color = new Color(1f, 1f, 1f, 0.25f);
                BoxCollider terrainCollider = terrain.GetComponent<BoxCollider>();
                terrainCollider.isTrigger = true;
                // With centre -50000 and height 100000, the box runs in local space from the
                // object's origin down to -100000. The y scale set below shrinks it by the same
                // 0.001 factor. Because it is a trigger, nothing collides with it.
                terrainCollider.size = new Vector3(1f, 100000f, 1f);
                terrainCollider.center = new Vector3(0f, -50000f, 0f);
                // Flattens the terrain to a thousandth of its height while keeping its x and z
                // scale.
                terrain.transform.localScale = new Vector3(terrain.transform.localScale.x, 0.001f, terrain.transform.localScale.z);
                terrain.AddComponent<water>();
                terrain.layer = 1;
                // The root is switched on only after its terrain is reconfigured, so it becomes
                // active already in the new state.
                root.SetActive(true);
            }
        }
    }
}
