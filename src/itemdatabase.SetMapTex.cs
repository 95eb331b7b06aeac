/*
 * Four coroutines that restyle the generated map and some prefabs. They differ only in how much
 * snow state they clear and how they treat grass. When mainmenuscript.tropical is set, each one
 * fetches a texture over HTTP. For every root scene object whose name contains "newmap" and that
 * carries a newNewRandomMapGenRegi, it rebuilds that generator's terrain prefab as a flat,
 * translucent trigger with a water component, then turns snow off and edits the spawnable prefabs
 * in mainscript.M.nG. Otherwise it restores a white terrain tint and shows the snow toggle. Every
 * variant then waits one real-time second, spawns items[132] through mainscript.M.PostSpawn, and
 * puts the shared mainscript.loadTexture on matching children of items[127].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class itemdatabase : MonoBehaviour
{
    /// <summary>
    /// In tropical mode, downloads the sand texture and turns every "newmap" generator's terrain
    /// prefab into shallow water. It also switches snow off and disables snowmen and "brabenex"
    /// prefabs. It then spawns items[132] and textures the matching children of items[127].
    /// </summary>
    IEnumerator setMapTex()
    {
        // The tropical branch does all its terrain and snow work only after a successful download.
        // A failed request leaves the terrain colour and snow settings as they were, and the
        // coroutine still goes on to the spawn step below.
        if (mainmenuscript.tropical)
        {
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
            // Yielding the request operation suspends the coroutine until the download finishes,
            // so the texture is ready before GetContent reads it.
            yield return www.SendWebRequest();

            // Either flag means there is no usable texture. Only the error text is logged; no
            // retry is made and no fallback texture is used.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // Unity Color channels may exceed 1. Red 1.5, green 1 and blue 0.5 scale the
                // shared terrain material toward a warm tint rather than clamping it.
                mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);

                // Only root objects are scanned, so a generator nested under another object is
                // never found. ToLower makes the "newmap" match case-insensitive.
                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (go.name.ToLower().Contains("newmap") && go.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        // A fresh material built on the named multiply shader replaces the
                        // prefab's renderer material. The texture, tiling and colour lines after
                        // it all act on this new material.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                        // A scale of 250 on each axis repeats the downloaded image 250 times
                        // across every terrain tile, so a single photo reads as fine grain.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
                        // Alpha 0.25 with the multiply shader keeps the surface faint, so it reads
                        // as shallow water over what lies below.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                        // As a trigger, the collider reports overlaps but no longer blocks bodies,
                        // so objects sink into the surface instead of resting on it.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        // Size and center are in local space and get multiplied by the y scale of
                        // 0.001 set two lines down. The 100000-unit height becomes 100 world
                        // units, and the -50000 center becomes -50. The trigger then spans from
                        // the tile surface down to 100 units below it.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 100000, 1);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0, -50000, 0);
                        // Only the y scale is flattened, to 0.001; x and z keep their existing
                        // values, so the tile footprint is unchanged.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                        // The water component goes on the prefab itself, so each tile the
                        // generator creates afterwards carries it.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                        // Layer 1 is Unity's built-in TransparentFX layer.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
                        // The generator root is activated only after its prefab is fully
                        // reconfigured, so tiles it produces from then on use the water setup.
                        go.SetActive(true);

                        // This step sits inside the generator loop. If no root object matches
                        // "newmap", snow stays on and the spawnable prefabs are left untouched.
                        mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
                        mainscript.M.Settings.BSnow = false;

                        // This changes the prefabs themselves, not instances, so only objects
                        // spawned after this point are affected. Snowmen and "brabenex" prefabs
                        // are deactivated.
                        foreach (newGenScript.spawnAble sa in mainscript.M.nG.spawnAbles)
                        {
                            if (sa.prefab.name.ToLower().Contains("snowman") || sa.prefab.name.ToLower().Contains("brabenex"))
                            {
                                sa.prefab.SetActive(false);
                            }
                        }
                    }
                }
            }

            // Dispose runs after both success and failure and frees the request's native
            // resources. The texture already taken by GetContent is assigned before this point.
            www.Dispose();
            www = null;
        }
        else
        {
            // The non-tropical branch resets only the tint and toggle visibility. It does not undo
            // prefab edits left by an earlier tropical run.
            mainscript.M.nG.terrainMaterial.color = Color.white;
            mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
        }

        // WaitForSecondsRealtime ignores Time.timeScale, so this one-second pause still ends while
        // the game is paused.
        yield return new WaitForSecondsRealtime(1f);

        // The prefab comes from the static itemdatabase.d instance, while the next lines read this
        // instance's items. It spawns at (55, 5, 50) with a random yaw between 0 and 360 degrees,
        // and PostSpawn receives the new instance.
        mainscript.M.PostSpawn(UnityEngine.Object.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

        // items[127] is a prefab, so retexturing its children affects every copy instantiated
        // afterwards.
        GameObject truck = items[127];

        // Only direct children are checked, so a matching renderer deeper in the hierarchy is not
        // retextured.
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null) StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));

                while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f);

                // GetComponent assumes each matching child has a MeshRenderer of its own. A
                // matching child without one would throw here.
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }

        truck = null;
    }

    /// <summary>
    /// Same flow as setMapTex, but in the tropical branch it also sets the snow toggle's isOn to
    /// false and clears SettingObj.S.BSnow. It therefore resets the toggle control as well as the
    /// runtime setting.
    /// </summary>
    IEnumerator setMapTexNoSnow()
    {
        if (mainmenuscript.tropical)
        {
            // The download, failure handling and terrain rebuild match setMapTex step for step, so
            // a change to one copy normally has to be repeated in all four.
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);

                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (go.name.ToLower().Contains("newmap") && go.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 100000, 1);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0, -50000, 0);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
                        go.SetActive(true);

                        mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
                        // Setting isOn unticks the toggle even though its object is hidden on the
                        // line before. If the toggle is shown again later, it starts in the off
                        // state.
                        mainscript.M.SettingObj.TSnow.isOn = false;
                        // Both SettingObj.S.BSnow and Settings.BSnow are cleared, so neither
                        // settings holder is left with snow on.
                        mainscript.M.SettingObj.S.BSnow = false;
                        mainscript.M.Settings.BSnow = false;

                        foreach (newGenScript.spawnAble sa in mainscript.M.nG.spawnAbles)
                        {
                            if (sa.prefab.name.ToLower().Contains("snowman") || sa.prefab.name.ToLower().Contains("brabenex"))
                            {
                                // Snowman and "brabenex" prefabs are deactivated before any copies
                                // are made, so copies spawned later start inactive.
                                sa.prefab.SetActive(false);
                            }
                        }
                    }
                }
            }

            www.Dispose();
            www = null;
        }
        else
        {
            // As in setMapTex, the non-tropical branch brings back the toggle's visibility but
            // leaves its isOn state as it is.
            mainscript.M.nG.terrainMaterial.color = Color.white;
            mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
        }

        yield return new WaitForSecondsRealtime(1f);

        // The spawn and texture steps below are the same as in setMapTex. Even after a failed
        // download they still run after the one-second wait.
        mainscript.M.PostSpawn(UnityEngine.Object.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

        GameObject truck = items[127];

        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // If the texture load never completes, this coroutine keeps polling every 0.1
                // seconds and never reaches the assignment below.
                if (mainscript.loadTexture == null) StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));

                while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f);

                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }

        truck = null;
    }

    /// <summary>
    /// Like setMapTexNoSnow, but leaves "brabenex" active and tints grass prefabs green.
    /// </summary>
    IEnumerator setMapTexNature()
    {
        if (mainmenuscript.tropical)
        {
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);

                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (go.name.ToLower().Contains("newmap") && go.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        // The terrain rebuild matches the earlier variants. Only the loop over
                        // spawnable prefabs differs.
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 100000, 1);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0, -50000, 0);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
                        go.SetActive(true);

                        mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
                        mainscript.M.SettingObj.TSnow.isOn = false;
                        mainscript.M.SettingObj.S.BSnow = false;
                        mainscript.M.Settings.BSnow = false;

                        foreach (newGenScript.spawnAble sa in mainscript.M.nG.spawnAbles)
                        {
                            // Only snowmen are removed here. "brabenex" prefabs stay active in
                            // this variant.
                            if (sa.prefab.name.ToLower().Contains("snowman"))
                            {
                                sa.prefab.SetActive(false);
                            }
                            else if (sa.prefab.GetComponentInChildren<grassscript>())
                            {
                                // The else-if means a snowman prefab that also carries grassscript
                                // is deactivated but not tinted. GetComponentInChildren returns
                                // the first MeshRenderer found in the hierarchy, so only that one
                                // renderer's material turns green.
                                sa.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
                            }
                        }
                    }
                }
            }

            www.Dispose();
            www = null;
        }
        else
        {
            mainscript.M.nG.terrainMaterial.color = Color.white;
            mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
        }

        yield return new WaitForSecondsRealtime(1f);

        // The spawn position, random yaw and texture handling are the same as in the other
        // variants.
        mainscript.M.PostSpawn(UnityEngine.Object.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

        GameObject truck = items[127];

        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null) StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));

                while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f);

                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }

        truck = null;
    }

    /// <summary>
    /// Same flow as setMapTexNature, but it also clears the grass material's main texture, so the
    /// grass renders as plain green.
    /// </summary>
    IEnumerator setMapTexNatureAllWater()
    {
        if (mainmenuscript.tropical)
        {
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);

                foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (go.name.ToLower().Contains("newmap") && go.GetComponent<newNewRandomMapGenRegi>() != null)
                    {
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 100000, 1);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0, -50000, 0);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                        go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
                        go.SetActive(true);

                        mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
                        mainscript.M.SettingObj.TSnow.isOn = false;
                        mainscript.M.SettingObj.S.BSnow = false;
                        mainscript.M.Settings.BSnow = false;

                        foreach (newGenScript.spawnAble sa in mainscript.M.nG.spawnAbles)
                        {
                            // As in setMapTexNature, only snowmen are deactivated here; "brabenex"
                            // prefabs stay active.
                            if (sa.prefab.name.ToLower().Contains("snowman"))
                            {
                                sa.prefab.SetActive(false);
                            }
                            else if (sa.prefab.GetComponentInChildren<grassscript>())
                            {
                                sa.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
                                // Clearing mainTexture leaves only the green colour, so the grass
                                // shows no image detail at all.
                                sa.prefab.GetComponentInChildren<MeshRenderer>().material.mainTexture = null;
                            }
                        }
                    }
                }
            }

            www.Dispose();
            www = null;
        }
        else
        {
            // The non-tropical branch restores only the terrain tint and toggle visibility. It
            // does not restore grass colour or texture changed by an earlier run.
            mainscript.M.nG.terrainMaterial.color = Color.white;
            mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
        }

        yield return new WaitForSecondsRealtime(1f);

        mainscript.M.PostSpawn(UnityEngine.Object.Instantiate(itemdatabase.d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

        GameObject truck = items[127];

        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // The load and wait for the shared texture are the same as in the other three
                // variants.
                if (mainscript.loadTexture == null) StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));

                while (mainscript.loadTexture == null) yield return new WaitForSeconds(0.1f);

                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }

        truck = null;
    }
}
