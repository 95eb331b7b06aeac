using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class itemdatabase : MonoBehaviour
{
	// Token: 0x06000C96 RID: 3222 RVA: 0x00088330 File Offset: 0x00086530
	private IEnumerator Strt()
	{
		// This flag decides the whole terrain treatment. The download only happens in tropical
		// mode.
		if (mainmenuscript.tropical)
		{
			using (UnityWebRequest unityWebRequest = UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg"))
			{
				// The coroutine is suspended here until the request finishes, so the frames keep
				// running while the image downloads.
				yield return unityWebRequest.SendWebRequest();
				// On failure the texture is not applied and the terrain tint is left as it was.
				// Startup still continues to the spawn below.
				if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
				{
					Debug.Log(unityWebRequest.error);
				}
				else
				{
					// Channel values above 1 are allowed. Red is pushed past full and blue halved,
					// which gives the terrain material a warm sand cast, e.g. grey 0.5 becomes
					// 0.75, 0.5, 0.25.
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);
					GameObject[] rootGameObjects = SceneManager.GetActiveScene().GetRootGameObjects();
					for (int i = 0; i < rootGameObjects.Length; i++)
					{
						GameObject gameObject = rootGameObjects[i];
						// Name matching is case-insensitive, and the component check stops the
						// chain below from dereferencing a missing map generator.
						if (gameObject.gameObject.name.ToLower().Contains("newmap") && gameObject.gameObject.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							// The Multiply particle shader darkens whatever is underneath by the
							// texture. Combined with the 0.25 alpha set below, this makes the
							// terrain read as a tinted, see-through surface instead of solid
							// ground.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							// The texture must be read before the using block ends. Leaving the
							// block disposes the request, and its downloaded data goes with it.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							// The texture repeats 250 times along each axis, so one small image
							// tiles across the whole terrain mesh.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							// As a trigger the terrain no longer blocks anything, so vehicles sink
							// into it the way they would into water.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							// Together with the centre below, the box runs from local y 0 down to
							// y -100000, so its top face stays at the surface. With the 0.001 Y
							// scale applied next, that is about 100 units of depth, assuming no
							// extra parent scaling.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							// This is half of the 100000 height, which keeps the top of the box
							// level with the surface.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							// Only Y is flattened. X and Z are read back so the horizontal
							// footprint of the map is unchanged.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							// Layer 1 is Unity's built-in TransparentFX layer. It moves the plane
							// out of whatever layer-based checks used the default layer.
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							gameObject.SetActive(true);
						}
					}
				}
			}
		}
		else
		{
			// Outside tropical mode the shared terrain material is reset to white, so a tint left
			// from an earlier tropical game does not carry over.
			mainscript.M.nG.terrainMaterial.color = Color.white;
		}
		// Realtime waiting ignores Time.timeScale, so this delay still ends if the game is paused
		// or slowed.
		yield return new WaitForSecondsRealtime(1f);
		// This index must exist in the items array of the instance held in itemdatabase.d. A
		// shorter array throws here and ends the coroutine before the texture step. The yaw is
		// random within 0–360 degrees, and the position is fixed.
		mainscript.M.PostSpawn(Instantiate<GameObject>(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		// This reads from this instance's items, unlike the spawn above. Index 127 must exist as
		// well.
		GameObject gameObject2 = this.items[127];
		int j = 0;
		while (j < gameObject2.transform.childCount)
		{
			// Only children whose name contains this text get the texture. Other children are
			// skipped, and a prefab with none of them does nothing.
			if (gameObject2.transform.GetChild(j).name.ToLower().Contains("cybertruck"))
			{
				// The static texture is shared. It is requested only once and reused by every
				// later call and every later matching child.
				if (mainscript.loadTexture == null)
				{
					// The file is built from the data path with backslash separators. If
					// getTexture never sets loadTexture, the loop below waits forever.
					base.StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				// This polls every 0.1 s until the texture arrives. It uses scaled time, so it
				// stalls while Time.timeScale is 0.
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				// Reading .material gives this renderer its own material copy, so only this child
				// is changed and the shared asset is not.
				gameObject2.transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			int num = j;
			j = num + 1;
		}
		yield break;
	}

	// Token: 0x06000C97 RID: 3223 RVA: 0x0008833C File Offset: 0x0008653C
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
						GameObject gameObject = rootGameObjects[i];
						if (gameObject.gameObject.name.ToLower().Contains("newmap") && gameObject.gameObject.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							gameObject.SetActive(true);
							// This runs only after the tropical terrain has been applied. It goes
							// through every item prefab once per matching map object.
							foreach (GameObject gameObject2 in this.items)
							{
								MeshRenderer[] componentsInChildren = gameObject2.GetComponentsInChildren<MeshRenderer>();
								int j = 0;
								while (j < componentsInChildren.Length)
								{
									MeshRenderer meshRenderer = componentsInChildren[j];
									// The name test ignores case. Renderer material copies carry
									// an "(Instance)" suffix, which Contains still matches.
									if (meshRenderer.material.name.ToLower().Contains("glass"))
									{
										// Clearing the texture leaves glass drawn only with its
										// material colour.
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
		mainscript.M.PostSpawn(Instantiate<GameObject>(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		GameObject gameObject3 = this.items[127];
		int k = 0;
		while (k < gameObject3.transform.childCount)
		{
			if (gameObject3.transform.GetChild(k).name.ToLower().Contains("cybertruck"))
			{
				if (mainscript.loadTexture == null)
				{
					base.StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				gameObject3.transform.GetChild(k).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			int num = k;
			k = num + 1;
		}
		yield break;
	}

	// Token: 0x06000C98 RID: 3224 RVA: 0x00088370 File Offset: 0x00086570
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
						GameObject gameObject = rootGameObjects[i];
						if (gameObject.gameObject.name.ToLower().Contains("newmap") && gameObject.gameObject.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							gameObject.SetActive(true);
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
		mainscript.M.PostSpawn(Instantiate<GameObject>(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		GameObject gameObject2 = this.items[127];
		int j = 0;
		while (j < gameObject2.transform.childCount)
		{
			if (gameObject2.transform.GetChild(j).name.ToLower().Contains("cybertruck"))
			{
				if (mainscript.loadTexture == null)
				{
					base.StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				gameObject2.transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			int num = j;
			j = num + 1;
		}
		yield break;
	}

	// Token: 0x06000C9B RID: 3227 RVA: 0x000883A4 File Offset: 0x000865A4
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
						GameObject gameObject = rootGameObjects[i];
						if (gameObject.gameObject.name.ToLower().Contains("newmap") && gameObject.gameObject.GetComponent<newNewRandomMapGenRegi>() != null)
						{
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(unityWebRequest);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250f, 250f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 100000f, 1f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0f, -50000f, 0f);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							gameObject.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							gameObject.SetActive(true);
							// Snow is switched off in tropical mode, both the settings toggle
							// object and the stored setting.
							mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
							mainscript.M.Settings.BSnow = false;
							// Snowman spawnables are disabled at the prefab, so every later spawn
							// of them stays inactive.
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
			// The snow toggle comes back in normal mode. The stored BSnow setting and the snowman
			// prefabs are not restored here.
			mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
		}
		yield return new WaitForSecondsRealtime(1f);
		mainscript.M.PostSpawn(Instantiate<GameObject>(itemdatabase.d.items[132], new Vector3(55f, 5f, 50f), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)));
		GameObject gameObject2 = this.items[127];
		int j = 0;
		while (j < gameObject2.transform.childCount)
		{
			if (gameObject2.transform.GetChild(j).name.ToLower().Contains("cybertruck"))
			{
				if (mainscript.loadTexture == null)
				{
					base.StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null)
				{
					yield return new WaitForSeconds(0.1f);
				}
				gameObject2.transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
			int num = j;
			j = num + 1;
		}
		yield break;
	}

	// Token: 0x04000ECF RID: 3791
	public GameObject[] supply;

	// Token: 0x04000ED0 RID: 3792
	public GameObject[] ammoParticles;

	// Token: 0x04000ED1 RID: 3793
	public GameObject[] Createables;

	// Token: 0x04000ED2 RID: 3794
	public GameObject[] CreateablesUIStats;

	// Token: 0x04000ED3 RID: 3795
	public GameObject[] CreateablesUIKits;

	// Token: 0x04000ED4 RID: 3796
	public GameObject[] CreateablesUIGlitter;

	// Token: 0x04000ED5 RID: 3797
	public GameObject[] CreateablesUISpecial;

	// Token: 0x04000ED6 RID: 3798
	public GameObject[] Entities;

	// Token: 0x04000ED7 RID: 3799
	public GameObject powerup;

	// Token: 0x04000ED8 RID: 3800
	public GameObject MainGun;

	// Token: 0x04000ED9 RID: 3801
	public GameObject supplyDOT;

	// Token: 0x04000EDA RID: 3802
	public GameObject safetyNet;

	// Token: 0x04000EDB RID: 3803
	public Texture2D healthP;

	// Token: 0x04000EDC RID: 3804
	public Texture2D ammoP;

	// Token: 0x04000EDD RID: 3805
	public Texture2D nitrousP;

	// Token: 0x04000EDE RID: 3806
	public Texture2D RocketReload;

	// Token: 0x04000EDF RID: 3807
	public Texture2D CommandP;

	// Token: 0x04000EE0 RID: 3808
	public Texture2D AutoTurret;

	// Token: 0x04000EE1 RID: 3809
	public Texture2D Gunj;

	// Token: 0x04000EE2 RID: 3810
	public Texture2D Claymore;

	// Token: 0x04000EE3 RID: 3811
	public Texture2D healthBar;

	// Token: 0x04000EE4 RID: 3812
	public Texture2D healthBarDamage;

	// Token: 0x04000EE5 RID: 3813
	public Texture2D healthBarBG;

	// Token: 0x04000EE6 RID: 3814
	public Texture2D healthBarOutline;

	// Token: 0x04000EE7 RID: 3815
	public Texture2D revive;

	// Token: 0x04000EE8 RID: 3816
	public Texture2D Smile;

	// Token: 0x04000EE9 RID: 3817
	public Texture2D Soldier;

	// Token: 0x04000EEA RID: 3818
	public Texture2D HEBBS;

	// Token: 0x04000EEB RID: 3819
	public Texture2D Disapointed;

	// Token: 0x04000EEC RID: 3820
	public Texture2D[] Emotes;

	// Token: 0x04000EED RID: 3821
	public int deadPlayers;

	// Token: 0x04000EEE RID: 3822
	public Texture2D mechWarning;

	// Token: 0x04000EEF RID: 3823
	public Texture2D mechPilot;

	// Token: 0x04000EF0 RID: 3824
	public Texture2D warning;

	// Token: 0x04000EF1 RID: 3825
	public Texture2D[] ButtonIcons;

	// Token: 0x04000EF2 RID: 3826
	public MeshRenderer[] feedDecalList;

	// Token: 0x04000EF3 RID: 3827
	public Texture2D[] feedTextures;

	// Token: 0x04000EF4 RID: 3828
	public GameObject[] Goodies;

	// Token: 0x04000EF5 RID: 3829
	public GameObject ChristmasWarning;

	// Token: 0x04000EF6 RID: 3830
	public GameObject[] Airstrikes;

	// Token: 0x04000EF7 RID: 3831
	public GameObject halo;

	// Token: 0x04000EF8 RID: 3832
	public itemdatabase.starsclass[] starLevels;

	// Token: 0x04000EF9 RID: 3833
	public itemdatabase.Tutorial[] TutorialDatabase;

	// Token: 0x04000EFA RID: 3834
	public itemdatabase.Tutorial[] ffaHintDatabase;

	// Token: 0x04000EFB RID: 3835
	public itemdatabase.Tutorial[] extractHintDatabase;

	// Token: 0x04000EFC RID: 3836
	public itemdatabase.Tutorial[] rekHintDatabase;

	// Token: 0x04000EFD RID: 3837
	public itemdatabase.Tutorial[] raceHintDatabase;

	// Token: 0x04000EFE RID: 3838
	public itemdatabase.Tutorial[] astHintDatabase;

	// Token: 0x04000EFF RID: 3839
	public itemdatabase.Tutorial[] monsterHintDatabase;

	// Token: 0x04000F00 RID: 3840
	public itemdatabase.Tutorial[] royalHintDatabase;

	// Token: 0x04000F07 RID: 3847
	public GameObject[] SoldierPrefabs;

	// Token: 0x04000F08 RID: 3848
	public GameObject Note;

	// Token: 0x04000F09 RID: 3849
	public Texture2D[] Notes;

	// Token: 0x04000F0A RID: 3850
	public Texture2D[] Stickers;

	// Token: 0x04000F0C RID: 3852
	public GameObject cola;

	// Token: 0x04000F0D RID: 3853
	public Texture2D[] Accessories;

	// Token: 0x04000F0E RID: 3854
	public RawImage[] armorTextures;

	// Token: 0x04000F0F RID: 3855
	public RawImage[] xArmorTextures;

	// Token: 0x04000F10 RID: 3856
	public RawImage[] xArmorTexturesGLOW;

	// Token: 0x04000F11 RID: 3857
	public RawImage cosmeticBoot;

	// Token: 0x04000F12 RID: 3858
	public Texture2D[] weaponsTextures;

	// Token: 0x04000F13 RID: 3859
	public Mesh[] MechHull;

	// Token: 0x04000F14 RID: 3860
	public Mesh[] MechHullNeck;

	// Token: 0x04000F15 RID: 3861
	public Mesh[] LeftWeapon;

	// Token: 0x04000F16 RID: 3862
	public Mesh[] RightWeapon;

	// Token: 0x04000F17 RID: 3863
	public itemdatabase.ThemeClass themeDescZARD;

	// Token: 0x04000F18 RID: 3864
	public Transform menuCarSpawnForReference;

	// Token: 0x04000F1A RID: 3866
	public Texture2D[] battlePassTextures;

	// Token: 0x04000F1B RID: 3867
	public Texture2D[] battlePassOfferTextures;

	// Token: 0x04000F1C RID: 3868
	public Texture2D[] bannerPageTextures;

	// Token: 0x020002F1 RID: 753
	[System.Serializable]
	public class starsclass
	{
		// Token: 0x04000F1D RID: 3869
		public string changelog;
	}

	// Token: 0x020002F2 RID: 754
	[System.Serializable]
	public class Tutorial
	{
		// Token: 0x04000F1E RID: 3870
		public string Title;

		// Token: 0x04000F1F RID: 3871
		public string Subtitle;

		// Token: 0x04000F20 RID: 3872
		public int btn;

		// Token: 0x04000F21 RID: 3873
		public float time;
	}

	// Token: 0x020002F3 RID: 755
	[System.Serializable]
	public class ThemeClass
	{
		// Token: 0x04000F22 RID: 3874
		public Material skybox;

		// Token: 0x04000F23 RID: 3875
		public Color skyboxColor;

		// Token: 0x04000F24 RID: 3876
		public Color fogColor;

		// Token: 0x04000F25 RID: 3877
		public Material terrain;

		// Token: 0x04000F26 RID: 3878
		public Color terrainColor;

		// Token: 0x04000F27 RID: 3879
		public bool customSpawns;

		// Token: 0x04000F28 RID: 3880
		public GameObject[] spawnItem;
	}
}
