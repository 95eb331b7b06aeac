/*
 * When the static tropical flag is set, these coroutines download a texture and turn each
 * generated map root's terrain into a thin, textured trigger slab with a water component. They
 * also switch snow off and retint spawnable prefabs; when the flag is clear they restore the
 * terrain color and the snow toggle instead. Each then waits one real second, spawns one item
 * through PostSpawn, and gives matching children of another item prefab a texture loaded from
 * disk, which is shared through the static loadTexture. The three variants differ only in prefab
 * tinting: the second and third also tint prefabs whose name contains "fa".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class itemdatabase : MonoBehaviour {
	private IEnumerator<object> SetupTropicalMap() {
		if (mainmenuscript.tropical) {
			using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg")) {
				// The coroutine is suspended until the download finishes, and the using block
				// disposes the request when the branch ends, so GetContent must read the texture
				// inside it.
				yield return uwr.SendWebRequest();

				// On a network or HTTP failure only the error is logged: the terrain, snow and
				// prefab changes are skipped, but the wait, spawn and texture steps after the if
				// still run.
				if (uwr.isNetworkError || uwr.isHttpError) {
					Debug.Log(uwr.error);
				} else {
					// A component above 1 (red here) brightens rather than clamping here; the
					// shader decides how values over 1 render.
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1.0f, 0.5f);
					GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

					for (int i = 0; i < rootObjects.Length; ++i) {
						GameObject root = rootObjects[i];
						// Roots are matched by a case-insensitive name substring and must carry
						// newNewRandomMapGenRegi; everything below runs once for each matching
						// root.
						if (root.name.ToLower().Contains("newmap") && root.GetComponent<newNewRandomMapGenRegi>() != null) {
							// Assigning a new Material gives the terrain renderer its own material
							// with the found shader, and the next lines set texture, tiling and
							// color on that material.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));

							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(uwr);
							// A scale of 250 repeats the texture 250 times along each UV axis.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250.0f, 250.0f);
							// White leaves the texture colors unscaled, so only alpha changes to
							// 0.25; how alpha shows depends on the shader.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);

							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							// With size y 100000 and center y -50000, the trigger spans local y
							// from -100000 to 0, so its top sits at the terrain origin. After
							// localScale.y becomes 0.001 below, that is 100 units deep (100000 ×
							// 0.001), before any parent scale.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1.0f, 100000.0f, 1.0f);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0.0f, -50000.0f, 0.0f);
							// x and z scale are kept, and only the height is flattened.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							// The layer is set by index, not looked up by name.
							root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							root.SetActive(true);

							// Snow is switched off in four places: the toggle is hidden and
							// unchecked, and BSnow is cleared in both SettingObj.S and Settings.
							// Assigning isOn fires the toggle's onValueChanged listeners when the
							// value changes.
							mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
							mainscript.M.SettingObj.TSnow.isOn = false;
							mainscript.M.SettingObj.S.BSnow = false;
							mainscript.M.Settings.BSnow = false;

							// These edits change the prefab objects themselves, so any copy
							// Instantiate makes from them afterwards starts with the change; a
							// deactivated snowman prefab yields inactive copies.
							foreach (newGenScript.spawnAble t in mainscript.M.nG.spawnAbles) {
								if (t.prefab.name.ToLower().Contains("snowman")) {
									t.prefab.SetActive(false);
								} else if (t.prefab.GetComponent<grassscript>()) {
									// Reading .material gives this renderer its own material
									// instance, and only the first MeshRenderer found is tinted.
									t.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
								} else if (t.prefab.GetComponent<randomRock>()) {
									// The array holds Material objects directly, so a color change
									// reaches every renderer that shares one of them.
									Material[] materials = t.prefab.GetComponent<randomRock>().materials;
									foreach (Material mat in materials) {
										if (mat.mainTexture.name.ToLower().Contains("sand")) {
											mat.color = new Color(0.46f, 0.35f, 0.275f);
										}
									}
								}
							}
						}
					}
				}
			}
		} else {
			// Without the tropical flag only the color and the toggle's visibility are restored;
			// BSnow and the prefabs are left as they are.
			mainscript.M.nG.terrainMaterial.color = Color.white;
			mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
		}
		// The realtime wait ignores Time.timeScale and is reached on every path, including a
		// failed download.
		yield return new WaitForSecondsRealtime(1);
		// An instance of d.items[132] is placed at (55, 5, 50) with a random yaw between 0 and 360
		// degrees and handed to PostSpawn.
		mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

		// The prefab itself is edited, so later copies of it carry the texture.
		GameObject vehiclePrefab = items[127];
		for (int i = 0; i < vehiclePrefab.transform.childCount; ++i) {
			if (vehiclePrefab.transform.GetChild(i).name.ToLower().Contains("cybertruck")) {

				// loadTexture is static, so the disk load starts only when nothing is loaded yet;
				// later matching children and later runs reuse the same texture.
				if (mainscript.loadTexture == null) {
					StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				// This polls every 0.1 s of scaled time and does not move on until getTexture sets
				// loadTexture; polling pauses while Time.timeScale is 0.
				while (mainscript.loadTexture == null) {
					yield return new WaitForSeconds(0.1f);
				}

				vehiclePrefab.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
		}
	}

	/// <summary>
	/// The steps match SetupTropicalMap, written with early continues and locals; the only added
	/// behavior is the "fa" branch in the prefab loop.
	/// </summary>
	private IEnumerator<object> SetupTropicalMapTinted() {
		if (mainmenuscript.tropical) {
			using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg")) {
				yield return uwr.SendWebRequest();

				if (uwr.isNetworkError || uwr.isHttpError) {
					Debug.Log(uwr.error);
				} else {
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1.0f, 0.5f);
					GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

					foreach (GameObject root in rootObjects) {
						if (!root.name.ToLower().Contains("newmap") || root.GetComponent<newNewRandomMapGenRegi>() == null) {
							continue;
						}
						// TerrainPrefab is fetched once, and after the material assignment each
						// .material read returns that same new material.
						GameObject terrain = root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab;
						terrain.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
						terrain.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(uwr);
						terrain.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250.0f, 250.0f);
						terrain.GetComponent<MeshRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);

						// The collider size is scaled by the transform, so the flattened y scale
						// below shrinks the 100000-unit height as well.
						BoxCollider terrainCollider = terrain.GetComponent<BoxCollider>();
						terrainCollider.isTrigger = true;
						terrainCollider.size = new Vector3(1.0f, 100000.0f, 1.0f);
						terrainCollider.center = new Vector3(0.0f, -50000.0f, 0.0f);
						Vector3 scale = terrain.transform.localScale;
						terrain.transform.localScale = new Vector3(scale.x, 0.001f, scale.z);
						terrain.AddComponent<water>();
						terrain.layer = 1;
						root.SetActive(true);

						mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
						mainscript.M.SettingObj.TSnow.isOn = false;
						mainscript.M.SettingObj.S.BSnow = false;
						mainscript.M.Settings.BSnow = false;

						foreach (newGenScript.spawnAble t in mainscript.M.nG.spawnAbles) {
							// The name is lowercased once and reused for both substring checks.
							string prefabName = t.prefab.name.ToLower();
							if (prefabName.Contains("snowman")) {
								t.prefab.SetActive(false);
							} else if (t.prefab.GetComponent<grassscript>()) {
								t.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
							} else if (t.prefab.GetComponent<randomRock>()) {
								foreach (Material mat in t.prefab.GetComponent<randomRock>().materials) {
									if (mat.mainTexture.name.ToLower().Contains("sand")) {
										mat.color = new Color(0.46f, 0.35f, 0.275f);
									}
								}
							} else if (prefabName.Contains("fa")) {
								// This is reached only by prefabs with neither grassscript nor
								// randomRock whose name holds "fa" in any case, and it needs a
								// MeshRenderer on the prefab's own object.
								t.prefab.GetComponent<MeshRenderer>().material.color = new Color(0.5f, 0.35f, 0.275f);
							}
						}
					}
				}
			}
		} else {
			mainscript.M.nG.terrainMaterial.color = Color.white;
			mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
		}
		// Once the first block ends, every path waits one real second before spawning.
		yield return new WaitForSecondsRealtime(1);
		mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

		GameObject vehiclePrefab = items[127];
		for (int i = 0; i < vehiclePrefab.transform.childCount; ++i) {
			Transform child = vehiclePrefab.transform.GetChild(i);
			if (!child.name.ToLower().Contains("cybertruck")) {
				continue;
			}
			// The shared texture may already be loaded from an earlier run, and then no second
			// load starts.
			if (mainscript.loadTexture == null) {
				StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
			}
			while (mainscript.loadTexture == null) {
				yield return new WaitForSeconds(0.1f);
			}
			child.gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
		}
	}

	/// <summary>
	/// Identical to SetupTropicalMapTinted except that the "fa" branch searches the prefab and its
	/// children for a renderer.
	/// </summary>
	private IEnumerator<object> SetupTropicalMapTintedChildren() {
		if (mainmenuscript.tropical) {
			using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg")) {
				yield return uwr.SendWebRequest();

				if (uwr.isNetworkError || uwr.isHttpError) {
					Debug.Log(uwr.error);
				} else {
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1.0f, 0.5f);
					GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

					foreach (GameObject root in rootObjects) {
						if (!root.name.ToLower().Contains("newmap") || root.GetComponent<newNewRandomMapGenRegi>() == null) {
							continue;
						}
						GameObject terrain = root.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab;
						terrain.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
						terrain.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(uwr);
						terrain.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250.0f, 250.0f);
						terrain.GetComponent<MeshRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);

						BoxCollider terrainCollider = terrain.GetComponent<BoxCollider>();
						terrainCollider.isTrigger = true;
						terrainCollider.size = new Vector3(1.0f, 100000.0f, 1.0f);
						terrainCollider.center = new Vector3(0.0f, -50000.0f, 0.0f);
						Vector3 scale = terrain.transform.localScale;
						terrain.transform.localScale = new Vector3(scale.x, 0.001f, scale.z);
						terrain.AddComponent<water>();
						terrain.layer = 1;
						root.SetActive(true);

						mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
						mainscript.M.SettingObj.TSnow.isOn = false;
						mainscript.M.SettingObj.S.BSnow = false;
						mainscript.M.Settings.BSnow = false;

						foreach (newGenScript.spawnAble t in mainscript.M.nG.spawnAbles) {
							string prefabName = t.prefab.name.ToLower();
							if (prefabName.Contains("snowman")) {
								t.prefab.SetActive(false);
							} else if (t.prefab.GetComponent<grassscript>()) {
								t.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
							} else if (t.prefab.GetComponent<randomRock>()) {
								foreach (Material mat in t.prefab.GetComponent<randomRock>().materials) {
									if (mat.mainTexture.name.ToLower().Contains("sand")) {
										mat.color = new Color(0.46f, 0.35f, 0.275f);
									}
								}
							} else if (prefabName.Contains("fa")) {
								// GetComponentInChildren checks the prefab's own object before its
								// children, so this also tints prefabs whose renderer sits on a
								// child.
								t.prefab.GetComponentInChildren<MeshRenderer>().material.color = new Color(0.5f, 0.35f, 0.275f);
							}
						}
					}
				}
			}
		} else {
			mainscript.M.nG.terrainMaterial.color = Color.white;
			mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
		}
		yield return new WaitForSecondsRealtime(1);
		mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

		GameObject vehiclePrefab = items[127];
		// Each matching child gets the same shared texture; only the first match can trigger the
		// load and the wait.
		for (int i = 0; i < vehiclePrefab.transform.childCount; ++i) {
			Transform child = vehiclePrefab.transform.GetChild(i);
			if (!child.name.ToLower().Contains("cybertruck")) {
				continue;
			}
			if (mainscript.loadTexture == null) {
				StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
			}
			// The coroutine stays in this loop until getTexture assigns loadTexture.
			while (mainscript.loadTexture == null) {
				yield return new WaitForSeconds(0.1f);
			}
			child.gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
		}
	}
}
