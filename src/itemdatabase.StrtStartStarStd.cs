/*
 * Four private coroutines on the item database set up the world, each following the same sequence.
 * When mainmenuscript.tropical is set, each downloads a texture. If the download succeeds, it
 * tints the shared terrain material and turns the terrain prefab of every matching map root into a
 * flat, see-through water layer. When the flag is not set, the terrain material is reset to white.
 * Every path then waits one real-time second, spawns one item prefab, and textures matching
 * children of another item prefab from an image that mainscript loads into the shared
 * mainscript.loadTexture. The variants differ only in extras: start also strips textures from
 * glass materials, and Std switches snow settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class itemdatabase : MonoBehaviour
{
	/// <summary>
	/// Base variant with no extra steps. A failed download is only logged, and the coroutine still
	/// goes on to the spawn and texturing steps below.
	/// </summary>
	private IEnumerator Strt()
	{
		if (mainmenuscript.tropical)
		{
			// The request is disposed when the using block ends, so the downloaded texture must be
			// read from it inside this block.
			using (UnityWebRequest unityWebRequest = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
			{
				yield return unityWebRequest.SendWebRequest();
				if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
				{
					Debug.Log(unityWebRequest.error);
				}
				else
				{
					// Color does not clamp its components, so red at 1.5 is kept as given and
					// tints the terrain toward yellow-orange.
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);
					GameObject[] rootGameObjects = SceneManager.GetActiveScene().GetRootGameObjects();
					for (int i = 0; i < rootGameObjects.Length; i++)
					{
						GameObject root = rootGameObjects[i];
						// Matching is a case-insensitive substring test, and a root qualifies only
						// if it also carries the map generator component.
						if (root.name.ToLower().Contains("newmap") && root.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							// The material is replaced first so that the texture, tiling and color
							// set on the next lines land on this new material rather than the old
							// one.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							// Tiling of 250 by 250 repeats the downloaded image 250 times along
							// each axis of the surface.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							// Alpha 0.25 lets what lies below show through the layer.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							// As a trigger, the collider no longer blocks movement and only
							// reports overlaps.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							// Combined with the y scale of 0.001 set two lines down, a local
							// height of 100000 gives a world height of 100, and the center at
							// -50000 becomes -50. The volume therefore runs from the surface down
							// to 100 units below it, given unscaled parents.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							// Only y is flattened; x and z are read back so the footprint keeps
							// its existing size.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							// The root is activated after its prefab is changed, whether or not it
							// was active before.
							root.SetActive(true);
						}
					}
				}
			}
		}
		else
		{
			mainscript.M.nG.terrainMaterial.color = Color.white;
		}
		// WaitForSecondsRealtime ignores Time.timeScale, so this one-second pause still ends while
		// the game is paused.
		yield return new WaitForSecondsRealtime(1f);
		// Spawns the prefab at index 132 at a fixed point with a random yaw from 0 to 360 degrees,
		// and hands the new instance to PostSpawn.
		mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		// The loop works on the entry stored in items, not on a spawned instance of it.
		GameObject truck = items[127];
		int j = 0;
		while (j < truck.transform.childCount)
		{
			if (truck.transform.GetChild(j).name.ToLower().Contains("cybertruck"))
			{
				// The load is started only when nothing is cached yet, so later matching children,
				// and later runs, reuse the image already in mainscript.loadTexture.
				if (mainscript.loadTexture == null)
				{
					StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				// Polls every 0.1 scaled seconds. If getTexture never sets loadTexture, the
				// coroutine stays here and no child is textured. With Time.timeScale at 0, the
				// wait does not advance.
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				// Reading material gives this renderer its own material instance, so other
				// renderers sharing the original keep their texture.
				truck.transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			j++;
		}
	}

	/// <summary>
	/// Same flow as Strt, with one addition: after each matching map root is changed, the main
	/// texture is removed from every glass material in the item prefabs.
	/// </summary>
	private IEnumerator start()
	{
		if (mainmenuscript.tropical)
		{
			using (UnityWebRequest unityWebRequest = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
			{
				yield return unityWebRequest.SendWebRequest();
				if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
				{
					Debug.Log(unityWebRequest.error);
				}
				else
				{
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);
					GameObject[] rootGameObjects = SceneManager.GetActiveScene().GetRootGameObjects();
					for (int i = 0; i < rootGameObjects.Length; i++)
					{
						GameObject root = rootGameObjects[i];
						if (root.name.ToLower().Contains("newmap") && root.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							root.SetActive(true);
							// This runs inside the root loop, so with several matching roots the
							// glass pass repeats once per root, giving the same result each time.
							foreach (GameObject item in items)
							{
								MeshRenderer[] componentsInChildren = item.GetComponentsInChildren<MeshRenderer>();
								int j = 0;
								while (j < componentsInChildren.Length)
								{
									MeshRenderer meshRenderer = componentsInChildren[j];
									// The substring test is case-insensitive, so the instance
									// suffix Unity appends to a copied material's name does not
									// stop a match.
									if (meshRenderer.material.name.ToLower().Contains("glass"))
									{
										// Only the texture is cleared; the material, its shader
										// and its color stay.
										meshRenderer.material.mainTexture = null;
									}
									j++;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			mainscript.M.nG.terrainMaterial.color = Color.white;
		}
		yield return new WaitForSecondsRealtime(1f);
		mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		GameObject truck = items[127];
		int k = 0;
		while (k < truck.transform.childCount)
		{
			if (truck.transform.GetChild(k).name.ToLower().Contains("cybertruck"))
			{
				if (mainscript.loadTexture == null)
				{
					StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				truck.transform.GetChild(k).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			k++;
		}
	}

	/// <summary>
	/// Behaves the same as Strt: terrain setup, a one-second wait, the spawn, then child texturing,
	/// with no extra steps.
	/// </summary>
	private IEnumerator Star()
	{
		if (mainmenuscript.tropical)
		{
			using (UnityWebRequest unityWebRequest = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
			{
				yield return unityWebRequest.SendWebRequest();
				if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
				{
					Debug.Log(unityWebRequest.error);
				}
				else
				{
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);
					GameObject[] rootGameObjects = SceneManager.GetActiveScene().GetRootGameObjects();
					for (int i = 0; i < rootGameObjects.Length; i++)
					{
						GameObject root = rootGameObjects[i];
						if (root.name.ToLower().Contains("newmap") && root.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							root.SetActive(true);
						}
					}
				}
			}
		}
		else
		{
			mainscript.M.nG.terrainMaterial.color = Color.white;
		}
		yield return new WaitForSecondsRealtime(1f);
		mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		GameObject truck = items[127];
		int j = 0;
		while (j < truck.transform.childCount)
		{
			if (truck.transform.GetChild(j).name.ToLower().Contains("cybertruck"))
			{
				if (mainscript.loadTexture == null)
				{
					StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				truck.transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			j++;
		}
	}

	/// <summary>
	/// Same flow as Strt, except that the tropical success path also turns snow off, and the other
	/// branch shows the snow toggle again.
	/// </summary>
	private IEnumerator Std()
	{
		if (mainmenuscript.tropical)
		{
			using (UnityWebRequest unityWebRequest = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
			{
				yield return unityWebRequest.SendWebRequest();
				if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
				{
					Debug.Log(unityWebRequest.error);
				}
				else
				{
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);
					GameObject[] rootGameObjects = SceneManager.GetActiveScene().GetRootGameObjects();
					for (int i = 0; i < rootGameObjects.Length; i++)
					{
						GameObject root = rootGameObjects[i];
						if (root.name.ToLower().Contains("newmap") && root.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							root.SetActive(true);
							// Hides the TSnow object and sets BSnow to false together. The
							// non-tropical branch shows TSnow again but leaves BSnow unchanged.
							mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
							mainscript.M.Settings.BSnow = false;
							// Deactivating a spawnable's prefab makes instances created from it
							// afterwards start inactive; objects already spawned are not touched
							// here.
							foreach (newGenScript.spawnAble spawnAble in mainscript.M.nG.spawnAbles)
							{
								if (spawnAble.prefab.name.ToLower().Contains("snowman"))
								{
									spawnAble.prefab.SetActive(false);
								}
							}
						}
					}
				}
			}
		}
		else
		{
			mainscript.M.nG.terrainMaterial.color = Color.white;
			mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
		}
		yield return new WaitForSecondsRealtime(1f);
		mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		GameObject truck = items[127];
		int j = 0;
		while (j < truck.transform.childCount)
		{
			if (truck.transform.GetChild(j).name.ToLower().Contains("cybertruck"))
			{
				// mainscript.loadTexture is shared with the other variants, so whichever variant
				// reaches this point first starts the file load.
				if (mainscript.loadTexture == null)
				{
					StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				truck.transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			j++;
		}
	}
}
