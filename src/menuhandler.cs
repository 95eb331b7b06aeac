/*
 * Runs the in-game menu canvas. It sets up the session's seed, start car and biome, drives the
 * pause-menu buttons, and forwards settings toggles and spawn buttons to the shared mainscript
 * instance. FStart must run before Update, because Update reads the mainscript reference that
 * FStart stores in m. FStart takes its data from a DataFromMenu object left by the menu scene,
 * from the save file that object names, or, if neither exists, from a random seed and a
 * clock-based car choice. Each frame, Update refreshes the FPS text, the paint preview colour, the
 * cheat panels and the snow rate readout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class menuhandler : MonoBehaviour
{
    #region syncFromMessageInformer
    public GameObject GLoadText;
    public Slider GLoadRoadBar;
    public Text TSnow;
    public snowfollowplayer snowscript;
    public GameObject GSteerValues;
    public Text TSteer;
    public Text TThrottle;
    public Text TBrake;
    public Text TClutch;
    public Text THandBrake;


    public GameObject GAutoSaving;
    public GameObject GItemHelp;
    public GameObject GClock;
    public Text TPathDisplay;
    public Text TClock;
    public Text TVersion;
    public GameObject ButtonMainMenu;
    public GameObject ButtonExit;
    public GameObject SureMainMenu;
    public GameObject SureExit;
    public GameObject GhelpText;
    public Text ThelpText;
    public Text ThelpText2;
    public GameObject GCantSleep;
    public GameObject GCanSleep;
    public Slider SSleepValue;
    public newGenScript ngs;
    mainscript m;
    #endregion syncFromMessageInformer

    #region CrossHairCanvas
    #region TextCrossHairCanvas
    public InputField IF_Seed;
    public Transform TCrossHair;
    public GameObject GCMain;
    public Image GCDef, GCF, GCE, GCAdjust, GCWeapon, GCLMB, GCMMB, GCPickup;
    public Image[] GCPickups;
    public Image GCTooHeavy;
    public Image GCDismount;

    public Sprite IAdjust, IMount, IFill, IDrink, IPush, ISwitch, IHose, ISit, ISit2, ICap, IRadioTune, IRadioVolume, ISink, ISlide, IAttach;
    public Image GC, GC2;
    #endregion TextCrossHairCanvas

    #region SpawnItemDesign

    public GameObject GE, GF, GMMB, GR, GHoldInRightHand;
    public Text E1, F1, MMB1, E2, F2, MMB2, R1, R2;
    public Text LMB, LMB2, TSens, TdefFov, TdriveFov, TdrawDistance, TTargetFrameRate, TTankCap1, TTankCap2, TAmmo1, TAmmo2;
    public Slider SlidThrowForce, SdefFov, SdriveFov, SdrawDistance, STargetFrameRate;
    public Toggle TogCrosshair, TogHelp, TogKmh, TogFps, TogGrass, TogFly, TogDebug, TogLights, TogHorror, TogObjs;
    public Toggle TogHeatHazeParticle, TogHeatHazeShader, TogTankText, TogNapszak, TogPostProcess, TogMirror, TogPaint, TogReflection, TogReflectionRealTime, TogReflectionHighRate, TogSmoke, TogOcc, TogC64Color, TogFog;
    public Slider SlMouseSens;
    #endregion SpawnItemDesign

    #region FPSdisplay
    public bool loadFinished = false;
    public Text TextFps;
    public Text TextFps2;
    public float FlastFpsTime = 0;
    #endregion FPSdisplay
    #endregion CrossHairCanvas

    #region PaintMenu
    public GameObject Menu;
    public Slider SRcolor, SGcolor, SBcolor, SFcolor, SWorn;
    public Slider SPiss;
    public GameObject TDringking;
    public Image ImgColorDisplay;
    #endregion PaintMenu

    #region inventory
    public GameObject GInventory;
    public List<InvImg> inventory;
    [System.Serializable]
    public class InvImg { public Image B, F; }
    #endregion inventory

    #region settings
    public settingsscript Settings;
    #endregion settings
    public saveloadscreenscript SaveLoad;

    public GameObject CheatMenu, CheatMenu2;
    /// <summary>
    /// Settings and SaveLoad are started right after m is set. The terrain generator is started
    /// last, after the seed and biome have been written to m.
    /// </summary>
    public void FStart()
    {
        Debug.Log("CLOG menuhandler FSTART");
        m = mainscript.M;

        Settings.FStart();
        SaveLoad.FStart();

        var datafromMenu = GameObject.Find("DataFromMenu");
        if (datafromMenu == null)
        {
            // Without a DataFromMenu object a fresh seed is drawn; the upper bound is exclusive,
            // so int.MaxValue itself never appears. If RandomStartCar fails, the error is logged
            // and StartCar is left unchanged.
            m.seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            IF_Seed.text = "" + m.seed;
            try { m.StartCar = RandomStartCar(); }
            catch { Debug.Log("CLOG menuhandler RandomStartCar ERROR"); }
        }
        else
        {
            var dfms = datafromMenu.GetComponent<DataFromMenuScript>();
            if (dfms.load)
            {
                // When loading, the save's seed is copied into dfms.seed so that the shared lines
                // after this branch apply it to m and to the seed field.
                saveloadmanagerscript.S.Load(dfms.savefilename);
                dfms.seed = saveloadmanagerscript.S.save.seed;
                m.load = true;
                m.DFMS = dfms;
                m.StartCar = saveloadmanagerscript.S.save.StartCar;
            }
            else
            {
                // A startcar of 0 means no car was chosen, so the clock-based pick is used.
                if (dfms.startcar == 0)
                {
                    m.StartCar = RandomStartCar();
                }
                else
                {
                    m.StartCar = dfms.startcar;
                }
            }
            IF_Seed.text = "" + dfms.seed;
            m.seed = dfms.seed;
            m.biome = dfms.biome;
        }
        // Both the load path and the new-game path end with currentCar equal to StartCar.
        m.currentCar = m.StartCar;


        ngs = mainscript.M.nG;
        if (ngs != null) { ngs.FStart(m.Settings.FDrawDistance, m.Settings.ITerrainResolution, m.Settings.FTerrainSize); }

        TPathDisplay.text = "Screenshot path: " + Application.persistentDataPath;
    }
    /// <summary>
    /// Returns 1, 2 or 3 based on the current clock, so calls within the same minute give the same
    /// car.
    /// </summary>
    public int RandomStartCar()
    {
        //az időpontból fixen random szám legyen
        int p = int.Parse(DateTime.Now.ToString("yyyy")) % 100;
        int h = int.Parse(DateTime.Now.ToString("MM"));//this month
        int n = int.Parse(DateTime.Now.ToString("dd"));//this day
        int napok = h * n / 7;
        int o = int.Parse(DateTime.Now.ToString("HH"));//this hour
        int a = int.Parse(DateTime.Now.ToString("hh"));//this hour
        int mi = int.Parse(DateTime.Now.ToString("mm"));//this minute
        // Here o is the 24-hour hour and a the 12-hour hour. The loops fold the sum into 0..100,
        // and 100 itself is kept because only values above 100 are reduced; for example, 230
        // becomes 30.
        int ertek = p * -5 + h * 10 - n + (o + a) * 3 + mi * 2 + napok * 2;
        while (ertek > 100) { ertek -= 100; }
        while (ertek < 0) { ertek += 100; }
        if (napok % 2 == 0)//napok szerinti korrekcio
        {
            // When napok is even the value is mirrored, so 30 becomes 70.
            ertek = 100 - ertek;
        }
        int csomag = 25, civil = 15;// az elsődleges kocsi mindig magasabb százalék


        // Values below 15 return 3, values from 15 to 39 return 2, and 40 or above return 1, so
        // the 70 above gives 1.
        if (ertek < civil) { return 3; }
        if (ertek < civil + csomag) { return 2; }
        else { return 1; }
    }

    private void Update()
    {
        GSteerValues.SetActive(m.Settings.CBShowAxesInGame);


        // The counter refreshes at most every 0.3 seconds and shows the rate of that single frame;
        // for example, a deltaTime of 0.02 prints 050.
        if ((Time.time - FlastFpsTime) >= .6f * 0.50f)
        {
            FlastFpsTime = Time.time;
            TextFps.text = string.Format("{0:000}", 1f / Time.deltaTime);
            TextFps2.text = TextFps.text;
        }
        ImgColorDisplay.color = GetPaintColor();
        CheatMenu.SetActive(m.cheatmode);
        CheatMenu2.SetActive(m.cheatmode2);
        // The snow rate is written only while the cursor is unlocked and both snow references are
        // set.
        if (!mainscript.M.crsrLocked && TSnow != null && snowscript != null)
        {
            TSnow.text = "snow rate: " + snowscript.rate;

        }
    }



    /// <summary>
    /// SFcolor shifts all three channels by (value - 0.5) * 2, a range of -1 to +1, so at 0.5 the
    /// RGB sliders pass through unchanged. With SFcolor at 0.75 and red at 0.8, red becomes 1.3 and
    /// is clamped to 1. Alpha is always 1.
    /// </summary>
    public Color GetPaintColor()
    {
        float a = ((SFcolor.value - 0.5f) * 2);
        return new Color(Mathf.Clamp(a + SRcolor.value, 0, 1), Mathf.Clamp(a + SGcolor.value, 0, 1), Mathf.Clamp(a + SBcolor.value, 0, 1), 1);
    }




    //gombok logikája

    public void PressedSettings()
    {
        ResetPressed();
        Settings.Open();
    }

    /// <summary>
    /// Main menu and exit use a two-step confirmation: the button is hidden and its Sure panel is
    /// shown, and ResetPressed undoes both.
    /// </summary>
    public void PressedMainMenu()
    {
        ResetPressed();
        ButtonMainMenu.SetActive(false);
        SureMainMenu.SetActive(true);
    }
    public void PressedMainMenuYes()
    {
        Debug.Log("CLOG menuhandler PressedMainMenu");
        SceneManager.LoadScene("SceneMenu");
    }
    public void PressedMainMenuNo()
    {
        ResetPressed();
    }
    public void PressedContinue()
    {
        ResetPressed();
        m.PressedContinue();
    }
    /// <summary>
    /// The pause buttons call this first, so opening one confirmation closes the other and also
    /// backs out of the save/load view.
    /// </summary>
    public void ResetPressed()
    {
        SureExit.SetActive(false);
        SureMainMenu.SetActive(false);
        ButtonExit.SetActive(true);
        ButtonMainMenu.SetActive(true);
        SaveLoad.PressedBack();
    }
    public void PressedExit()
    {
        ResetPressed();
        ButtonExit.SetActive(false);
        SureExit.SetActive(true);
    }
    public void PressedExitYes()
    {
        Debug.Log("CLOG menuhandler PressedExit");
        m.PressedExit();
    }
    public void PressedExitNo()
    {
        ResetPressed();
    }

    #region Settings
    public void ChKmh() { m.ChKmh(TogKmh.isOn); }
    public void ChDebug() { m.ChDebug(TogDebug.isOn); }
    public void ChFly() { m.ChFly(TogFly.isOn); }
    public void ChLights() { m.ChLights(TogLights.isOn); }
    public void ChHorror() { m.ChHorror(TogHorror.isOn); }
    #endregion Settings


    #region SpawnItem
    public void SpawnD(GameObject g) { m.Spawndisz(g); }
    public void SpawnF(GameObject g) { m.Spawn(g, true); }
    public void SpawnR(GameObject g) { m.Spawn(g, false); }
    public void Spawn(GameObject g)
    {
        if (TogPaint.isOn)
        {
            // With painting on, the item gets the preview colour and the worn slider value
            // truncated to an int.
            m.Spawn(g, GetPaintColor(), (int)SWorn.value);
        }
        else
        {
            m.Spawn(g);
        }
    }
    public void PressedTankInc() { m.TankInc(); }
    public void PressedTankDec() { m.TankDec(); }
    public void PressedTempInc() { m.TempInc(); }
    public void PressedTempDec() { m.TempDec(); }
    public void ChTankText() { m.ChTankText(TogTankText.isOn); }
    public void PressedRemoveAll() { m.RemoveAll(); }
    public void ChNapszak() { m.ChNapszak(TogNapszak.isOn); }

    #endregion SpawnItem
}
