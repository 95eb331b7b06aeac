/*
 * Declares the asset-only part of itemdatabase: prefab, texture, mesh and UI references, plus
 * three serializable record types for star levels, tutorial hints and a theme. Nothing here runs,
 * so each value exists only if a scene assigns it. The game scene builder gives each single
 * GameObject field, such as powerup, Note or halo, a blank prefab named after the field. Arrays,
 * textures, meshes, UI images and record fields are not typed exactly GameObject, so they stay
 * null there.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class itemdatabase : MonoBehaviour
{
	// Prefabs, textures and lists that a scene may fill in; no script of this project reads them.
	public GameObject[] supply;
	public GameObject[] ammoParticles;
	public GameObject[] Createables;
	public GameObject[] CreateablesUIStats;
	public GameObject[] CreateablesUIKits;
	public GameObject[] CreateablesUIGlitter;
	public GameObject[] CreateablesUISpecial;
	public GameObject[] Entities;
	public GameObject powerup;
	public GameObject MainGun;
	public GameObject supplyDOT;
	public GameObject safetyNet;
	public Texture2D healthP;
	public Texture2D ammoP;
	public Texture2D nitrousP;
	public Texture2D RocketReload;
	public Texture2D CommandP;
	public Texture2D AutoTurret;
	public Texture2D Gunj;
	public Texture2D Claymore;
	public Texture2D healthBar;
	public Texture2D healthBarDamage;
	public Texture2D healthBarBG;
	public Texture2D healthBarOutline;
	public Texture2D revive;
	public Texture2D Smile;
	public Texture2D Soldier;
	public Texture2D HEBBS;
	public Texture2D Disapointed;
	public Texture2D[] Emotes;
	/// <summary>
	/// deadPlayers is the one plain counter among the references; nothing in this part changes it,
	/// and as an int it starts at 0.
	/// </summary>
	public int deadPlayers;
	public Texture2D mechWarning;
	public Texture2D mechPilot;
	public Texture2D warning;
	public Texture2D[] ButtonIcons;
	public MeshRenderer[] feedDecalList;
	public Texture2D[] feedTextures;
	public GameObject[] Goodies;
	public GameObject ChristmasWarning;
	public GameObject[] Airstrikes;
	public GameObject halo;
	/// <summary>
	/// The record arrays hold plain classes, not engine objects, so the scene builders fill none of
	/// them and they stay null unless a scene sets them.
	/// </summary>
	public itemdatabase.starsclass[] starLevels;
	public itemdatabase.Tutorial[] TutorialDatabase;
	public itemdatabase.Tutorial[] ffaHintDatabase;
	public itemdatabase.Tutorial[] extractHintDatabase;
	public itemdatabase.Tutorial[] rekHintDatabase;
	public itemdatabase.Tutorial[] raceHintDatabase;
	public itemdatabase.Tutorial[] astHintDatabase;
	public itemdatabase.Tutorial[] monsterHintDatabase;
	public itemdatabase.Tutorial[] royalHintDatabase;
	public GameObject[] SoldierPrefabs;
	public GameObject Note;
	public Texture2D[] Notes;
	public Texture2D[] Stickers;
	public GameObject cola;
	public Texture2D[] Accessories;
	public RawImage[] armorTextures;
	public RawImage[] xArmorTextures;
	public RawImage[] xArmorTexturesGLOW;
	public RawImage cosmeticBoot;
	public Texture2D[] weaponsTextures;
	public Mesh[] MechHull;
	public Mesh[] MechHullNeck;
	public Mesh[] LeftWeapon;
	public Mesh[] RightWeapon;
	public itemdatabase.ThemeClass themeDescZARD;
	public Transform menuCarSpawnForReference;
	public Texture2D[] battlePassTextures;
	public Texture2D[] battlePassOfferTextures;
	public Texture2D[] bannerPageTextures;

	/// <summary>
	/// Marked Serializable so that Unity stores each entry inline in the owning itemdatabase
	/// component instead of as an asset of its own.
	/// </summary>
	[System.Serializable]
	public class starsclass
	{
		public string changelog;
	}

	[System.Serializable]
	public class Tutorial
	{
		public string Title;
		public string Subtitle;
		public int btn;
		public float time;
	}

	/// <summary>
	/// The theme mixes asset references (skybox, terrain material, spawn prefabs) with plain
	/// colours and a flag. It is serialized inline in themeDescZARD.
	/// </summary>
	[System.Serializable]
	public class ThemeClass
	{
		public Material skybox;
		public Color skyboxColor;
		public Color fogColor;
		public Material terrain;
		public Color terrainColor;
		public bool customSpawns;
		public GameObject[] spawnItem;
	}
}
