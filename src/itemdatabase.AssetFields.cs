using UnityEngine;
using UnityEngine.UI;

public partial class itemdatabase : MonoBehaviour
{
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
