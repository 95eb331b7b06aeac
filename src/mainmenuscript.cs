/*
 * Runs the main menu: it sets up the data object that carries the player's seed, biome and car
 * choice into the game, fills in the menu text and buttons, and handles the button presses. Start
 * builds a fresh DataFromMenu object, picks a random seed, calls Refresh and loads the settings,
 * then may continue the last save on its own. Update keeps the clock, the Continue and Start
 * buttons and the auto clutch and shift toggles in step each frame. The seed, biome and car
 * handlers write straight into DFMS, and PressedLoadScene then switches scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class mainmenuscript : MonoBehaviour
{
	public GameObject Sorry;
	public Toggle TAutoClutch, TAutoShift;
	public GameObject Gdiscord;
	public InputField IFseed;
	public int seed;
	public string biome;
	public Transform Canvas;
	public GameObject GLoadText;
	public InputField IF_Seed;
	public DataFromMenuScript DFMS;
	public GameObject DFMSPrefab;//Used to generate the DFMS
	public GameObject SeedObj;

    public Text DistanceDriven;
    public GameObject cheatButton;
    public saveloadscreenscript saveScreen;
    public GameObject BContinue, BStart;
    public Text TVersion;
    public Text TClock;
    public settingsscript Settings;

    public bool started = false;
    void Start()
    {
        Debug.Log("CLOG mainmenuscript START");
        // A DataFromMenu object that already exists means the player came back to the menu. It is
        // replaced, and bKeepMifas blocks the automatic continue so the player is not sent
        // straight back into the game.
        GameObject dataFromMenu = GameObject.Find("DataFromMenu");
        bool bKeepMifas = false;
        if (dataFromMenu != null)
        {
            Destroy(dataFromMenu);
            bKeepMifas = true;
        }
        dataFromMenu = Instantiate(DFMSPrefab);
        dataFromMenu.name = "DataFromMenu";
        DFMS = dataFromMenu.GetComponent<DataFromMenuScript>();
        chnewSeed();
        Refresh();

        Settings.FStart();
        RefreshAutoStuff();
        // Auto-continue runs only on a first visit, only with the auto-load setting on, and only
        // when the save screen reports a save to continue.
        if (!bKeepMifas && Settings.S.BAutoLoad && saveScreen.CanContinue())
        {
            PressedContinue();
        }
        
        Application.targetFrameRate = 30;

        started = true;
    }

    void Update()
    {
        TClock.text = System.DateTime.Now.ToString("HH:mm");
        RefreshAutoStuff();

        // While the save screen is open, Continue and Start stay hidden, and the Home key is
        // ignored because of the early return.
        if (saveScreen.gameObject.activeSelf)
        {
            BContinue.SetActive(false);
            BStart.SetActive(false);
            return;
        }
        BContinue.SetActive(saveScreen.CanContinue());
        BStart.SetActive(true);
        if (Input.GetKeyDown(KeyCode.Home))
        {
            // This replaces the version text that Refresh wrote.
            mainscript.hardcore = !mainscript.hardcore;
            if (mainscript.hardcore)
            {
                TVersion.text = "HARDCORE MODE: ON";
            }
            else
            {
                TVersion.text = "HARDCORE MODE: OFF";
            }
        }
    }

    public void Refresh()
	{//vvv this will also get called from start(). to refresh data on main menu screen.
        // The result of ischeat picks the case: 1 shows the cheat button, -1 shows the Sorry
        // object and calls returning, and any other value hides the button.
        int iCheat = mainscript.ischeat();
        if (iCheat == 1)
		{
			cheatButton.SetActive(true);
		}
        else if (iCheat == -1)
        {
            Instantiate(Sorry);
            mainscript.returning();
        }
        else
		{
			cheatButton.SetActive(false);
		}
		DistanceDriven.text = string.Format(" Distance Driven: {0:0}km", mainscript.DistanceRead());
		BContinue.SetActive(saveScreen.CanContinue());
		
		TVersion.text = "RUNDEN Tropical Mod BETA v0.2               v" + Application.version + " ";//MAIN MENU version

        // FindObjectsOfTypeAll also finds inactive Text objects, so hidden panels are translated
        // too.
        foreach(UnityEngine.UI.Text t in Resources.FindObjectsOfTypeAll<Text>())//vvv translate all text
        {
            t.text = translate(t.text); 
        }

        // Each call adds one more clone of the auto-shift toggle, moved 25 left and 200 up. The
        // clone's copied listeners are removed so it only sets the static tropical flag.
        GameObject newToggle = Instantiate<GameObject>(TAutoShift.gameObject, Canvas, true); //add a tropical mode button
        newToggle.transform.Translate(-25, 200, 0);
        newToggle.GetComponentInChildren<Text>().text = "Tropical";
        newToggle.GetComponentInChildren<Text>().color = Color.cyan;
        newToggle.GetComponent<Toggle>().isOn = tropical;
        newToggle.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
        newToggle.GetComponent<Toggle>().onValueChanged.AddListener(delegate {
            tropical = newToggle.GetComponent<Toggle>().isOn;
        });
    }
    /// <summary>
    /// Static, so the choice lasts for the whole run across scene loads and starts as on.
    /// </summary>
    public static bool tropical = true;

    public void PressedSeed()
	{//Pressed the Seed Button
		SeedObj.SetActive(!SeedObj.activeSelf);
	}
	public void PressedCopy()//run on button press
	{//copies the string below
        TextEditor te = new TextEditor{ text = "https://discord.gg/example" };
        te.SelectAll();
        te.Copy();
	}
	public void PressedDiscord()//run on button press
	{//Pressed the discord button
		Gdiscord.SetActive(!Gdiscord.activeSelf);
	}
	public void PressedSettings()//run on button press
	{//Pressed the settings button
	}
	public void PressedResetDist()//run on button press
	{//Pressed the Reset Distance Driven button
		mainscript.DistanceReset();
		DistanceDriven.text = string.Format(" Distance Driven: {0:0}km", mainscript.DistanceRead());
	}
    public void PressedLoadScene(string s)//run on button press
    {
        Debug.Log("CLOG mainmenuscript PressedLoadScene");
        Instantiate(GLoadText, Canvas);
        DFMS.load = false;
        SceneManager.LoadScene(s); //LOAD THE GAME
    }
    public void PressedLoadButton(GameObject buttonToHide)
	{//Pressed the load button
		Gdiscord.SetActive(false);
		SeedObj.SetActive(false);
		saveScreen.PressedOpen(buttonToHide);
	}
	public void PressedExit()//run on button press
	{//Pressed the exit button
        Debug.Log("CLOG mainmenuscript PressedExit");
        Application.Quit();
	}
    public void PressedContinue()//run on button press
    {
        // The save path is built from the save folder, the file name, the index that
        // ContinueIntGet returns and the kit suffix.
        saveScreen.combined = saveScreen.path + "/" + saveScreen.GetFilename() + saveScreen.ITS(mainscript.ContinueIntGet()) + saveScreen.Getkit();
        saveScreen.PressedLoad();
    }
    public void chSeed()//change seed //run on changevalue
    {
        // If parsing fails, from bad characters or a number too large, the seed is clamped. Text
        // starting with "-", such as "-99999999999", gives int.MinValue; any other non-empty text,
        // such as "abc", gives int.MaxValue; empty text gives 0.
        try
        {
            seed = int.Parse(IFseed.text);
        }
        catch
        {
            if (IFseed.text.Length > 0)
            {
                if (IFseed.text[0] == '-')//if first character is a -
                {
                    seed = int.MinValue;
                }
                else
                {
                    seed = int.MaxValue;
                }
            }
            else
            {
                seed = 0;
            }
        }
        // Writes the cleaned number back, so the field always shows the seed that is in use.
        IFseed.text = "" + seed;
        DFMS.seed = seed;
    }
    public void chnewSeed()
    {
        // Unity's integer Random.Range excludes the upper bound, so int.MaxValue is never drawn
        // here.
        IFseed.text = "" + Random.Range(int.MinValue, int.MaxValue);
        chSeed();
    }
    public void chBiome(string s)
    {
        biome = s;
        DFMS.biome = biome;
    }
    public void chCar(int i)
    {
        DFMS.startcar = i;
    }
    public void SetAutoClutch()
    {
        // Does nothing before Start has finished, so isOn changes made by RefreshAutoStuff during
        // setup are not saved, and does nothing while the settings panel is open.
        if (!Settings.gameObject.activeSelf && started)
        {
            Settings.FStart();
            Settings.S.BAutoClutch = TAutoClutch.isOn;
            Settings.OnChangedAnything();
            Settings.SaveSettings();
        }
    }
    public void SetAutoShift()
    {
        if (!Settings.gameObject.activeSelf && started)
        {
            Settings.FStart();
            Settings.S.BAutoShift = TAutoShift.isOn;
            Settings.OnChangedAnything();
            Settings.SaveSettings();
        }
    }
    public void RefreshAutoStuff()
    {
        if (started)
        {
            TAutoClutch.isOn = Settings.S.BAutoClutch;
            // Auto shift can only be used with auto clutch on, and it shows as on only when both
            // settings are true.
            TAutoShift.interactable = TAutoClutch.isOn;
            TAutoShift.isOn = TAutoClutch.isOn && Settings.S.BAutoShift;
        }
    }
    public static string translate(string text)
    {//looks the text up in the english list and returns the matching russian entry
        // Both files are read again and split on "||||" each time this runs. An entry matches when
        // it contains the given text, ignoring case, and the first match wins.
        string[] english = System.IO.File.ReadAllText(Application.dataPath + "\\Managed\\en.txt").Split(new string[] { "||||" }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] russian = System.IO.File.ReadAllText(Application.dataPath + "\\Managed\\ru.txt").Split(new string[] { "||||" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < english.Length; i++)
        {
            if (english[i].ToLower().Contains(text.ToLower()))
            {
                return russian[i];
            }
        }
        return text;
    }
}
