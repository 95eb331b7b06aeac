/*
 * Defines the numeric item ids (i) and part categories (k), and runs Start as a coroutine that
 * prepares the world before two late spawns. When mainscript.tropical is set it downloads a
 * texture, and only if that succeeds does it retexture the TerrainPrefab of each matching "newmap"
 * root object, turn snow off and recolor spawnable grass, rocks and trees. When the flag is off it
 * resets the terrain tint and shows the snow toggle instead. It then waits one real second and
 * spawns d.items[132]. Last, it puts mainscript.loadTexture on matching children of items[127],
 * waiting until that texture is loaded.
 */
using System;
using System.Collections;
using UnityEngine; //alap

using UnityEngine.Networking;

public partial class itemdatabase : MonoBehaviour {
	/// <summary>
	/// Enum values follow declaration order from error = 0, so inserting or reordering a name
	/// changes the number of every item after it.
	/// </summary>
	public enum i {
		error,
		car01, car01full, car01fldoor, car01frdoor, car01rldoor, car01rrdoor, car01fbumper, car01rbumper, car01hood, car01trunk, car01engine, car01coolant, car01kmh, car01kesztyutarto,
		car02, car02full, car02fldoor, car02frdoor, car02rldoor, car02rrdoor, car02fbumper, car02rbumper, car02hood, car02trunk, car02engine, car02coolant, car02kmh, car02kesztyutarto,
		car03, car03full, car03fldoor, car03frdoor, car03fbumper, car03rbumper, car03hood, car03trunk, car03engine, car03kmh,
		radio01,
		car01fmirror, car01lmirror, car01rmirror,
		mediumwheel01felni, mediumwheel01tire, mediumwheel01hubcap, mediumwheel01full, mediumwheel01felnigumi,
		mediumroundheadlight,
		napellenzo01l, napellenzo01r,
		towinghook,
		utanfuto, utanfutofull,
		attachable01, attachable02, attachable03, attachable04, attachable05, attachable06,
		oilcan,
		leszivocso,
		box01,
		katana,
		magnum,
		sulyzo01,
		lamp01,
		beergib01,
		beergib02,
		cactigib01,
		barrel,
		beer,
		gascan, gep01, cigi, gold, bbgunammo, legycsapo, bbgun, magazin01, gazpalack, raklap, rubberwoman, szifon, turd,
		binoculars, bucket, deszka01, deszka02, bed01, kezdolevel, trophy01, pumpkin, attachable07, szanko,
		candycane,
		snowalso, snowbalkez, snowfazek, snowfazekmerges, snowfej, snowfejmerges, snowfelso, snowsopru, snowzombikez, snowball, snowwall,
		christmastree, diszstar, diszgomb01, diszgomb02, diszhabkarika, diszszaloncukor, diszzokni, diszgyertya,
		linzer,
		present1, present2,
		bigwheel, keeponturning, bigwheelfull,
		bus, buslamp, busengine, busnyil,
		polip
	};

	/// <summary>
	/// As with i, each category's value is its position in this list, so changing the order changes
	/// the numbers.
	/// </summary>
	public enum k { car, kaszni, carfull, ldoor, rdoor, door, fbumper, rbumper, bumper, hood, trunk, hoodtrunk, lmirror, rmirror, fmirror, mirror, lnapellenzo, rnapellenzo, napellenzo, rim, tire, hubcap, rimtire, wheel, wheelstuff, attachable, coolant, magazin,
		kesztyutarto, radio, headlight, kmh, misc1, misc2, misc3, misc4, turd, engine, utanfuto, christmasdisz,
		attachables, present, gaspresent, diszpresent,
		presentbox
	};








	IEnumerator Start() {
		if (mainmenuscript.tropical) {
			using (var request = UnityEngine.Networking.UnityWebRequestTexture.GetTexture("https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg")) {
				// Suspends the coroutine until the download finishes; the using block disposes the
				// request only after its texture has been read below.
				yield return request.SendWebRequest();

				// On failure the error is only logged: terrain, snow and spawnables keep their
				// current setup, and the coroutine still goes on to the spawn below.
				if (request.isNetworkError || request.isHttpError) {
					Debug.Log(request.error);
				} else {
					mainscript.M.nG.terrainMaterial.color = new Color(1.5f, 1f, 0.5f);
					foreach (var o in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()) {
						// Only root objects whose lowercase name contains "newmap" and that carry
						// a newNewRandomMapGenRegi are changed, and the edits go to its
						// TerrainPrefab.
						if (o.name.ToLower().Contains("newmap") && o.GetComponent<newNewRandomMapGenRegi>() != null) {
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Multiply"));
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(request);
							// The downloaded texture repeats 250 times along each axis, and the
							// white tint has alpha 0.25.
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(250, 250);
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.25f);
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().isTrigger = true;
							// With the 0.001 Y scale set below, this 100000-unit trigger column is
							// 100 units tall in the prefab's own scale, centred at -50, so it
							// reaches from the pivot down to -100.
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 100000, 1);
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.GetComponent<BoxCollider>().center = new Vector3(0, -50000, 0);
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale = new Vector3(o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.x, 0.001f, o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.transform.localScale.z);
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.AddComponent<water>();
							o.GetComponent<newNewRandomMapGenRegi>().TerrainPrefab.layer = 1;
							// Activates the map object, which may have been inactive in the scene.
							o.SetActive(true);

							// Snow is switched off in the settings toggle, its settings object and
							// mainscript.M.Settings, and the toggle itself is hidden.
							mainscript.M.SettingObj.TSnow.gameObject.SetActive(false);
							mainscript.M.SettingObj.TSnow.isOn = false;
							mainscript.M.SettingObj.S.BSnow = false;
							mainscript.M.Settings.BSnow = false;

							// Spawnable prefabs are edited in place: snowman prefabs are
							// deactivated, grass turns green and has its texture property names
							// and shader keywords logged, and sand rock materials and "fa" prefabs
							// get brown tints.
							foreach (var s in mainscript.M.nG.spawnAbles) {
								if (s.prefab.name.ToLower().Contains("snowman")) {
									s.prefab.SetActive(false);
								} else {
									if (s.prefab.GetComponent<grassscript>() != null) {
										s.prefab.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
										foreach (var s2 in s.prefab.GetComponentInChildren<MeshRenderer>().material.GetTexturePropertyNames()) {
											Debug.Log(s2);
										}
										foreach (var s2 in s.prefab.GetComponentInChildren<MeshRenderer>().material.shaderKeywords) {
											Debug.Log(s2);
										}
									} else if (s.prefab.GetComponent<randomRock>() != null) {
										foreach (var m in s.prefab.GetComponent<randomRock>().materials) {
											// Every rock material needs a mainTexture here, since
											// its name is read without a check.
											if (m.mainTexture.name.ToLower().Contains("sand")) {
												m.color = new Color(0.46f, 0.35f, 0.275f);
											}
										}
									} else if (s.prefab.name.ToLower().Contains("fa")) {
										s.prefab.GetComponentInChildren<MeshRenderer>().material.color = new Color(0.5f, 0.35f, 0.275f);
									}
								}
							}
						}
					}
				}
			}
		} else {
			mainscript.M.nG.terrainMaterial.color = Color.white;
			mainscript.M.SettingObj.TSnow.gameObject.SetActive(true);
		}
		// Unscaled wait, so it still ends after one second even if Time.timeScale is zero.
		yield return new WaitForSecondsRealtime(1);

		// Spawns d.items[132] at (55, 5, 50) with a random heading from 0 to 360 degrees and hands
		// it to mainscript.M.PostSpawn.
		mainscript.M.PostSpawn(Instantiate(d.items[132], new Vector3(55, 5, 50), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0)));

		GameObject truck = items[127];
		for (int i = 0; i < truck.transform.childCount; i++) {
			if (truck.transform.GetChild(i).name.ToLower().Contains("cybertruck")) {
				// The file load starts only if no texture is cached yet; the loop then polls every
				// 0.1 s with no timeout, so the coroutine waits here until mainscript.loadTexture
				// is set.
				if (mainscript.loadTexture == null) {
					StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));
				}
				while (mainscript.loadTexture == null) {
					yield return new WaitForSeconds(0.1f);
				}
				truck.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
			}
		}
	}
}
