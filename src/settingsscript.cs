/*
 * Holds the game's settings and runs the settings screen that edits them. Each slider or toggle
 * handler copies its control's value into the live object S, redraws the value label, and calls
 * OnChangedAnything, which copies S into mainscript.M.Settings when a main script exists. Open
 * checks whether the menu scene is active, enables or disables the controls that depend on it, and
 * calls FStart. FStart reloads S from an XML file in the persistent data path (falling back to a
 * copy of defS), clamps it, redraws every control and pushes the result. Update turns the five
 * bound input axes into preview values every frame and also runs the axis-capture mode that the
 * Set* methods start; PBack saves S back to the file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class settingsscript:MonoBehaviour
{

	/// <summary>
	/// Serialized by XmlSerializer as one flat XML document, so every public field here becomes an
	/// element of the settings file.
	/// </summary>
	[Serializable]
	public class setting
	{
		/// <summary>
		/// Stamped with Application.version before each save and on a full reset; ClampValues
		/// compares it with the running version to decide whether BSnow reverts to its default.
		/// </summary>
		public string version;

		/// <summary>
		/// The F* values are raw slider values; ClampValues limits most of them to their slider
		/// ranges on load, but the mouse sensitivities are stored as read.
		/// </summary>
		public float FMouseSensXY;
		public float FMouseSensX;
		public float FMouseSensY;
		public float FMouseSensZ;
		public float FMouseMove;
		public float FMouseRot;
		public float FFieldOfViewFoot;
		public float FFieldOfViewCar;
		public float FFPSLimit;
		public float FMirrorDrawDistance;
		public float FDrawDistance;
		public float FSound;
		/// <summary>
		/// Sound and brightness are fractions; their labels multiply by 100, so 0.75 shows as
		/// "075".
		/// </summary>
		public float FBrightness;
		public float FKeyLookSens;
		public float FTerrainSize;

		public int ITerrainResolution;

		public float FCrosshairScale;

		/// <summary>
		/// The invert flags never change the stored sensitivities; RefreshInMain applies them as a
		/// sign when copying to the main script's settings.
		/// </summary>
		public bool BInvertMouseSensX;
		public bool BInvertMouseSensY;
		public bool BInvertMouseSensZ;
		public bool BInvertMouseMove;
		public bool BInvertMouseRot;
		public bool BShowFps;
		public bool BCrosshair;
		public bool BHelp;
		public bool BOldHeatHaze;
		public bool BHeatHaze;
		public bool BPostProcessing; 
		public bool BReflection;
		public bool BRealTime;
		public bool BHighRate;
		public bool BSmoke;
		public bool BC64Color;
		public bool BFarTerrain;
		public bool BMirrors;
		public bool BGrass;
		public bool BFog;
		public bool BDof;
		public bool BWalkHeadBob;
		public bool BDriveHeadBob;
		public bool BAutoLoad;
		public bool BDisableAutoSave;
		public bool BEnableShadows;
		public bool BEnableFpsLimit;
		public bool BOldCrosshair;
		public bool BVsync;
		public bool BSnow;

		/// <summary>
		/// Input axis names passed to Input.GetAxis in Update; axis capture writes values of the
		/// form "Joy" plus a number from 1 to joyNum.
		/// </summary>
		public string CSSteer;
		public string CSGas;
		public string CSBrake;
		public string CSClutch;
		public string CSHandBrake;

		public bool CBenableSteer;
		public bool CBenableGas;
		public bool CBenableBrake;
		public bool CBenableClutch;
		public bool CBenableHandBrake;

		public bool CBinvertSteer;
		public bool CBinvertGas;
		public bool CBinvertBrake;
		public bool CBinvertClutch;
		public bool CBinvertHandBrake;

		/// <summary>
		/// Offset added to the raw steering axis before the dead zone is applied, shifting the
		/// centre that Update treats as zero.
		/// </summary>
		public float CFSteerMiddle;
		/// <summary>
		/// Dead zones: for steering, the distance from the middle that reads as no input; for
		/// pedals, the raw value dead minus 1 maps to fully released.
		/// </summary>
		public float CFSteerDead;
		public float CFGasDead;
		public float CFBrakeDead;
		public float CFClutchDead;
		public float CFHandBrakeDead;

		/// <summary>
		/// Sensitivities: steering is multiplied directly, pedals are scaled around their released
		/// value of -1.
		/// </summary>
		public float CFSteerSens;
		public float CFGasSens;
		public float CFBrakeSens;
		public float CFClutchSens;
		public float CFHandBrakeSens;

		/// <summary>
		/// Max thresholds: a raw axis value beyond these forces the processed output to full
		/// deflection.
		/// </summary>
		public float CFSteerMax;
		public float CFGasMax;
		public float CFBrakeMax;
		public float CFClutchMax;
		public float CFHandBrakeMax;

		public bool CBShowAxesInGame;

		public bool BAutoClutch;
		public bool BAutoShift;

		/// <summary>
		/// Shallow member copy; the fallback in LoadSettings uses it so S gets its own object and
		/// later edits to S leave defS unchanged. The string fields are shared, which is harmless
		/// because C# strings are immutable.
		/// </summary>
		public setting Copy(){
			return (setting)MemberwiseClone ();
		}
	}

	/// <summary>
	/// Set by Open from the active scene's name; RSTerrainResolution and RSTerrainSize only reset
	/// while it is true.
	/// </summary>
	public bool inMenu;

	public GameObject GWheelScreen;

	public GameObject GSettingWheel;
	public Text TSettingWheel;

	/// <summary>
	/// May be null; PBack and Open only touch its Menu object when it is set.
	/// </summary>
	public menuhandler menu;
	public GameObject BackGroundMenu;
	public GameObject BackGroundGame;

	public Button RTerrainResolution;
	public Button RTerrainSize;
	/// <summary>
	/// Activated when the screen opens outside the menu scene and deactivated inside it.
	/// </summary>
	public GameObject[] TOnlyFromMainMenu;


	/// <summary>
	/// The settings currently being edited; LoadSettings replaces this whole object, so no other
	/// code should hold on to an old reference to it.
	/// </summary>
	public setting S;
	/// <summary>
	/// Defaults used by every reset method and by LoadSettings when the file cannot be read.
	/// </summary>
	public setting defS;
	/// <summary>
	/// Tints for the FPS-limit slider: the enabled pair is used while BEnableFpsLimit is true, the
	/// disabled pair otherwise; 1 colours the fill and 2 the background.
	/// </summary>
	public Color defEnabledColor1;
	public Color defDisabledColor1;
	public Color defEnabledColor2;
	public Color defDisabledColor2;

	public Image IFpsLimitSliderFill;
	public Image IFpsLimitSliderBackground;

	public Slider SMouseSensXY;             
	public Slider SMouseSensX;             
	public Slider SMouseSensY;             
	public Slider SMouseSensZ;             
	public Slider SMouseMove;             
	public Slider SMouseRot;             
	public Slider SFieldOfViewFoot;             
	public Slider SFieldOfViewCar;            
	public Slider SFPSLimit;             
	public Slider SMirrorDrawDistance;             
	public Slider SDrawDistance;            
	public Slider SSound;            
	public Slider SBrightness;             
	public Slider SKeyLookSens;             
	public Slider STerrainResolution;             
	public Slider STerrainSize;             
	public Slider SCrosshairScale;

	public Toggle TInvertMouseSensX;            
	public Toggle TInvertMouseSensY;             
	public Toggle TInvertMouseSensZ;             
	public Toggle TInvertMouseMove;             
	public Toggle TInvertMouseRot;		
	public Toggle TShowFps;
	public Toggle TCrosshair;
	public Toggle THelp;
	public Toggle TOldHeatHaze;
	public Toggle THeatHaze;
	public Toggle TPostProcessing;
	public Toggle TReflection;
	public Toggle TRealTime;
	public Toggle THighRate;
	public Toggle TSmoke;
	public Toggle TC64Color;
	public Toggle TFarTerrain;
	public Toggle TMirrors;
	public Toggle TGrass;
	public Toggle TFog;
	public Toggle TDof;
	public Toggle TWalkHeadBob;
	public Toggle TDriveHeadBob;
	public Toggle TAutoLoad;
	public Toggle TDisableAutoSave;
	public Toggle TAutoClutch;
	public Toggle TAutoShift;
	public Toggle TEnableShadows;
	public Toggle TEnableFPSLimit;
	public Toggle TVsync;
	public Toggle TSnow;
	public Toggle TOldCrosshair;

	public Toggle TenableSteer;
	public Toggle TenableGas;
	public Toggle TenableBrake;
	public Toggle TenableClutch;
	public Toggle TenableHandBrake;
	public Toggle TinvertSteer;
	public Toggle TinvertGas;
	public Toggle TinvertBrake;
	public Toggle TinvertClutch;
	public Toggle TinvertHandBrake;

	public Slider DSSteer;             
	public Slider DSGas;             
	public Slider DSBrake;             
	public Slider DSClutch;             
	public Slider DSHandBrake;

	public Slider SSteerDead;        
	public Slider SGasDead;        
	public Slider SBrakeDead;        
	public Slider SClutchDead;        
	public Slider SHandBrakeDead;        

	public Slider SSteerMiddle;        
	public Slider SSteerSens;        
	public Slider SGasSens;        
	public Slider SBrakeSens;        
	public Slider SClutchSens;        
	public Slider SHandBrakeSens;        

	public Slider SSteerMax;        
	public Slider SGasMax;        
	public Slider SBrakeMax;        
	public Slider SClutchMax;        
	public Slider SHandBrakeMax;

	public Text VSteer;       
	public Text VGas;       
	public Text VBrake;       
	public Text VClutch;       
	public Text VHandBrake;

	public Text VSteerDead;       
	public Text VGasDead;       
	public Text VBrakeDead;       
	public Text VClutchDead;        
	public Text VHandBrakeDead;         

	public Text VSteerMiddle;        
	public Text VSteerSens;        
	public Text VGasSens;        
	public Text VBrakeSens;        
	public Text VClutchSens;        
	public Text VHandBrakeSens;        

	public Text VSteerMax;        
	public Text VGasMax;        
	public Text VBrakeMax;        
	public Text VClutchMax;        
	public Text VHandBrakeMax;

	public Toggle TAxesInGame;

	public Text VMouseSensXY;             
	public Text VMouseSensX;             
	public Text VMouseSensY;             
	public Text VMouseSensZ;             
	public Text VMouseMove;             
	public Text VMouseRot;
	public Text VFieldOfViewFoot;             
	public Text VFieldOfViewCar;            
	public Text VFPSLimit;             
	public Text VMirrorDrawDistance;             
	public Text VDrawDistance;            
	public Text VSound;            
	public Text VBrightness;             
	public Text VKeyLookSens;             
	public Text VTerrainResolution;             
	public Text VTerrainSize;             
	public Text VCrosshairScale;

	/// <summary>
	/// Together with kit this gives the file name, so the settings live at
	/// persistentDataPath/settings.tldc.
	/// </summary>
	private string filename = "settings";
	private string kit = ".tldc";

	/// <summary>
	/// Capture state: change means a capture is running; changed means the baseline snapshot of all
	/// joystick axes has been taken.
	/// </summary>
	public bool change;
	public bool changed;

	/// <summary>
	/// Which binding a capture fills: 0 steer, 1 gas, 2 brake, 3 clutch, 4 handbrake.
	/// </summary>
	public int axis;

	/// <summary>
	/// Minimum change in an axis since the snapshot for GetUsedAxisName to count it as moved.
	/// </summary>
	private float changeValue = 0.15f;

	/// <summary>
	/// Number of axes polled during capture, named Joy1 to Joy28; lastValues holds one baseline per
	/// axis.
	/// </summary>
	private int joyNum = 28;
	public float[] lastValues;

	/// <summary>
	/// Every CS* handler follows the same order: store the slider value in S, redraw its label from
	/// S, then push everything through OnChangedAnything.
	/// </summary>
	public void CSMouseSensXY(){
		S.FMouseSensXY = SMouseSensXY.value;
		VSMouseSensXY (S.FMouseSensXY);
		OnChangedAnything ();
	}

	public void CSMouseSensX(){
		S.FMouseSensX = SMouseSensX.value;
		VSMouseSensX (S.FMouseSensX);
		OnChangedAnything ();
	}

	public void CSMouseSensY(){
		S.FMouseSensY = SMouseSensY.value;
		VSMouseSensY (S.FMouseSensY);
		OnChangedAnything ();
	}

	public void CSMouseSensZ(){
		S.FMouseSensZ = SMouseSensZ.value;
		VSMouseSensZ (S.FMouseSensZ);
		OnChangedAnything ();
	}

	public void CSMouseMove(){
		S.FMouseMove = SMouseMove.value;
		VSMouseMove (S.FMouseMove);
		OnChangedAnything ();
	}

	public void CSMouseRot(){
		S.FMouseRot = SMouseRot.value;
		VSMouseRot (S.FMouseRot);
		OnChangedAnything ();
	}

	public void CSFieldOfViewFoot(){
		S.FFieldOfViewFoot = SFieldOfViewFoot.value;
		VSFieldOfViewFoot (S.FFieldOfViewFoot);
		OnChangedAnything ();
	}

	public void CSFieldOfViewCar(){
		S.FFieldOfViewCar = SFieldOfViewCar.value;
		VSFieldOfViewCar(S.FFieldOfViewCar);
		OnChangedAnything ();
	}

	public void CSFPSLimit(){
		S.FFPSLimit = SFPSLimit.value;
		VSFPSLimit (S.FFPSLimit);
		OnChangedAnything ();
	}

	public void CSMirrorDrawDistance(){
		S.FMirrorDrawDistance = SMirrorDrawDistance.value;
		VSMirrorDrawDistance (S.FMirrorDrawDistance);
		OnChangedAnything ();
	}

	public void CSDrawDistance(){
		S.FDrawDistance = SDrawDistance.value;
		VSDrawDistance (S.FDrawDistance);
		OnChangedAnything ();
	}

	public void CSSound(){
		S.FSound = SSound.value;
		VSSound (S.FSound);
		OnChangedAnything ();
	}

	public void CSBrightness(){
		S.FBrightness = SBrightness.value;
		VSBrightness (S.FBrightness);
		OnChangedAnything ();
	}

	public void CSKeyLookSens(){
		S.FKeyLookSens = SKeyLookSens.value;
		VSKeyLookSens (S.FKeyLookSens);
		OnChangedAnything ();
	}

	public void CSTerrainResolution(){
		// The slider's float is truncated when cast to int, so 127.9 is stored as 127.
		S.ITerrainResolution = (int)STerrainResolution.value;
		VSTerrainResolution (S.ITerrainResolution);
		OnChangedAnything ();
	}

	public void CSTerrainSize(){		
		S.FTerrainSize = STerrainSize.value;
		VSTerrainSize (S.FTerrainSize);
		OnChangedAnything ();
	}

	public void CSCrosshairScale(){		
		S.FCrosshairScale = SCrosshairScale.value;
		VSCrosshairScale (S.FCrosshairScale);
		OnChangedAnything ();
	}

	/// <summary>
	/// "0.00" keeps two decimals and at least one integer digit, so 1.5 shows as "1.50".
	/// </summary>
	private void VSMouseSensXY(float F){
		VMouseSensXY.text = string.Format("{0:0.00}",F);
	}

	private void VSMouseSensX(float F){
		VMouseSensX.text = string.Format("{0:0.00}",F);
	}

	private void VSMouseSensY(float F){
		VMouseSensY.text = string.Format("{0:0.00}",F);
	}

	private void VSMouseSensZ(float F){
		// "00.00" pads to two integer digits, so 5 shows as "05.00".
		VMouseSensZ.text = string.Format("{0:00.00}",F);
	}

	private void VSMouseMove(float F){
		VMouseMove.text = string.Format("{0:0.00}",F);
	}

	private void VSMouseRot(float F){
		VMouseRot.text = string.Format("{0:00.00}",F);
	}

	private void VSFieldOfViewFoot(float F){
		// "000" rounds to a whole number padded to three digits, so 90 shows as "090°".
		VFieldOfViewFoot.text = string.Format("{0:000}°",F);
	}

	private void VSFieldOfViewCar(float F){
		VFieldOfViewCar.text = string.Format("{0:000}°",F);
	}

	private void VSFPSLimit(float F){
		VFPSLimit.text = string.Format("{0:000}",F);
	}

	private void VSMirrorDrawDistance(float F){
		// Four-digit padding with a metre suffix: 300 shows as "0300m".
		VMirrorDrawDistance.text = string.Format("{0:0000}m",F);
	}

	private void VSDrawDistance(float F){
		VDrawDistance.text = string.Format("{0:0000}m",F);
	}

	private void VSSound(float F){
		// The fraction is scaled to a percentage before formatting: 0.75 becomes 75 and shows as
		// "075".
		VSound.text = string.Format("{0:000}",F * 100f);
	}

	private void VSBrightness(float F){
		VBrightness.text = string.Format("{0:000}",F * 100f);
	}

	private void VSKeyLookSens(float F){
		VKeyLookSens.text = string.Format("{0:00.00}",F);
	}

	private void VSTerrainResolution(float F){
		VTerrainResolution.text = string.Format("{0:000}",F);
	}

	private void VSTerrainSize(float F){
		VTerrainSize.text = string.Format("{0:000}",F);
	}

	private void VSCrosshairScale(float F){
		VCrosshairScale.text = string.Format("{0:0.00}",F);
	}

	/// <summary>
	/// Each CT* handler copies one toggle's state into S and pushes the change; the dependency
	/// rules in RefreshDisabled run as part of that push.
	/// </summary>
	public void CTShowFps(){
		S.BShowFps = TShowFps.isOn;
		OnChangedAnything ();
	}

	public void CTCrosshair(){
		S.BCrosshair = TCrosshair.isOn;
		OnChangedAnything ();
	}

	public void CTHelp(){
		S.BHelp = THelp.isOn;
		OnChangedAnything ();
	}

	public void CTOldHeatHaze(){
		S.BOldHeatHaze = TOldHeatHaze.isOn;
		OnChangedAnything ();
	}

	public void CTHeatHaze(){
		S.BHeatHaze = THeatHaze.isOn;
		OnChangedAnything ();
	}

	public void CTPostProcessing(){
		S.BPostProcessing = TPostProcessing.isOn;
		OnChangedAnything ();
	}

	public void CTReflection(){
		S.BReflection = TReflection.isOn;
		OnChangedAnything ();
	}

	public void CTRealTime(){
		S.BRealTime = TRealTime.isOn;
		OnChangedAnything ();
	}

	public void CTHighRate(){
		S.BHighRate = THighRate.isOn;
		OnChangedAnything ();
	}

	public void CTSmoke(){
		S.BSmoke = TSmoke.isOn;
		OnChangedAnything ();
	}

	public void CTC64Color(){
		S.BC64Color = TC64Color.isOn;
		OnChangedAnything ();
	}

	public void CTFarTerrain(){
		S.BFarTerrain = TFarTerrain.isOn;
		OnChangedAnything ();
	}

	public void CTMirrors(){
		S.BMirrors = TMirrors.isOn;
		OnChangedAnything ();
	}

	public void CTGrass(){
		S.BGrass = TGrass.isOn;
		OnChangedAnything ();
		// Grass also needs a direct update call on the main script, in addition to the copy made
		// by OnChangedAnything.
		if (mainscript.M != null) {
			mainscript.M.UpdateGrass (S.BGrass);
		}
	}

	public void CTFog(){
		S.BFog = TFog.isOn;
		OnChangedAnything ();
	}

	public void CTDof(){
		S.BDof = TDof.isOn;
		OnChangedAnything ();
	}

	public void CTWalkHeadBob(){
		S.BWalkHeadBob = TWalkHeadBob.isOn;
		OnChangedAnything ();
	}

	public void CTDriveHeadBob(){
		S.BDriveHeadBob = TDriveHeadBob.isOn;
		OnChangedAnything ();
	}

	public void CTAutoLoad(){
		S.BAutoLoad = TAutoLoad.isOn;
		OnChangedAnything ();
	}

	public void CTDisableAutoSave(){
		S.BDisableAutoSave = TDisableAutoSave.isOn;
		OnChangedAnything ();
	}

	public void CTAutoClutch(){
		S.BAutoClutch = TAutoClutch.isOn;
		OnChangedAnything ();
	}

	public void CTAutoShift(){
		S.BAutoShift = TAutoShift.isOn;
		OnChangedAnything ();
	}

	public void CTEnableShadows(){
		S.BEnableShadows = TEnableShadows.isOn;
		OnChangedAnything ();
	}

	public void CTEnableFps(){
		S.BEnableFpsLimit = TEnableFPSLimit.isOn;
		OnChangedAnything ();
	}

	public void CTOldCrosshair(){
		S.BOldCrosshair = TOldCrosshair.isOn;
		OnChangedAnything ();
	}

	public void CTVsync(){
		S.BVsync = TVsync.isOn;
		OnChangedAnything ();
	}

	public void CTSnow(){
		S.BSnow = TSnow.isOn;
		OnChangedAnything ();
	}

	/// <summary>
	/// The CIS* handlers store only the flag; RefreshInMain turns it into the sign of the matching
	/// sensitivity.
	/// </summary>
	public void CISMouseSensX(){
		S.BInvertMouseSensX = TInvertMouseSensX.isOn;
		OnChangedAnything ();
	}

	public void CISMouseSensY(){
		S.BInvertMouseSensY = TInvertMouseSensY.isOn;
		OnChangedAnything ();
	}

	public void CISMouseSensZ(){
		S.BInvertMouseSensZ = TInvertMouseSensZ.isOn;
		OnChangedAnything ();
	}

	public void CISMouseMove(){
		S.BInvertMouseMove = TInvertMouseMove.isOn;
		OnChangedAnything ();
	}

	public void CISMouseRot(){
		S.BInvertMouseRot = TInvertMouseRot.isOn;
		OnChangedAnything ();
	}

	/// <summary>
	/// Parameterless overload so a UI button can call it; it behaves like the non-escape path.
	/// </summary>
	public void PBack(){
		PBack (false);
	}

	/// <summary>
	/// The file is saved on both paths. Only the non-escape path shows the menu again, clears
	/// settingsOpen on the main script and hides this screen.
	/// </summary>
	public void PBack(bool escape){
		SaveSettings();
		if (!escape) {
			if (menu != null)
				menu.Menu.SetActive (true);
			if (mainscript.M != null)
				mainscript.M.settingsOpen = false;
			gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Restores every setting on the main page from defS. Slider and toggle resets come first, auto
	/// clutch and shift follow because neither group covers them, and RefreshDisabled runs last so
	/// the dependent toggles reflect the restored parents. Wheel bindings and tuning are left
	/// alone.
	/// </summary>
	public void PResetAll(){
		S.version = Application.version;
		PResetSliders ();
		PResetToggles ();
		S.BAutoClutch = defS.BAutoClutch;
		S.BAutoShift = defS.BAutoShift;
		TAutoClutch.isOn = S.BAutoClutch;
		TAutoShift.isOn = S.BAutoShift;
		RefreshDisabled ();
	}

	/// <summary>
	/// Each RS* call resets one slider, its S value and its label. The invert and FPS-limit flags
	/// are reset in S here and then reach their toggles through RefreshSliders.
	/// </summary>
	public void PResetSliders(){
		RSMouseSensXY ();
		RSMouseSensX ();
		RSMouseSensY ();
		RSMouseSensZ ();
		RSMouseMove ();
		RSMouseRot ();
		RSFieldOfViewFoot ();
		RSFieldOfViewCar ();
		RSFPSLimit ();
		RSDrawDistance ();
		RSMirrorDrawDistance ();
		RSSound ();
		RSBrightness ();
		RSKeyLookSens ();
		RSTerrainResolution ();
		RSTerrainSize ();
		RSCrosshairScale ();
		S.BInvertMouseSensX = defS.BInvertMouseSensX;
		S.BInvertMouseSensY = defS.BInvertMouseSensY;
		S.BInvertMouseSensZ = defS.BInvertMouseSensZ;
		S.BInvertMouseMove = defS.BInvertMouseMove;
		S.BInvertMouseRot = defS.BInvertMouseRot;
		S.BEnableFpsLimit = defS.BEnableFpsLimit;
		RefreshSliders ();
	}

	/// <summary>
	/// Covers the feature toggles only; the invert, FPS-limit, auto clutch and auto shift flags are
	/// handled elsewhere.
	/// </summary>
	public void PResetToggles(){
		S.BShowFps = defS.BShowFps;
		S.BCrosshair = defS.BCrosshair;
		S.BHelp = defS.BHelp;
		S.BOldHeatHaze = defS.BOldHeatHaze;
		S.BHeatHaze = defS.BHeatHaze;
		S.BPostProcessing = defS.BPostProcessing;
		S.BReflection = defS.BReflection;
		S.BRealTime = defS.BRealTime;
		S.BHighRate = defS.BHighRate;
		S.BSmoke = defS.BSmoke;
		S.BC64Color = defS.BC64Color;
		S.BFarTerrain = defS.BFarTerrain;
		S.BMirrors = defS.BMirrors;
		S.BGrass = defS.BGrass;
		S.BFog = defS.BFog;
		S.BDof = defS.BDof;
		S.BWalkHeadBob = defS.BWalkHeadBob;
		S.BDriveHeadBob = defS.BDriveHeadBob;
		S.BAutoLoad = defS.BAutoLoad;
		S.BDisableAutoSave = defS.BDisableAutoSave;
		S.BEnableShadows = defS.BEnableShadows;
		S.BOldCrosshair = defS.BOldCrosshair;
		S.BVsync = defS.BVsync;
		S.BSnow = defS.BSnow;
		RefreshToggles ();
	}

	/// <summary>
	/// The chained assignment writes the default into S first and then into the slider, so both
	/// hold the same value before the label is drawn.
	/// </summary>
	public void RSMouseSensXY(){
		SMouseSensXY.value = S.FMouseSensXY = defS.FMouseSensXY;
		VSMouseSensXY (S.FMouseSensXY);
	}

	public void RSMouseSensX(){
		SMouseSensX.value = S.FMouseSensX = defS.FMouseSensX;
		VSMouseSensX (S.FMouseSensX);
	}

	public void RSMouseSensY(){
		SMouseSensY.value = S.FMouseSensY = defS.FMouseSensY;
		VSMouseSensY (S.FMouseSensY);
	}

	public void RSMouseSensZ(){
		SMouseSensZ.value = S.FMouseSensZ = defS.FMouseSensZ;
		VSMouseSensZ (S.FMouseSensZ);
	}

	public void RSMouseMove(){
		SMouseMove.value = S.FMouseMove = defS.FMouseMove;
		VSMouseMove (S.FMouseMove);
	}

	public void RSMouseRot(){
		SMouseRot.value = S.FMouseRot = defS.FMouseRot;
		VSMouseRot (S.FMouseRot);
	}

	public void RSFieldOfViewFoot(){
		SFieldOfViewFoot.value = S.FFieldOfViewFoot = defS.FFieldOfViewFoot;
		VSFieldOfViewFoot (S.FFieldOfViewFoot);
	}

	public void RSFieldOfViewCar(){
		SFieldOfViewCar.value = S.FFieldOfViewCar = defS.FFieldOfViewCar;
		VSFieldOfViewCar(S.FFieldOfViewCar);
	}

	public void RSFPSLimit(){
		SFPSLimit.value = S.FFPSLimit = defS.FFPSLimit;
		VSFPSLimit (S.FFPSLimit);
	}

	public void RSMirrorDrawDistance(){
		SMirrorDrawDistance.value = S.FMirrorDrawDistance = defS.FMirrorDrawDistance;
		VSMirrorDrawDistance (S.FMirrorDrawDistance);
	}

	public void RSDrawDistance(){
		SDrawDistance.value = S.FDrawDistance = defS.FDrawDistance;
		VSDrawDistance (S.FDrawDistance);
	}

	public void RSSound(){
		SSound.value = S.FSound = defS.FSound;
		VSSound (S.FSound);
	}

	public void RSBrightness(){
		SBrightness.value = S.FBrightness = defS.FBrightness;
		VSBrightness (S.FBrightness);
	}

	public void RSKeyLookSens(){
		SKeyLookSens.value = S.FKeyLookSens = defS.FKeyLookSens;
		VSKeyLookSens (S.FKeyLookSens);
	}

	public void RSTerrainResolution(){
		// Terrain values can only be reset from the menu scene; in game the method returns at once
		// and S keeps its current value, consistent with Open making these controls
		// non-interactable there.
		if (!inMenu)
			return;
		STerrainResolution.value = S.ITerrainResolution = defS.ITerrainResolution;
		VSTerrainResolution (S.ITerrainResolution);
	}

	public void RSTerrainSize(){
		if (!inMenu)
			return;
		STerrainSize.value = S.FTerrainSize = defS.FTerrainSize;
		VSTerrainSize (S.FTerrainSize);
	}

	public void RSCrosshairScale(){
		SCrosshairScale.value = S.FCrosshairScale = defS.FCrosshairScale;
		VSCrosshairScale (S.FCrosshairScale);
	}

	/// <summary>
	/// Run after every edit: pushes S to the main script, reapplies the toggle dependencies, then
	/// recolours the FPS-limit slider from the current BEnableFpsLimit.
	/// </summary>
	public void OnChangedAnything(){
		RefreshInMain ();
		RefreshDisabled ();
		IFpsLimitSliderBackground.color = S.BEnableFpsLimit ? defEnabledColor2 : defDisabledColor2;
		IFpsLimitSliderFill.color = S.BEnableFpsLimit ? defEnabledColor1 : defDisabledColor1;
	}

	/// <summary>
	/// Redraws every control from S after a load. Auto clutch and shift are set before
	/// RefreshDisabled because it reads TAutoClutch to decide whether TAutoShift may stay on.
	/// </summary>
	private void RefreshAll(){
		RefreshSliders ();
		RefreshToggles ();
		RefreshWheel ();
		TAutoClutch.isOn = S.BAutoClutch;
		TAutoShift.isOn = S.BAutoShift;
		RefreshDisabled ();
	}

	/// <summary>
	/// Slider values are set before the labels are redrawn, and the labels are written explicitly
	/// from S rather than from any slider callback. The invert and FPS-limit toggles are also set
	/// here.
	/// </summary>
	private void RefreshSliders(){
		SMouseSensXY.value = S.FMouseSensXY;		
		SMouseSensX.value = S.FMouseSensX;		
		SMouseSensY.value = S.FMouseSensY;		
		SMouseSensZ.value = S.FMouseSensZ;		
		SMouseMove.value = S.FMouseMove;		
		SMouseRot.value = S.FMouseRot;		
		SFieldOfViewFoot.value = S.FFieldOfViewFoot;		
		SFieldOfViewCar.value = S.FFieldOfViewCar;		
		SFPSLimit.value = S.FFPSLimit;		
		SMirrorDrawDistance.value = S.FMirrorDrawDistance;		
		SDrawDistance.value = S.FDrawDistance;		
		SSound.value = S.FSound;		
		SBrightness.value = S.FBrightness;		
		SKeyLookSens.value = S.FKeyLookSens;		
		// The stored int becomes the slider's float value.
		STerrainResolution.value = S.ITerrainResolution;		
		STerrainSize.value = S.FTerrainSize;		
		SCrosshairScale.value = S.FCrosshairScale;		
		VSMouseSensXY(S.FMouseSensXY);		
		VSMouseSensX(S.FMouseSensX);		
		VSMouseSensY(S.FMouseSensY);		
		VSMouseSensZ(S.FMouseSensZ);		
		VSMouseMove(S.FMouseMove);		
		VSMouseRot(S.FMouseRot);		
		VSFieldOfViewFoot(S.FFieldOfViewFoot);		
		VSFieldOfViewCar(S.FFieldOfViewCar);		
		VSFPSLimit(S.FFPSLimit);		
		VSMirrorDrawDistance(S.FMirrorDrawDistance);		
		VSDrawDistance(S.FDrawDistance);		
		VSSound(S.FSound);		
		VSBrightness(S.FBrightness);		
		VSKeyLookSens(S.FKeyLookSens);		
		VSTerrainResolution(S.ITerrainResolution);		
		VSTerrainSize(S.FTerrainSize);		
		VSCrosshairScale (S.FCrosshairScale);		
		TInvertMouseSensX.isOn = S.BInvertMouseSensX;		
		TInvertMouseSensY.isOn = S.BInvertMouseSensY;		
		TInvertMouseSensZ.isOn = S.BInvertMouseSensZ;		
		TInvertMouseMove.isOn = S.BInvertMouseMove;		
		TInvertMouseRot.isOn = S.BInvertMouseRot;
		TEnableFPSLimit.isOn = S.BEnableFpsLimit;
	}

	/// <summary>
	/// Copies S into the feature toggles only.
	/// </summary>
	private void RefreshToggles(){
		TShowFps.isOn = S.BShowFps;		
		TCrosshair.isOn = S.BCrosshair;		
		THelp.isOn = S.BHelp;		
		TOldHeatHaze.isOn = S.BOldHeatHaze;		
		THeatHaze.isOn = S.BHeatHaze;		
		TPostProcessing.isOn = S.BPostProcessing;		
		TReflection.isOn = S.BReflection;		
		TRealTime.isOn = S.BRealTime;		
		THighRate.isOn = S.BHighRate;		
		TSmoke.isOn = S.BSmoke;		
		TC64Color.isOn = S.BC64Color;		
		TFarTerrain.isOn = S.BFarTerrain;		
		TMirrors.isOn = S.BMirrors;		
		TGrass.isOn = S.BGrass;		
		TFog.isOn = S.BFog;		
		TDof.isOn = S.BDof;		
		TWalkHeadBob.isOn = S.BWalkHeadBob;		
		TDriveHeadBob.isOn = S.BDriveHeadBob;		
		TAutoLoad.isOn = S.BAutoLoad;		
		TDisableAutoSave.isOn = S.BDisableAutoSave;		
		TEnableShadows.isOn = S.BEnableShadows;		
		TOldCrosshair.isOn = S.BOldCrosshair;		
		TVsync.isOn = S.BVsync;
		TSnow.isOn = S.BSnow;
	}

	/// <summary>
	/// Stamped right before serializing so the file always records the version that wrote it.
	/// </summary>
	private void PreSaveSettings(){
		S.version = Application.version;
	}

	/// <summary>
	/// StreamWriter creates the file or overwrites an existing one, and the whole of S is written
	/// on every save.
	/// </summary>
	public void SaveSettings(){
		PreSaveSettings ();
		using (StreamWriter w = new StreamWriter (Application.persistentDataPath + "/" + filename + kit))
			new XmlSerializer (typeof(setting)).Serialize (w, S);
	}

	/// <summary>
	/// A missing or unreadable file gives a copy of the defaults.
	/// </summary>
	public void LoadSettings(){
		// Any exception, whether from a missing file or malformed XML, lands in the catch below.
		try {
			using (StreamReader r = new StreamReader (Application.persistentDataPath + "/" + filename + kit))
				S = (setting)new XmlSerializer (typeof(setting)).Deserialize (r);
		} catch {
			S = defS.Copy ();
		}
		// Runs on both the loaded and the fallback object, so S always meets the slider ranges
		// before the UI reads it.
		ClampValues ();
	}

	/// <summary>
	/// The scene check must run before FStart, because the terrain reset methods depend on inMenu.
	/// FStart reloads from disk, so edits not yet saved are replaced by the file's contents.
	/// </summary>
	public void Open(){
		gameObject.SetActive (true);
		inMenu = SceneManager.GetActiveScene ().name == "SceneMenu";
		if (inMenu) {
			BackGroundGame.SetActive (false);
			BackGroundMenu.SetActive (true);
			STerrainResolution.interactable = true;
			STerrainSize.interactable = true;
			RTerrainResolution.interactable = true;
			RTerrainSize.interactable = true;
		} else {
			BackGroundGame.SetActive (true);
			BackGroundMenu.SetActive (false);
			STerrainResolution.interactable = false;
			STerrainSize.interactable = false;
			RTerrainResolution.interactable = false;
			RTerrainSize.interactable = false;
		}
		// Each object in the list is shown only outside the menu scene.
		foreach (GameObject G in TOnlyFromMainMenu)
			G.SetActive (!inMenu);
		if (menu != null)
			menu.Menu.SetActive (false);
		if (mainscript.M != null)
			mainscript.M.settingsOpen = true;
		FStart ();
	}

	/// <summary>
	/// Copies S field by field into the main script's settings and then calls SettingsRefreshed; it
	/// does nothing while mainscript.M is null. Invert flags are folded in as a sign, so
	/// FMouseSensX 2 with BInvertMouseSensX true arrives as -2, and the flags themselves are copied
	/// as well.
	/// </summary>
	private void RefreshInMain(){
		if (mainscript.M != null) {
			mainscript.M.Settings.version = S.version;
			mainscript.M.Settings.FMouseSensXY = S.FMouseSensXY;
			mainscript.M.Settings.FMouseSensX = S.FMouseSensX * (S.BInvertMouseSensX ? -1f : 1f);
			mainscript.M.Settings.FMouseSensY = S.FMouseSensY * (S.BInvertMouseSensY ? -1f : 1f);
			mainscript.M.Settings.FMouseSensZ = S.FMouseSensZ * (S.BInvertMouseSensZ ? -1f : 1f);
			mainscript.M.Settings.FMouseMove = S.FMouseMove * (S.BInvertMouseMove ? -1f : 1f);
			mainscript.M.Settings.FMouseRot = S.FMouseRot * (S.BInvertMouseRot ? -1f : 1f);
			mainscript.M.Settings.FFieldOfViewFoot = S.FFieldOfViewFoot;
			mainscript.M.Settings.FFieldOfViewCar = S.FFieldOfViewCar;
			mainscript.M.Settings.FFPSLimit = S.FFPSLimit;
			mainscript.M.Settings.FMirrorDrawDistance = S.FMirrorDrawDistance;
			mainscript.M.Settings.FDrawDistance = S.FDrawDistance;
			mainscript.M.Settings.FSound = S.FSound;
			mainscript.M.Settings.FBrightness = S.FBrightness;
			mainscript.M.Settings.FKeyLookSens = S.FKeyLookSens;
			mainscript.M.Settings.ITerrainResolution = S.ITerrainResolution;
			mainscript.M.Settings.FTerrainSize = S.FTerrainSize;
			mainscript.M.Settings.FCrosshairScale = S.FCrosshairScale;
			mainscript.M.Settings.BInvertMouseSensX = S.BInvertMouseSensX;
			mainscript.M.Settings.BInvertMouseSensY = S.BInvertMouseSensY;
			mainscript.M.Settings.BInvertMouseSensZ = S.BInvertMouseSensZ;
			mainscript.M.Settings.BInvertMouseMove = S.BInvertMouseMove;
			mainscript.M.Settings.BInvertMouseRot = S.BInvertMouseRot;
			mainscript.M.Settings.BShowFps = S.BShowFps;
			mainscript.M.Settings.BCrosshair = S.BCrosshair;
			mainscript.M.Settings.BHelp = S.BHelp;
			mainscript.M.Settings.BOldHeatHaze = S.BOldHeatHaze;
			mainscript.M.Settings.BHeatHaze = S.BHeatHaze;
			mainscript.M.Settings.BPostProcessing = S.BPostProcessing;
			mainscript.M.Settings.BReflection = S.BReflection;
			mainscript.M.Settings.BRealTime = S.BRealTime;
			mainscript.M.Settings.BHighRate = S.BHighRate;
			mainscript.M.Settings.BSmoke = S.BSmoke;
			mainscript.M.Settings.BC64Color = S.BC64Color;
			mainscript.M.Settings.BFarTerrain = S.BFarTerrain;
			mainscript.M.Settings.BMirrors = S.BMirrors;
			mainscript.M.Settings.BGrass = S.BGrass;
			mainscript.M.Settings.BFog = S.BFog;
			mainscript.M.Settings.BDof = S.BDof;
			mainscript.M.Settings.BWalkHeadBob = S.BWalkHeadBob;
			mainscript.M.Settings.BDriveHeadBob = S.BDriveHeadBob;
			mainscript.M.Settings.BAutoLoad = S.BAutoLoad;
			mainscript.M.Settings.BDisableAutoSave = S.BDisableAutoSave;
			mainscript.M.Settings.BAutoClutch = S.BAutoClutch;
			mainscript.M.Settings.BAutoShift = S.BAutoShift;
			mainscript.M.Settings.BEnableShadows = S.BEnableShadows;
			mainscript.M.Settings.BEnableFpsLimit = S.BEnableFpsLimit;
			mainscript.M.Settings.BOldCrosshair = S.BOldCrosshair;
			mainscript.M.Settings.BVsync = S.BVsync;
			mainscript.M.Settings.BSnow = S.BSnow;
			mainscript.M.Settings.CSSteer = S.CSSteer;
			mainscript.M.Settings.CSGas = S.CSGas;
			mainscript.M.Settings.CSBrake = S.CSBrake;
			mainscript.M.Settings.CSClutch = S.CSClutch;
			mainscript.M.Settings.CSHandBrake = S.CSHandBrake;
			mainscript.M.Settings.CBenableSteer = S.CBenableSteer;
			mainscript.M.Settings.CBenableGas = S.CBenableGas;
			mainscript.M.Settings.CBenableBrake = S.CBenableBrake;
			mainscript.M.Settings.CBenableClutch = S.CBenableClutch;
			mainscript.M.Settings.CBenableHandBrake = S.CBenableHandBrake;
			mainscript.M.Settings.CBinvertSteer = S.CBinvertSteer;
			mainscript.M.Settings.CBinvertGas = S.CBinvertGas;
			mainscript.M.Settings.CBinvertBrake = S.CBinvertBrake;
			mainscript.M.Settings.CBinvertClutch = S.CBinvertClutch;
			mainscript.M.Settings.CBinvertHandBrake = S.CBinvertHandBrake;
			mainscript.M.Settings.CFSteerMiddle = S.CFSteerMiddle;
			mainscript.M.Settings.CFSteerSens = S.CFSteerSens;
			mainscript.M.Settings.CFGasSens = S.CFGasSens;
			mainscript.M.Settings.CFBrakeSens = S.CFBrakeSens;
			mainscript.M.Settings.CFClutchSens = S.CFClutchSens;
			mainscript.M.Settings.CFHandBrakeSens = S.CFHandBrakeSens;
			mainscript.M.Settings.CFSteerDead = S.CFSteerDead;
			mainscript.M.Settings.CFGasDead = S.CFGasDead;
			mainscript.M.Settings.CFBrakeDead = S.CFBrakeDead;
			mainscript.M.Settings.CFClutchDead = S.CFClutchDead;
			mainscript.M.Settings.CFHandBrakeDead = S.CFHandBrakeDead;
			mainscript.M.Settings.CFSteerMax = S.CFSteerMax;
			mainscript.M.Settings.CFGasMax = S.CFGasMax;
			mainscript.M.Settings.CFBrakeMax = S.CFBrakeMax;
			mainscript.M.Settings.CFClutchMax = S.CFClutchMax;
			mainscript.M.Settings.CFHandBrakeMax = S.CFHandBrakeMax;
			mainscript.M.Settings.CBShowAxesInGame = S.CBShowAxesInGame;
			mainscript.M.SettingsRefreshed ();
		}
	}

	/// <summary>
	/// Load, redraw and push must run in this order so the controls and the main script both see
	/// the clamped file values. The rest adds one extra slider, cloned from the key-look slider,
	/// for the AI car spawn rate.
	/// </summary>
	public void FStart(){
		LoadSettings ();
		RefreshAll ();
		RefreshInMain ();

		// Searches all child labels, inactive ones included, and compares in lower case. A label
		// containing "ai car" means the clone already exists, so repeated Open calls do not add
		// another one.
		foreach (Text T in SKeyLookSens.transform.parent.gameObject.GetComponentsInChildren<Text> (true)) {
			if (T.text.ToLower ().Contains ("ai car"))
				return;
		}

		// The clone is parented next to the original and then placed and squashed to half height
		// by the local values below.
		Transform ts = (Instantiate (SKeyLookSens.gameObject, SKeyLookSens.transform.parent, true)).transform;
		ts.localPosition = new Vector3 (50, -2355.7f, 0);
		ts.localScale = new Vector3 (1f, 0.5f, 1f);
		ts.GetComponentInChildren<Text> (true).text = "AI Car Spawn Rate";
		// The slider's range is widened to 420 and AIchance starts at 420. Because the new
		// listener is added after value is set to 10, AIchance keeps 420 until the slider is first
		// moved.
		ts.GetComponentInChildren<Slider> (true).maxValue = 420;
		mainscript.AIchance = 420;
		ts.GetComponentInChildren<Slider> (true).value = 10;

		// Runtime listeners inherited from the original slider are cleared before the new one is
		// attached.
		ts.GetComponentInChildren<Slider> (true).onValueChanged.RemoveAllListeners ();
		// On each move the spawn rate is recomputed and the label shows the rounded value as a
		// percentage, so 37.6 becomes "38%".
		ts.GetComponentInChildren<Slider> (true).onValueChanged.AddListener (delegate {
			SetAICARrate (ts.GetComponentInChildren<Slider> (true).value);
			ts.Find ("TextValue").GetComponent<Text> ().text = Mathf.RoundToInt (ts.GetComponentInChildren<Slider> (true).value).ToString () + "%";
		});
	}

	/// <summary>
	/// Inverts the slider into mainscript.AIchance. Values of 2 or less give 0. Higher values give
	/// 420 minus the rounded value, never below 2: 10 gives 410 and 420 gives 2.
	/// </summary>
	private void SetAICARrate (float h){
		if (h > 2)
			mainscript.AIchance = Mathf.Max (2, -Mathf.RoundToInt (h) + 420);
		else
			mainscript.AIchance = 0;
	}

	/// <summary>
	/// Runs every frame while this object is active. Each axis is read through its bound name and
	/// sign-flipped when inverted; steering also has the middle offset added before any other step.
	/// </summary>
	private void Update(){
		float s = (Input.GetAxis(S.CSSteer) + S.CFSteerMiddle) * (S.CBinvertSteer ? -1f : 1f);
		float g = Input.GetAxis(S.CSGas) * (S.CBinvertGas ? -1f : 1f);
		float b = Input.GetAxis(S.CSBrake) * (S.CBinvertBrake ? -1f : 1f);
		float c = Input.GetAxis(S.CSClutch) * (S.CBinvertClutch ? -1f : 1f);
		float h = Input.GetAxis(S.CSHandBrake) * (S.CBinvertHandBrake ? -1f : 1f);

		// The dead zone is measured from the middle on each side, then rescaled. With middle 0 and
		// dead 0.1, a raw 0.55 gives InverseLerp(0.1, 1, 0.55) = 0.5 and Lerp(0, 1, 0.5) = 0.5,
		// while a raw 0.05 is clamped to 0.
		if (s > S.CFSteerMiddle)
			s = Mathf.Lerp (S.CFSteerMiddle, 1f + S.CFSteerMiddle, Mathf.InverseLerp (S.CFSteerDead + S.CFSteerMiddle, 1f + S.CFSteerMiddle, s));
		else
			s = Mathf.Lerp (S.CFSteerMiddle, -1f + S.CFSteerMiddle, Mathf.InverseLerp (-S.CFSteerDead + S.CFSteerMiddle, -1f + S.CFSteerMiddle, s));

		// Distance from the middle after the dead zone but before clamping; the max-threshold test
		// below uses this value rather than the clamped one.
		float steer_max = s - S.CFSteerMiddle;

		s = Mathf.Clamp (s, -1f, 1f);

		// The pre-processing values are kept for the pedal max tests, which compare raw positions
		// rather than processed ones.
		float org_g = g;
		float org_b = b;
		float org_c = c;
		float org_h = h;

		// Pedals run from -1 (released) to 1. With a dead zone of 0.2, InverseLerp(-0.8, 1, g)
		// maps raw -0.8 or below to -1, raw 0.1 to 0.5 and therefore 0, and raw 1 to 1.
		g = Mathf.Lerp (-1f, 1f, Mathf.InverseLerp (S.CFGasDead - 1f, 1f, g));
		b = Mathf.Lerp (-1f, 1f, Mathf.InverseLerp (S.CFBrakeDead - 1f, 1f, b));
		c = Mathf.Lerp (-1f, 1f, Mathf.InverseLerp (S.CFClutchDead - 1f, 1f, c));
		h = Mathf.Lerp (-1f, 1f, Mathf.InverseLerp (S.CFHandBrakeDead - 1f, 1f, h));

		// Pedal sensitivity scales the distance from released: g = 0 with sensitivity 1.5 gives (0
		// + 1) * 1.5 - 1 = 0.5.
		s = s * S.CFSteerSens;
		g = (g + 1f) * S.CFGasSens - 1f;
		b = (b + 1f) * S.CFBrakeSens - 1f;
		c = (c + 1f) * S.CFClutchSens - 1f;
		h = (h + 1f) * S.CFHandBrakeSens - 1f;

		// Steering past the max threshold on either side snaps to full lock: with max 0.8, a
		// steer_max of 0.85 gives 1 and -0.85 gives -1.
		if (steer_max > S.CFSteerMax)
			s = 1f;
		else if (steer_max < -S.CFSteerMax)
			s = -1f;

		// Each pedal whose raw value exceeds its max threshold reads fully pressed, whatever the
		// dead zone and sensitivity produced.
		if (org_g > S.CFGasMax)
			g = 1f;
		if (org_b > S.CFBrakeMax)
			b = 1f;
		if (org_c > S.CFClutchMax)
			c = 1f;
		if (org_h > S.CFHandBrakeMax)
			h = 1f;

		// The processed values only drive the preview sliders here, and a UI Slider clamps them to
		// its own range.
		DSSteer.value = s;
		DSGas.value = g;
		DSBrake.value = b;
		DSClutch.value = c;
		DSHandBrake.value = h;

		// Capture takes two phases: the first frame after a Set* call snapshots every joystick
		// axis, and later frames look for one that has moved away from its snapshot.
		if (change) {
			if (changed) {
				string axisLabel = "";
				// Values of axis outside 0 to 4 leave the label empty and write no binding.
				switch (axis) {
				case 0:
					axisLabel = "Steer";
					break;
				case 1:
					axisLabel = "Throttle";
					break;
				case 2:
					axisLabel = "Brake";
					break;
				case 3:
					axisLabel = "Clutch";
					break;
				case 4:
					axisLabel = "HandBrake";
					break;
				}
				TSettingWheel.text = axisLabel;
				// An empty name means no axis has moved far enough yet, so capture stays active
				// for the next frame.
				string newA = GetUsedAxisName ();
				if (newA != "") {
					// Both flags are cleared together so the next Set* call starts with a fresh
					// snapshot.
					change = false;
					changed = false;
					switch (axis) {
					case 0:
						S.CSSteer = newA;
						break;
					case 1:
						S.CSGas = newA;
						break;
					case 2:
						S.CSBrake = newA;
						break;
					case 3:
						S.CSClutch = newA;
						break;
					case 4:
						S.CSHandBrake = newA;
						break;
					}
				}
			} else {
				// A new array every time capture starts. Every name from Joy1 to Joy28 must exist
				// as an input axis, because Input.GetAxis throws for unknown names.
				lastValues = new float[joyNum];
				for (int i = 0; i < joyNum; i++) {
					lastValues [i] = Input.GetAxis ("Joy" + (i + 1));
				}
				changed = true;
			}
		}
		// The capture prompt is visible exactly while a capture is pending.
		GSettingWheel.SetActive (change);

	}

	/// <summary>
	/// Starting a capture only selects the binding and raises change; the snapshot is taken on the
	/// next Update.
	/// </summary>
	public void SetSteer(){
		axis = 0;
		change = true;
	}

	public void SetGas(){
		axis = 1;
		change = true;
	}

	public void SetBrake(){
		axis = 2;
		change = true;
	}
	public void SetClutch(){
		axis = 3;
		change = true;
	}
	public void SetHandBrake(){
		axis = 4;
		change = true;
	}
	/// <summary>
	/// Compares every axis against its snapshot in order, and the last axis that moved more than
	/// changeValue wins: if Joy3 and Joy7 both moved, "Joy7" is returned. It needs lastValues
	/// filled, which the first capture frame does.
	/// </summary>
	public string GetUsedAxisName(){
		string s = "";
		for (int i = 1; i <= joyNum; i++) {
			if (Mathf.Abs(lastValues[i - 1] - Input.GetAxis ("Joy" + i)) > changeValue)
				s = "Joy" + i;
		}
		return s;
	}

	/// <summary>
	/// The wheel handlers follow the same store, redraw, push order as the main-page handlers.
	/// </summary>
	public void CSetSteerDead(){
		S.CFSteerDead = SSteerDead.value;
		VSSteerDead (S.CFSteerDead);
		OnChangedAnything ();
	}

	public void CSetSteerMiddle(){
		S.CFSteerMiddle = SSteerMiddle.value;
		VSSteerMiddle (S.CFSteerMiddle);
		OnChangedAnything ();
	}

	public void CSetSteerMax(){
		S.CFSteerMax = SSteerMax.value;
		VSSteerMax (S.CFSteerMax);
		OnChangedAnything ();
	}

	public void VSSteerDead(float F){
		VSteerDead.text = string.Format("{0:0.00}", F);
	}

	public void VSSteerMiddle(float F){
		VSteerMiddle.text = string.Format("{0:0.00}", F);
	}

	public void CSetSteerSens(){
		S.CFSteerSens = SSteerSens.value;
		VSSteerSens (S.CFSteerSens);
		OnChangedAnything ();
	}

	public void VSSteerSens(float F){
		// Sensitivities are padded to two integer digits, so 1.2 shows as "01.20".
		VSteerSens.text = string.Format("{0:00.00}", F);
	}

	public void CISSteer(){
		S.CBinvertSteer = TinvertSteer.isOn;
		OnChangedAnything ();
	}

	public void CEnableSteer(){
		S.CBenableSteer = TenableSteer.isOn;
		OnChangedAnything ();
	}

	public void VSSteerMax(float F){
		VSteerMax.text = string.Format("{0:0.00}", F);
	}

	///gas

	public void CSetGasDead(){
		S.CFGasDead = SGasDead.value;
		VSGasDead (S.CFGasDead);
		OnChangedAnything ();
	}

	public void CSetGasMax(){
		S.CFGasMax = SGasMax.value;
		VSGasMax (S.CFGasMax);
		OnChangedAnything ();
	}

	public void VSGasDead(float F){
		VGasDead.text = string.Format("{0:0.00}", F);
	}

	public void CSetGasSens(){
		S.CFGasSens = SGasSens.value;
		VSGasSens (S.CFGasSens);
		OnChangedAnything ();
	}

	public void VSGasSens(float F){
		VGasSens.text = string.Format("{0:00.00}", F);
	}

	public void CISGas(){
		S.CBinvertGas = TinvertGas.isOn;
		OnChangedAnything ();
	}

	public void CEnableGas(){
		S.CBenableGas = TenableGas.isOn;
		OnChangedAnything ();
	}

	public void VSGasMax(float F){
		VGasMax.text = string.Format("{0:0.00}", F);
	}

	///brakes

	public void CSetBrakeDead(){
		S.CFBrakeDead = SBrakeDead.value;
		VSBrakeDead (S.CFBrakeDead);
		OnChangedAnything ();
	}

	public void CSetBrakeMax(){
		S.CFBrakeMax = SBrakeMax.value;
		VSBrakeMax (S.CFBrakeMax);
		OnChangedAnything ();
	}

	private void VSBrakeDead(float F){
		VBrakeDead.text = string.Format("{0:0.00}", F);
	}

	public void CSetBrakeSens(){
		S.CFBrakeSens = SBrakeSens.value;
		VSBrakeSens (S.CFBrakeSens);
		OnChangedAnything ();
	}

	private void VSBrakeSens(float F){
		VBrakeSens.text = string.Format("{0:00.00}", F);
	}

	public void CISBrake(){
		S.CBinvertBrake = TinvertBrake.isOn;
		OnChangedAnything ();
	}

	public void CEnableBrake(){
		S.CBenableBrake = TenableBrake.isOn;
		OnChangedAnything ();
	}

	private void VSBrakeMax(float F){
		VBrakeMax.text = string.Format("{0:0.00}", F);
	}

	///clutch

	public void CSetClutchDead(){
		S.CFClutchDead = SClutchDead.value;
		VSClutchDead (S.CFClutchDead);
		OnChangedAnything ();
	}

	public void CSetClutchMax(){
		S.CFClutchMax = SClutchMax.value;
		VSClutchMax (S.CFClutchMax);
		OnChangedAnything ();
	}

	public void VSClutchDead(float F){
		VClutchDead.text = string.Format("{0:0.00}", F);
	}

	public void CSetClutchSens(){
		S.CFClutchSens = SClutchSens.value;
		VSClutchSens (S.CFClutchSens);
		OnChangedAnything ();
	}

	public void VSClutchSens(float F){
		VClutchSens.text = string.Format("{0:00.00}", F);
	}

	public void CISClutch(){
		S.CBinvertClutch = TinvertClutch.isOn;
		OnChangedAnything ();
	}

	public void CEnableClutch(){
		S.CBenableClutch = TenableClutch.isOn;
		OnChangedAnything ();
	}

	public void VSClutchMax(float F){
		VClutchMax.text = string.Format("{0:0.00}", F);
	}

	///handbrake

	public void CSetHandbrakeDead(){
		S.CFHandBrakeDead = SHandBrakeDead.value;
		VSHandBrakeDead (S.CFHandBrakeDead);
		OnChangedAnything ();
	}

	public void CSetHandbrakeMax(){
		S.CFHandBrakeMax = SHandBrakeMax.value;
		VSHandBrakeMax (S.CFHandBrakeMax);
		OnChangedAnything ();
	}

	public void VSHandBrakeDead(float F){
		VHandBrakeDead.text = string.Format("{0:0.00}", F);
	}

	public void CSetHandBrakeSens(){
		S.CFHandBrakeSens = SHandBrakeSens.value;
		VSHandBrakeSens (S.CFHandBrakeSens);
		OnChangedAnything ();
	}

	public void VSHandBrakeSens(float F){
		VHandBrakeSens.text = string.Format("{0:00.00}", F);
	}

	public void CISHandBrake(){
		S.CBinvertHandBrake = TinvertHandBrake.isOn;
		OnChangedAnything ();
	}

	public void CEnableHandBrake(){
		S.CBenableHandBrake = TenableHandBrake.isOn;
		OnChangedAnything ();
	}

	public void VSHandBrakeMax(float F){
		VHandBrakeMax.text = string.Format("{0:0.00}", F);
	}

	/// <summary>
	/// Redraws the wheel page from S: sliders and toggles first, then each label from S.
	/// </summary>
	public void RefreshWheel(){
		SSteerMax.value = S.CFSteerMax;
		SSteerDead.value = S.CFSteerDead;
		SSteerSens.value = S.CFSteerSens;
		TenableSteer.isOn = S.CBenableSteer;
		TinvertSteer.isOn = S.CBinvertSteer;

		SGasMax.value = S.CFGasMax;
		SGasDead.value = S.CFGasDead;
		SGasSens.value = S.CFGasSens;
		TenableGas.isOn = S.CBenableGas;
		TinvertGas.isOn = S.CBinvertGas;

		SBrakeMax.value = S.CFBrakeMax;
		SBrakeDead.value = S.CFBrakeDead;
		SBrakeSens.value = S.CFBrakeSens;
		TenableBrake.isOn = S.CBenableBrake;
		TinvertBrake.isOn = S.CBinvertBrake;

		SClutchMax.value = S.CFClutchMax;
		SClutchDead.value = S.CFClutchDead;
		SClutchSens.value = S.CFClutchSens;
		TenableClutch.isOn = S.CBenableClutch;
		TinvertClutch.isOn = S.CBinvertClutch;

		SHandBrakeMax.value = S.CFHandBrakeMax;
		SHandBrakeDead.value = S.CFHandBrakeDead;
		SHandBrakeSens.value = S.CFHandBrakeSens;
		TenableHandBrake.isOn = S.CBenableHandBrake;
		TinvertHandBrake.isOn = S.CBinvertHandBrake;

		VSSteerDead(S.CFSteerDead);		
		VSSteerSens(S.CFSteerSens);		
		VSSteerMax(S.CFSteerMax);
		VSGasDead(S.CFGasDead);		
		VSGasSens(S.CFGasSens);		
		VSGasMax(S.CFGasMax);
		VSBrakeDead(S.CFBrakeDead);		
		VSBrakeSens(S.CFBrakeSens);		
		VSBrakeMax(S.CFBrakeMax);
		VSClutchDead(S.CFClutchDead);		
		VSClutchSens(S.CFClutchSens);		
		VSClutchMax(S.CFClutchMax);
		VSHandBrakeDead(S.CFHandBrakeDead);		
		VSHandBrakeSens(S.CFHandBrakeSens);		
		VSHandBrakeMax(S.CFHandBrakeMax);
	}

	/// <summary>
	/// Restores the steering binding name and all its tuning from defS, updating the sliders and
	/// labels for the numeric values.
	/// </summary>
	public void RCSteer(){
		S.CSSteer = defS.CSSteer;
		SSteerDead.value = S.CFSteerDead = defS.CFSteerDead;
		SSteerSens.value = S.CFSteerSens = defS.CFSteerSens;
		SSteerMax.value = S.CFSteerMax = defS.CFSteerMax;
		SSteerMiddle.value = S.CFSteerMiddle = defS.CFSteerMiddle;
		S.CBenableSteer = defS.CBenableSteer;
		S.CBinvertSteer = defS.CBinvertSteer;
		VSSteerDead(S.CFSteerDead);		
		VSSteerSens(S.CFSteerSens);		
		VSSteerMax(S.CFSteerMax);
		VSSteerMiddle (S.CFSteerMiddle);
	}

	/// <summary>
	/// Same reset as RCSteer for the gas axis, without a middle offset.
	/// </summary>
	public void RCGas(){
		S.CSGas = defS.CSGas;
		SGasDead.value = S.CFGasDead = defS.CFGasDead;
		SGasSens.value = S.CFGasSens = defS.CFGasSens;
		SGasMax.value = S.CFGasMax = defS.CFGasMax;
		S.CBenableGas = defS.CBenableGas;
		S.CBinvertGas = defS.CBinvertGas;
		VSGasDead(S.CFGasDead);		
		VSGasSens(S.CFGasSens);		
		VSGasMax(S.CFGasMax);
	}

	public void RCBrake(){
		S.CSBrake = defS.CSBrake;
		SBrakeDead.value = S.CFBrakeDead = defS.CFBrakeDead;
		SBrakeSens.value = S.CFBrakeSens = defS.CFBrakeSens;
		SBrakeMax.value = S.CFBrakeMax = defS.CFBrakeMax;
		S.CBenableBrake = defS.CBenableBrake;
		S.CBinvertBrake = defS.CBinvertBrake;
		VSBrakeDead(S.CFBrakeDead);		
		VSBrakeSens(S.CFBrakeSens);		
		VSBrakeMax(S.CFBrakeMax);
	}

	public void RCClutch(){
		S.CSClutch = defS.CSClutch;
		SClutchDead.value = S.CFClutchDead = defS.CFClutchDead;
		SClutchSens.value = S.CFClutchSens = defS.CFClutchSens;
		SClutchMax.value = S.CFClutchMax = defS.CFClutchMax;
		S.CBenableClutch = defS.CBenableClutch;
		S.CBinvertClutch = defS.CBinvertClutch;
		VSClutchDead(S.CFClutchDead);		
		VSClutchSens(S.CFClutchSens);		
		VSClutchMax(S.CFClutchMax);
	}

	public void RCHandBrake(){
		S.CSHandBrake = defS.CSHandBrake;
		SHandBrakeDead.value = S.CFHandBrakeDead = defS.CFHandBrakeDead;
		SHandBrakeSens.value = S.CFHandBrakeSens = defS.CFHandBrakeSens;
		SHandBrakeMax.value = S.CFHandBrakeMax = defS.CFHandBrakeMax;
		S.CBenableHandBrake = defS.CBenableHandBrake;
		S.CBinvertHandBrake = defS.CBinvertHandBrake;
		VSHandBrakeDead(S.CFHandBrakeDead);		
		VSHandBrakeSens(S.CFHandBrakeSens);		
		VSHandBrakeMax(S.CFHandBrakeMax);
	}
		
	/// <summary>
	/// Live-value labels with two integer digits, so -0.5 shows as "-00.50".
	/// </summary>
	public void VSSteer(float F){
		VSteer.text = string.Format("{0:00.00}", F);
	}

	public void VSGas(float F){
		VGas.text = string.Format("{0:00.00}", F);
	}

	public void VSBrake(float F){
		VBrake.text = string.Format("{0:00.00}", F);
	}

	public void VSClutch(float F){
		VClutch.text = string.Format("{0:00.00}", F);
	}

	public void VSHandBrake(float F){
		VHandBrake.text = string.Format("{0:00.00}", F);
	}

	public void CTAxesIngame(){
		S.CBShowAxesInGame = TAxesInGame.isOn;
		OnChangedAnything ();
	}

	public void PressedWheel(){
		GWheelScreen.SetActive (true);
	}
	public void PressedWheelBack(){
		GWheelScreen.SetActive (false);
	}

	/// <summary>
	/// Dependencies read the toggles themselves, and the order matters: TRealTime is settled before
	/// THighRate reads it. A disabled child shows off, but its value in S is kept, so with
	/// reflection off then on again, real-time comes back as S.BRealTime.
	/// </summary>
	public void RefreshDisabled(){
		TRealTime.interactable = TReflection.isOn;
		THighRate.interactable = TReflection.isOn && TRealTime.isOn;
		TDof.interactable = TPostProcessing.isOn;
		TAutoShift.interactable = TAutoClutch.isOn;

		TRealTime.isOn = TReflection.isOn ? S.BRealTime : false;
		THighRate.isOn = TReflection.isOn && TRealTime.isOn ? S.BHighRate : false;
		TDof.isOn = TPostProcessing.isOn ? S.BDof : false;
		TAutoShift.isOn = TAutoClutch.isOn ? S.BAutoShift : false;
	}

	/// <summary>
	/// Limits loaded values to the ranges of the sliders that edit them; the mouse sensitivities
	/// and wheel values are not limited here.
	/// </summary>
	public void ClampValues(){
		S.FFieldOfViewFoot = Mathf.Clamp (S.FFieldOfViewFoot, SFieldOfViewFoot.minValue, SFieldOfViewFoot.maxValue);
		S.FFieldOfViewCar = Mathf.Clamp (S.FFieldOfViewCar, SFieldOfViewCar.minValue, SFieldOfViewCar.maxValue);
		S.FFPSLimit = Mathf.Clamp (S.FFPSLimit, SFPSLimit.minValue, SFPSLimit.maxValue);
		S.FMirrorDrawDistance = Mathf.Clamp (S.FMirrorDrawDistance, SMirrorDrawDistance.minValue, SMirrorDrawDistance.maxValue);
		S.FDrawDistance = Mathf.Clamp (S.FDrawDistance, SDrawDistance.minValue, SDrawDistance.maxValue);
		S.FSound = Mathf.Clamp (S.FSound, SSound.minValue, SSound.maxValue);
		S.FBrightness = Mathf.Clamp (S.FBrightness, SBrightness.minValue, SBrightness.maxValue);
		S.FKeyLookSens = Mathf.Clamp (S.FKeyLookSens, SKeyLookSens.minValue, SKeyLookSens.maxValue);
		S.ITerrainResolution = Mathf.Clamp (S.ITerrainResolution, (int)STerrainResolution.minValue, (int)STerrainResolution.maxValue);
		// Below-minimum terrain size or crosshair scale reverts to the default instead of the
		// minimum, so a value of 0, such as one left by a missing XML element, becomes the
		// default.
		if (S.FTerrainSize < STerrainSize.minValue)
			S.FTerrainSize = defS.FTerrainSize;
		S.FTerrainSize = Mathf.Clamp (S.FTerrainSize, STerrainSize.minValue, STerrainSize.maxValue);
		if (S.FCrosshairScale < SCrosshairScale.minValue)
			S.FCrosshairScale = defS.FCrosshairScale;
		S.FCrosshairScale = Mathf.Clamp (S.FCrosshairScale, SCrosshairScale.minValue, SCrosshairScale.maxValue);
		// High refresh rate is switched off on every load, whatever the file contains.
		S.BHighRate = false;
		// When the file was written by another version, snow returns to its default and the
		// toggles are redrawn to match.
		if (S.version != Application.version) {
			S.BSnow = defS.BSnow;
			RefreshToggles ();
		}
	}
}
