/*
 * Drives the save/load screen for eleven slots. Picking a slot builds the file path
 * persistentDataPath/saveNN.tlds. Loading hands that path to a fresh DataFromMenu object and
 * switches to SceneNewRandom, while saving and deleting act on the file and then re-read only that
 * slot. Slot summaries are cached in allsaves, which LoadSaves() allocates and fills; the
 * single-slot LoadSaves, Refresh and RefreshScreen all index that array, so PressedOpen or
 * LoadSaves() has to run first. RefreshScreen writes each button's text and colours, then
 * RefreshButtons shows Save, Load and Delete from the selected, hasSave and cantsave flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class saveloadscreenscript : MonoBehaviour
{
    public mainmenuscript MainMenu;
    public menuhandler menu;

    public GameObject GSavedText;

    public string path;
    public string sname;
    public string combined;

    /// <summary>
    /// Together with kit and a two-digit slot label this forms the file name, e.g. slot index 4
    /// gives save05.tlds.
    /// </summary>
    string filename = "save";
    string kit = ".tlds";

    public Image[] ButtonImages;
    public Text[] ButtonTexts;
    public Color DefButtonColor, SelectedButtonColor, OldVersionButtonColor, DefTextColor, ContinueTextColor;

    public GameObject BSave, BLoad, BDelete, GLoadText, TCantSave;

    public GameObject DFMSPrefab;

    public GameObject ButtonLoadToHide;

    public string GetFilename() { return filename; }
    public string Getkit() { return kit; }

    public bool selected, hasSave, cantsave;
    public int lastSelected;

    /// <summary>
    /// Guards FStart so that path is taken from Application.persistentDataPath once; public entry
    /// points call FStart in case they run before Start.
    /// </summary>
    bool started;

    void Start()
    {
        FStart();
    }
    public void FStart()
    {
        if (!started)
        {
            path = Application.persistentDataPath;
        }
        started = true;
    }

    /// <summary>
    /// i is a zero-based slot index from 0 to 10; ITS turns it into the one-based label, so i = 2
    /// gives sname save03.tlds.
    /// </summary>
    public void PresedSlot(int i)
    {
        FStart();
        Debug.Log("CLOG saveloadscreenscript PresedSlot, i: " + i);

        sname = filename + ITS(i) + kit;

        for (int a = 0; a < 11; a++)
        {
            ButtonImages[a].color = a == i ? SelectedButtonColor : DefButtonColor;
        }
        selected = true;

        // The last slot, index 10, can still be loaded, but RefreshButtons hides Save and Delete
        // for it.
        cantsave = i == 10;

        combined = path + "/" + sname;

        lastSelected = i;

        // hasSave reflects the disk at selection time; the Load and Delete buttons depend on it.
        hasSave = File.Exists(combined);

        RefreshScreen();
    }
    public void PressedLoad()
    {
        Debug.Log("CLOG saveloadscreenscript PressedLoad, path: " + combined);

        if (File.Exists(combined))
        {
            // Any earlier DataFromMenu object is destroyed first, so the next scene finds a single
            // object by that name carrying load = true and the save path.
            GameObject obj = GameObject.Find("DataFromMenu");
            if(obj != null) { Destroy(obj); }
            obj = Instantiate(DFMSPrefab);
            obj.name = "DataFromMenu";
            DataFromMenuScript DFMscript = obj.GetComponent<DataFromMenuScript>();
            Instantiate(GLoadText, transform.parent);

            DFMscript.load = true;
            DFMscript.savefilename = combined;

            gameObject.SetActive(false);            

            SceneManager.LoadScene("SceneNewRandom");
        }
        else
        {
            Debug.Log("CLOG saveloadscreenscript PressedLoad, !CANT FIND! path: " + combined);
        }
    }
    public void PressedSave(bool autosave)
    {
        Debug.Log("CLOG saveloadscreenscript PressedSave, path: " + combined);

        // After the write only lastSelected is re-read from disk, and the saved notice is skipped
        // for autosaves.
        saveloadmanagerscript.S.Save(combined, lastSelected);
        
        if (!autosave)
        {
            Refresh(lastSelected);
            // Has to follow Refresh, because RefreshScreen hides GSavedText.
            GSavedText.SetActive(true);
        }        
    }
    public void PressedDelete()
    {
        Debug.Log("CLOG saveloadscreenscript PressedDelete, path: " + combined);

        if (selected && hasSave && File.Exists(combined)) { File.Delete(combined); }
        // Cleared even when nothing was deleted, so Load and Delete are hidden after the refresh.
        hasSave = false;
        Refresh(lastSelected);
    }

    public void PressedOpen()
    {
        if (menu != null) { menu.ResetPressed(); }
        PressedOpen(null);
    }
    /// <summary>
    /// The hidden button is remembered in ButtonLoadToHide so PressedBack can show it again.
    /// </summary>
    public void PressedOpen(GameObject buttonToHide)
    {
        FStart();
        // Slots are read from disk only on the first open; later changes arrive through
        // Refresh(slot).
        if (!loaded) { LoadSaves(); }
        if (menu != null) { menu.Menu.SetActive(false); }
        if(buttonToHide != null) { ButtonLoadToHide = buttonToHide; buttonToHide.SetActive(false); }
        for (int a = 0; a < 11; a++)
        {
            ButtonImages[a].color = DefButtonColor;
        }
        gameObject.SetActive(true);
        selected = false;
        hasSave = false;
        RefreshScreen();
    }
    public void PressedBack()
    {
        if (menu != null) { menu.Menu.SetActive(true); }
        if(ButtonLoadToHide != null) { ButtonLoadToHide.SetActive(true); }
        for (int a = 0; a < 11; a++)
        {
            ButtonImages[a].color = DefButtonColor;
        }
        hasSave = false;
        selected = false;
        gameObject.SetActive(false);
    }
    public void Refresh()
    {
        Refresh(-1);
    }
    /// <summary>
    /// slot -1 re-reads all eleven files and any other value re-reads only that index; allsaves
    /// must already be allocated by LoadSaves().
    /// </summary>
    public void Refresh(int slot)
    {
        FStart();
        LoadSaves(slot);
        RefreshScreen();
        if (MainMenu != null)
        {
            MainMenu.Refresh();
        }
    }

    mainsaveclass[] allsaves;
    public void LoadSaves()
    {
        Debug.Log("CLOG saveloadscreenscript LoadSaves() all slot");

        allsaves = new mainsaveclass[11];
        LoadSaves(-1);
        loaded = true;
    }
    bool loaded;
    /// <summary>
    /// Fills allsaves[slot], or every entry when slot is -1; a missing file leaves null, which
    /// RefreshScreen shows as a blank placeholder line.
    /// </summary>
    public void LoadSaves(int slot)
    {
        Debug.Log("CLOG saveloadscreenscript LoadSaves() slot: " + slot);

        int a = 0;
        int to = 11;
        if (slot != -1)
        {
            a = slot;
            to = slot + 1;
        }
        for (; a < to; a++)
        {
            slotNumber = ITS(a);
            string file = path + "/" + filename + slotNumber + kit;
            if (File.Exists(file))
            {
                Debug.Log("CLOG saveloadscreenscript LoadSaves() found save i:" + a + " path: " + file);

                allsaves[a] = saveloadmanagerscript.ReadSave(file);
            }
            else
            {
                Debug.Log("CLOG saveloadscreenscript LoadSaves() not found save i:" + a + " path: " + file);
                allsaves[a] = null;
            }
        }
    }
    string slotNumber;
    public void RefreshScreen()
    {
        Debug.Log("CLOG saveloadscreenscript RefreshScreen()");

        GSavedText.SetActive(false);
        for (int a = 0; a < 11; a++)
        {
            slotNumber = ITS(a);
            if (allsaves[a] == null)
            {
                ButtonTexts[a].text = " " + slotNumber + ". ____.__.__. __:__      ____ km";
            }
            else
            {
                // distDriven is zero-padded to four digits, e.g. 42 becomes 0042.
                ButtonTexts[a].text = " " + slotNumber + ". " + allsaves[a].date + "      " + string.Format("{0:0000}", allsaves[a].distDriven) + " km";
                // Applied after PresedSlot's colouring, so a save from a different build shows the
                // old-version colour even when it is selected.
                if (allsaves[a].version != Application.version)
                {
                    ButtonImages[a].color = OldVersionButtonColor;
                }
            }
            // Only the slot equal to mainscript.ContinueIntGet() gets the continue colour, and
            // only when its file exists.
            ButtonTexts[a].color = CanContinue(a) ? ContinueTextColor : DefTextColor;
        }
        RefreshButtons();
    }
    public void RefreshButtons()
    {
        // Save is never offered in SceneMenu. In any other scene it needs a selected slot and a
        // player who is neither sitting nor dead, and TCantSave shows while the player sits.
        if (SceneManager.GetActiveScene().name == "SceneMenu")
        {
            BSave.SetActive(false);
            Debug.Log("CLOG saveloadscreenscript RefreshButtons() from SceneMenu");
        }
        else if (SceneManager.GetActiveScene().name == "SceneNewRandom")
        {
            BSave.SetActive(selected && !mainscript.M.player.Bsitting && (mainscript.M == null || (mainscript.M != null && !mainscript.M.died)));
            TCantSave.SetActive(mainscript.M.player.Bsitting);
            Debug.Log("CLOG saveloadscreenscript RefreshButtons() from SceneNewRandom");
        }
        else
        {
            BSave.SetActive(selected && !mainscript.M.player.Bsitting && (mainscript.M == null || (mainscript.M != null && !mainscript.M.died)));
            TCantSave.SetActive(mainscript.M.player.Bsitting);
            Debug.Log("CLOG saveloadscreenscript RefreshButtons() from Unknown Scene");
        }
        // Overrides the scene checks so the last slot never offers Save.
        if (cantsave)
        {
            BSave.SetActive(false);
        }


        // Load needs a selected slot with an existing file; Delete additionally excludes the last
        // slot.
        BLoad.SetActive(selected && hasSave);
        BDelete.SetActive(selected && hasSave && !cantsave);
    }


    /// <summary>
    /// Maps indices 0 to 10 onto the labels "01" to "11"; any other index yields "ERROR".
    /// </summary>
    public string ITS(int i)
    {
        string r = "";
        switch (i)
        {
            case 0:
                r = "01";
                break;
            case 1:
                r = "02";
                break;
            case 2:
                r = "03";
                break;
            case 3:
                r = "04";
                break;
            case 4:
                r = "05";
                break;
            case 5:
                r = "06";
                break;
            case 6:
                r = "07";
                break;
            case 7:
                r = "08";
                break;
            case 8:
                r = "09";
                break;
            case 9:
                r = "10";
                break;
            case 10:
                r = "11";
                break;
            default:
                r = "ERROR";
                break;
        }
        return r;
    }
    /// <summary>
    /// True when mainscript.ContinueIntGet() names a slot (anything but -1) whose save file exists.
    /// </summary>
    public bool CanContinue()
    {
        FStart();
        int slot = mainscript.ContinueIntGet();
        if (slot == -1)
        {
            return false;
        }
        else
        {
            if (File.Exists(path + "/" + filename + ITS(slot) + kit))
            {
                return true;
            }
        }
        return false;
    }
    public bool CanContinue(int i)
    {
        // Checks that i is the continue slot before touching the file system.
        if (i != mainscript.ContinueIntGet()) { return false; }
        return CanContinue();
    }
}
