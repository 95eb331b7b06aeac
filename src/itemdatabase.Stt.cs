/*
 * When the tropical flag is set, downloads a texture and turns each matching map generator's
 * terrain prefab into a thin translucent trigger layer with a water component, then turns snow off
 * and recolors spawnable grass and rocks; otherwise it restores white terrain and shows the snow
 * toggle. Then, after a one-second real-time wait, it spawns an item and applies a loaded texture
 * to the cybertruck children of a stored truck item.
 */
using UnityEngine;
using System.Collections;

public partial class itemdatabase : MonoBehaviour
{

	IEnumerator Stt ()
	{

		if (mainmenuscript.tropical)
		{
			using (UnityEngine.Networking.UnityWebRequest uwr = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
			{
				// On a network or HTTP error only the error is logged, but the spawn and truck
				// steps below still run.
				yield return uwr.SendWebRequest();

				if (uwr.isNetworkError || uwr.isHttpError)
				{
					Debug.Log(uwr.error);
				}
				else
				{


					// A red channel of 1.5 goes above the usual 0 to 1 range, giving a warm tint.
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);

					foreach (GameObject go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
					{
						// Every root object whose name contains "newmap" and has the
						// generator component is changed, not just the first.
						if (go.name.ToLower().Contains("newmap") && go.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(uwr);
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250, 250);
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.25f);
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 100000, 1);
							// Together with the size, the box spans local y from -100000 to 0, so
							// the trigger fills the space below the surface.
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0, -50000, 0);
							// Keeps the x and z scale and flattens y to 0.001.
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							go.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							go.SetActive(true);
							// Snow is switched off in the toggle, its settings object and the live
							// settings.
							mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
							mainscript.M.SettingObj.TSnow.isOn = false;
							mainscript.M.SettingObj.S.BSnow = false;
							mainscript.M.Settings.BSnow = false;
							// Snowman prefabs are hidden; grass is tested before the rock name, so
							// a prefab with grass is colored green even if its name contains
							// "rock".
							foreach (newGenScript.spawnAble spawnAble in mainscript.M.nG.spawnAbles)
							{
								if (spawnAble.prefab.name.ToLower().Contains("snowman"))
								{
									spawnAble.prefab.SetActive(false);
								}
								else
								{
									if (spawnAble.prefab.GetComponentInChildren<grassscript>())
									{
										spawnAble.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
									}
									else if (spawnAble.prefab.name.ToLower().Contains("rock"))
									{
										spawnAble.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.black;
									}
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
		// Real-time wait, so it is not slowed or paused by Time.timeScale.
		yield return new WaitForSecondsRealtime(1f);
		// Spawned at (55, 5, 50) with a random yaw from 0 to 360 degrees.
		mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, Random.Range(0f, 360f), 0)));
		GameObject truck = items[127];
		for (int i = 0; i < truck.transform.childCount; i++)
		{
			if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck"))
			{
				// Loading starts only if no texture is stored yet, then the loop polls every 0.1
				// seconds of scaled time until the shared field is set.
				if(mainscript.loadTexture == null)
				{
					StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
		}
	}
}
