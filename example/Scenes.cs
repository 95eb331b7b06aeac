// The start's scene builders: each creates only the objects that the scene's scripts look up, wired as
// the scene would wire them, with blank placeholders for art and prefabs as inactive objects.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // ---- helpers ----
    public static GameObject Obj(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        // worldPositionStays is false, so a new child keeps its default local position, rotation
        // and scale under the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static T Add<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

    public static GameObject Prefab(string name, params Type[] components)
    {
        // The components are added by the GameObject constructor before AsPrefab is applied.
        return new GameObject(name, components).AsPrefab();
    }

    public static Text Label(string name, Transform parent, string text)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button b = Add<Button>(name, parent);
        // Every button gets a child Text named "Text" that shows the button's own name. SaveScreen
        // later reaches it with GetComponentInChildren.
        Label("Text", b.transform, name);
        // Passing null leaves the click list empty, so the caller can add a listener that needs
        // the button itself, as the Load Game button does.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Gives each empty UI field (Text, Toggle, Slider, InputField, Button, Image, RawImage and their
    /// arrays) of a script an object of its own under parent, named after the field; a Toggle or Slider
    /// named X calls the script's method "C" + X on a change, as the settings screens are wired.
    /// </summary>
    public static void Wire(MonoBehaviour mb, Transform parent)
    {
        foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // A null array counts as empty through the new object[0] fallback. An empty UI array
            // gets 11 elements on children named field plus index, for example "X0" to "X10", and
            // arrays get no change handlers.
            if (t.IsArray && IsUi(t.GetElementType()) && ((Array)f.GetValue(mb) ?? new object[0]).Length == 0)
            {
                Array a = Array.CreateInstance(t.GetElementType(), 11);
                for (int i = 0; i < a.Length; i++) a.SetValue(Obj(f.Name + i, parent).AddComponent(t.GetElementType()), i);
                f.SetValue(mb, a);
                continue;
            }
            // Non-UI fields and UI fields already set are skipped. This is why Settings assigns
            // its S and V fields before calling Wire, and why those sliders keep their own
            // handlers.
            if (!IsUi(t) || (f.GetValue(mb) as UnityEngine.Object) != null) continue;
            Component c = Obj(f.Name, parent).AddComponent(t);
            f.SetValue(mb, c);
            MethodInfo m = Handler(mb.GetType(), f.Name);
            // The handler is called with no arguments, so the new value is dropped and the method
            // must read the control itself.
            if (m != null && c is Toggle tg) tg.onValueChanged.AddListener(v => m.Invoke(mb, null));
            if (m != null && c is Slider sl) sl.onValueChanged.AddListener(v => m.Invoke(mb, null));
        }
    }

    /// <summary>The change handler of a control named X: "C" + X, or the settings screen's CSet/CIS/CEnable names.</summary>
    static MethodInfo Handler(Type type, string x)
    {
        // For a field named TinvertMouse the candidates are CTinvertMouse, CSetinvertMouse,
        // CISMouse and CEnableTinvertMouse, matched with case ignored.
        string[] names = { "C" + x, "CSet" + x.Substring(1), "CIS" + x.Replace("TInvert", "").Replace("Tinvert", ""),
            "CEnable" + x.Replace("Tenable", ""), x == "TEnableFPSLimit" ? "CTEnableFps" : "" };
        // Only public parameterless methods qualify. If two match, the one picked follows the
        // order of GetMethods, which .NET does not fix.
        return type.GetMethods().FirstOrDefault(m => m.GetParameters().Length == 0 && names.Any(n => string.Equals(n, m.Name, StringComparison.OrdinalIgnoreCase)));
    }

    static bool IsUi(Type t)
    {
        // Types are compared exactly, so a subclass of any of these counts as non-UI.
        return t == typeof(Text) || t == typeof(Toggle) || t == typeof(Slider) || t == typeof(InputField)
            || t == typeof(Button) || t == typeof(Image) || t == typeof(RawImage);
    }

    /// <summary>Empty GameObject fields of a script get objects of their own, named after the field.</summary>
    public static void WireObjects(MonoBehaviour mb, Transform parent, params string[] names)
    {
        foreach (string n in names)
        {
            // A name that is not a public field makes GetField return null, and the next line then
            // throws.
            FieldInfo f = mb.GetType().GetField(n);
            if ((f.GetValue(mb) as GameObject) == null) f.SetValue(mb, Obj(n, parent));
        }
    }

    // ---- the settings screen, in both scenes ----
    static readonly (string name, float min, float max, float def)[] sliders =
    {
        ("MouseSensXY", 0.1f, 10f, 1f), ("MouseSensX", 0.1f, 10f, 1f), ("MouseSensY", 0.1f, 10f, 1f), ("MouseSensZ", 0.1f, 10f, 1f),
        ("MouseMove", 0.1f, 10f, 1f), ("MouseRot", 0.1f, 10f, 1f), ("FieldOfViewFoot", 40f, 110f, 70f), ("FieldOfViewCar", 40f, 110f, 70f),
        ("FPSLimit", 20f, 240f, 60f), ("MirrorDrawDistance", 10f, 1000f, 200f), ("DrawDistance", 200f, 3000f, 600f), ("Sound", 0f, 1f, 1f),
        ("Brightness", 0f, 2f, 1f), ("KeyLookSens", 0.1f, 10f, 1f), ("TerrainResolution", 5f, 60f, 20f), ("TerrainSize", 50f, 1000f, 200f),
        ("CrosshairScale", 0.1f, 3f, 1f),
    };

    public static settingsscript Settings(Transform canvas, menuhandler menu)
    {
        GameObject screen = Obj("Settings", canvas);
        screen.SetActive(false);
        settingsscript s = screen.AddComponent<settingsscript>();
        s.menu = menu;
        Transform list = Obj("Sliders", screen.transform).transform;
        var defaults = new settingsscript.setting();
        // Each entry makes slider "S"+name and label "V"+name, and stores its default in the
        // setting field "F"+name, or "I"+name for TerrainResolution.
        foreach (var (name, min, max, def) in sliders)
        {
            Slider sl = Add<Slider>("S" + name, list);
            Label("Label", sl.transform, name);
            s.GetType().GetField("V" + name).SetValue(s, Label("TextValue", sl.transform, ""));
            // Only TerrainResolution snaps to whole numbers, matching its int setting field.
            sl.minValue = min; sl.maxValue = max; sl.wholeNumbers = name == "TerrainResolution";
            s.GetType().GetField("S" + name).SetValue(s, sl);
            FieldInfo d = typeof(settingsscript.setting).GetField((name == "TerrainResolution" ? "I" : "F") + name);
            // An int field needs a boxed int, since SetValue with a boxed float would throw;
            // TerrainResolution's 20f goes in as 20.
            d.SetValue(defaults, d.FieldType == typeof(int) ? (object)(int)def : def);
            // The handler is looked up once per slider. If no CS method exists, m is null and the
            // change listener throws when the slider moves.
            MethodInfo m = typeof(settingsscript).GetMethod("CS" + name);
            sl.onValueChanged.AddListener(v => m.Invoke(s, null));
        }
        defaults.BCrosshair = defaults.BHelp = defaults.BFarTerrain = defaults.BFog = defaults.BAutoClutch = true;
        defaults.CSSteer = "Horizontal"; defaults.CSGas = "Vertical"; defaults.CSBrake = "Vertical"; defaults.CSClutch = "Clutch"; defaults.CSHandBrake = "Jump";
        defaults.CFSteerSens = defaults.CFGasSens = defaults.CFBrakeSens = defaults.CFClutchSens = defaults.CFHandBrakeSens = 1f;
        defaults.CFSteerMax = defaults.CFGasMax = defaults.CFBrakeMax = defaults.CFClutchMax = defaults.CFHandBrakeMax = 1f;
        s.defS = defaults;
        s.S = defaults.Copy();
        // Wire runs after the slider loop, so it fills only the UI fields still empty and finds
        // their handlers through Handler.
        Wire(s, screen.transform);
        WireObjects(s, screen.transform, "GWheelScreen", "GSettingWheel", "BackGroundMenu", "BackGroundGame");
        s.TOnlyFromMainMenu = new[] { Obj("OnlyInGame", screen.transform) };
        Btn("Back", screen.transform, () => s.PBack());
        Btn("Reset All", screen.transform, () => s.PResetAll());
        Btn("Bind Steer", screen.transform, () => s.SetSteer());
        return s;
    }

    // ---- SceneMenu ----
    public static void BuildMenu()
    {
        Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        Transform canvas = Obj("Canvas").transform;
        canvas.gameObject.AddComponent<Canvas>();
        mainmenuscript mm = Obj("MainMenu").AddComponent<mainmenuscript>();
        mm.Canvas = canvas;
        mm.Sorry = Prefab("Sorry");
        mm.GLoadText = Prefab("LoadText", typeof(Text));
        mm.GLoadText.GetComponent<Text>().text = "Loading...";
        mm.DFMSPrefab = Prefab("DataFromMenu", typeof(DataFromMenuScript));

        mm.TVersion = Label("Version", canvas, "");
        mm.TClock = Label("Clock", canvas, "");
        mm.DistanceDriven = Label("Distance", canvas, "");
        // New Game loads the scene that BuildGame builds.
        mm.BStart = Btn("New Game", canvas, () => mm.PressedLoadScene("SceneNewRandom")).gameObject;
        mm.BContinue = Btn("Continue", canvas, () => mm.PressedContinue()).gameObject;
        Btn("Exit", canvas, () => mm.PressedExit());
        Btn("Reset", canvas, () => mm.PressedResetDist());
        Button load = Btn("Load Game", canvas, null);
        load.onClick.AddListener(() => mm.PressedLoadButton(load.gameObject));
        Btn("Discord", canvas, () => mm.PressedDiscord());
        mm.Gdiscord = Obj("DiscordPanel", canvas);
        mm.Gdiscord.SetActive(false);
        Btn("Copy", mm.Gdiscord.transform, () => mm.PressedCopy());
        Btn("Seed", canvas, () => mm.PressedSeed());
        mm.SeedObj = Obj("SeedPanel", canvas);
        mm.SeedObj.SetActive(false);
        // Both field names refer to the same InputField.
        mm.IFseed = mm.IF_Seed = Add<InputField>("SeedField", mm.SeedObj.transform);
        mm.IFseed.onEndEdit.AddListener(v => mm.chSeed());
        foreach (string biome in new[] { "desert", "grass" })
            Btn(biome, mm.SeedObj.transform, () => mm.chBiome(biome));
        // c is copied inside the loop because the lambdas would otherwise share car, which ends at
        // 4, and every button would call chCar(4).
        for (int car = 1; car <= 3; car++) { int c = car; Btn("Car " + c, mm.SeedObj.transform, () => mm.chCar(c)); }
        mm.cheatButton = Obj("Cheat", canvas);
        mm.TAutoClutch = Add<Toggle>("Auto Clutch", canvas);
        Label("Label", mm.TAutoClutch.transform, "Auto Clutch");
        mm.TAutoClutch.onValueChanged.AddListener(v => mm.SetAutoClutch());
        mm.TAutoShift = Add<Toggle>("Auto Shift", canvas);
        Label("Label", mm.TAutoShift.transform, "Auto Shift");
        mm.TAutoShift.onValueChanged.AddListener(v => mm.SetAutoShift());
        // The lambda reads mm.Settings when clicked, so it works even though Settings is assigned
        // two lines later.
        Btn("Settings", canvas, null).onClick.AddListener(() => mm.Settings.Open());

        mm.Settings = Settings(canvas, null);
        mm.saveScreen = SaveScreen(canvas, mm, null);
    }

    /// <summary>
    /// Exactly one of mm and menu is given: the main menu passes mm, and the game's pause menu
    /// passes menu.
    /// </summary>
    public static saveloadscreenscript SaveScreen(Transform canvas, mainmenuscript mm, menuhandler menu)
    {
        GameObject screen = Obj("SaveScreen", canvas);
        screen.SetActive(false);
        saveloadscreenscript s = screen.AddComponent<saveloadscreenscript>();
        s.MainMenu = mm;
        s.menu = menu;
        s.DFMSPrefab = mm != null ? mm.DFMSPrefab : Prefab("DataFromMenu", typeof(DataFromMenuScript));
        s.GLoadText = Prefab("LoadText", typeof(Text));
        s.ButtonImages = new Image[11];
        s.ButtonTexts = new Text[11];
        for (int i = 0; i < 11; i++)
        {
            // The slot copy keeps each closure on its own index. Slots are numbered 0 to 10 in
            // PresedSlot, but their names run from 1 to 11.
            int slot = i;
            Button b = Btn("Slot " + (i + 1), screen.transform, () => s.PresedSlot(slot));
            s.ButtonImages[i] = b.gameObject.AddComponent<Image>();
            // The second argument includes inactive children, so the button's child Text label is
            // found even under the inactive screen.
            s.ButtonTexts[i] = b.GetComponentInChildren<Text>(true);
        }
        s.BSave = Btn("Save", screen.transform, () => s.PressedSave(false)).gameObject;
        s.BLoad = Btn("Load", screen.transform, () => s.PressedLoad()).gameObject;
        s.BDelete = Btn("Delete", screen.transform, () => s.PressedDelete()).gameObject;
        Btn("Back", screen.transform, () => s.PressedBack());
        s.GSavedText = Label("Saved", screen.transform, "Saved").gameObject;
        s.TCantSave = Label("CantSave", screen.transform, "Can't save while sitting").gameObject;
        return s;
    }
}
