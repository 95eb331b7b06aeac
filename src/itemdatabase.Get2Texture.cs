/*
 * Five coroutines each download one image over HTTP, reskin the terrain tile prefab of every root
 * map object with it, then spawn an item and texture a vehicle model. On a good download they tint
 * the terrain material held by mainscript.M.nG. They then give TerrainPrefab a fresh material
 * built from a named shader with the image tiled 500 times, make its box collider a trigger,
 * flatten it to 0.001 in Y and activate the map object. On a failed download the map is left as it
 * was, but the spawn and vehicle steps still run. The coroutines differ in tint and shader;
 * getSTexture and getMTexture also add a water component, and getMTexture also reshapes the
 * collider.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public partial class itemdatabase : MonoBehaviour
{
    
    
    /// <summary>
    /// Uses the "Particles/Standard Surface" shader and a tint of (1, 0.7, 0.125); the other four
    /// coroutines use the mobile multiply shader.
    /// </summary>
    IEnumerator get2Texture()
    {
        var request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
        // Yielding the send operation suspends the coroutine until the download completes or
        // fails, so the checks below always see a finished request.
        yield return request.SendWebRequest();

        // Either a connection failure or an HTTP error status counts as failure; only the error
        // text is logged and the whole map block is skipped.
        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            // Changes the color of the material object held by mainscript.M.nG in place, so every
            // renderer sharing that material shows the new tint.
            mainscript.M.nG.terrainMaterial.color = new Color(1, 0.7f, 0.125f);
            // Only root objects are scanned, so a map object nested under another object is not
            // found.
            GameObject[] objs = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var obj in objs)
            {
                // The name test is a case-insensitive substring match, so "NewMap_01" qualifies;
                // the object must also carry the map component.
                if (obj.name.ToLower().Contains("newmap") && obj.GetComponent<newNewRandomMapGenRegi>() != null)
                {
                    // The renderer gets a new material rather than edits to its old one; each
                    // later read of .material in this block returns that new material.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Standard Surface"));
                    // GetContent is read before the Dispose call below, because disposing the
                    // request also releases its download handler.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                    // A scale of 500 repeats the image 500 times along each UV axis, so on a mesh
                    // with 0-to-1 UVs one copy spans 1/500 of the tile's width.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500, 500);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.25f);
                    // As a trigger the tile reports overlaps instead of blocking bodies, so
                    // objects pass through the flattened surface.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                    // Only Y is replaced; X and Z keep the prefab's current values, so a scale of
                    // (10, 2, 10) becomes (10, 0.001, 10).
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                    // Activation comes after the prefab edits, so any instance made from
                    // TerrainPrefab once the object is enabled carries the new material, trigger
                    // and scale.
                    obj.SetActive(true);
                }
            }
        }
        // Reached on both outcomes, so the request is released whether or not the download
        // succeeded.
        request.Dispose();
        // A one-second wait in real time, unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(1f);
        // Spawns d.items[132] at (55, 5, 50) with a random yaw between 0 and 360 degrees and
        // passes the new instance to PostSpawn.
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        // The texture goes onto this entry of the class's own items array directly, not onto a
        // spawned copy.
        GameObject truck = items[127];
        // Every child whose lowercased name contains the tested substring gets the same loaded
        // texture.
        for (int i = 0;i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // The load is started only while mainscript.loadTexture is still null, so a second
                // matching child or a later run reuses the texture already loaded.
                if(mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                // Polls every 0.1 scaled seconds until the started load fills loadTexture; the
                // child's material is not touched before then.
                while(mainscript.loadTexture == null)
                    yield return new WaitForSeconds(0.1f);
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Same flow as get2Texture, but with the mobile multiply shader and a tint of (1, 0.575, 0.3).
    /// </summary>
    IEnumerator get3Texture()
    {
        var request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
        yield return request.SendWebRequest();

        // On failure the terrain keeps its old material, yet the spawn and vehicle steps below
        // still run.
        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            mainscript.M.nG.terrainMaterial.color = new Color(1,0.575f,0.3f);
            GameObject[] objs = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var obj in objs)
            {
                if (obj.name.ToLower().Contains("newmap") && obj.GetComponent<newNewRandomMapGenRegi>() != null)
                {
                    // The multiply shader is found by name at run time, so it must be resolvable
                    // by Shader.Find in the running build.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500, 500);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.25f);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                    // Enabled only after the edits above, as in get2Texture.
                    obj.SetActive(true);
                }
            }
        }
        request.Dispose();
        // The one-second real-time pause separates the map change from the item spawn.
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // The same shared texture check as in get2Texture, so the file is loaded at most
                // once across all the coroutines.
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                while (mainscript.loadTexture == null)
                    yield return new WaitForSeconds(0.1f);
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Identical to get3Texture except for the tint of (1, 0.625, 0.3).
    /// </summary>
    IEnumerator get4Texture()
    {
        var request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
        yield return request.SendWebRequest();

        // A failed request skips only the map block; execution falls through to Dispose.
        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            mainscript.M.nG.terrainMaterial.color = new Color(1, 0.625f, 0.3f);
            GameObject[] objs = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var obj in objs)
            {
                if (obj.name.ToLower().Contains("newmap") && obj.GetComponent<newNewRandomMapGenRegi>() != null)
                {
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500, 500);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.25f);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                    // Turning the map object on is the last step of each match, after the prefab
                    // is fully set up.
                    obj.SetActive(true);
                }
            }
        }
        request.Dispose();
        yield return new WaitForSecondsRealtime(1f);
        // The item is spawned whether or not the download succeeded.
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                while (mainscript.loadTexture == null)
                    yield return new WaitForSeconds(0.1f);
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Matches get4Texture, tint and shader included, and also attaches a water component to
    /// TerrainPrefab.
    /// </summary>
    IEnumerator getSTexture()
    {
        var request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            mainscript.M.nG.terrainMaterial.color = new Color(1, 0.625f, 0.3f);
            GameObject[] objs = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var obj in objs)
            {
                if (obj.name.ToLower().Contains("newmap") && obj.GetComponent<newNewRandomMapGenRegi>() != null)
                {
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500, 500);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.25f);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                    // AddComponent runs on every call, so running this coroutine twice puts two
                    // water components on the same prefab.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                    obj.SetActive(true);
                }
            }
        }
        request.Dispose();
        yield return new WaitForSecondsRealtime(1f);
        // The spawn position and random yaw are the same as in the other coroutines.
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                while (mainscript.loadTexture == null)
                    yield return new WaitForSeconds(0.1f);
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    /// <summary>
    /// Like getSTexture but with a tint of (1, 0.75, 0.3), and it also resizes and moves the
    /// trigger box before the tile is flattened.
    /// </summary>
    IEnumerator getMTexture()
    {
        var request = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg");
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            mainscript.M.nG.terrainMaterial.color = new Color(1, 0.75f, 0.3f);
            GameObject[] objs = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var obj in objs)
            {
                if (obj.name.ToLower().Contains("newmap") && obj.GetComponent<newNewRandomMapGenRegi>() != null)
                {
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(500, 500);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.25f);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
                    // Collider size is in local units, so the 0.001 Y scale applied two lines
                    // below still shrinks it: 1000 × 0.001 gives about 1 unit of height, keeping
                    // real depth under the flat mesh.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 1000, 1);
                    // A center of -500 puts the box's top at the tile's surface, so the trigger
                    // volume lies entirely below it, about 1 world unit deep once the 0.001 Y
                    // scale is applied.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0, -500, 0);
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
                    // Added after the collider is reshaped, so the water component is attached to
                    // the prefab with the deep trigger already in place.
                    obj.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
                    obj.SetActive(true);
                }
            }
        }
        // Released after the map block on both outcomes, as in the other coroutines.
        request.Dispose();
        yield return new WaitForSecondsRealtime(1f);
        mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));
        GameObject truck = items[127];
        for (int i = 0; i < truck.transform.childCount; i++)
        {
            if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
            {
                // Loads the vehicle texture only if no earlier run or child has loaded it yet.
                if (mainscript.loadTexture == null)
                    StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
                while (mainscript.loadTexture == null)
                    yield return new WaitForSeconds(0.1f);
                truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
}
