/*
 * Builds a whole pet scene in code (camera, window controller, platforms, managers, settings and
 * roster panels, and two character prefabs kept under an inactive parent), then fills private
 * serialized fields through reflection as a loaded scene would. Start builds it and runs one
 * frame. Run then reads text commands line by line, and Execute turns each into pointer, key or
 * widget changes followed by one or more PlayerLoop frames. The host keeps the widgets, panels and
 * roster items it made, so commands can drive them and Show can print each character's skin,
 * state, transform, animation and sounds beside the panel and setting values. BuildScene must
 * finish before any command, because every command reads the fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Kirurobo;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that Unity would: builds the scene and the two character prefabs (engine
/// assets, with blank placeholder skeletons and silent clips), runs the frame loop, and turns typed
/// lines into mouse, keyboard and widget input.
/// </summary>
public class DesktopPetHost
{
    /// <summary>
    /// One world unit is 100 screen pixels. With a 1920 by 1080 first monitor, the camera's
    /// orthographic size becomes 1080 / 2 / 100 = 5.4, so the view spans 10.8 units high and 19.2
    /// wide, from -9.6 to 9.6.
    /// </summary>
    const float PixelsPerUnit = 100f;
    /// <summary>
    /// The only animation names in the standing placeholder skeleton. The in-game list below feeds
    /// both the in-game skeleton and the roster previews, and BuildSkin's reference lists use the
    /// same names.
    /// </summary>
    static readonly string[] StandingAnimations = { "Touch_Idle", "Touch_End", "Pat_Idle", "Pat_End", "Smash_End_1", "Smash_End_2", "Tickle_Idle_1", "Tickle_Idle_2", "Tickle_End" };
    static readonly string[] InGameAnimations = { "Idle_1", "Idle_2", "Move", "Fall", "Roll", "Recover", "Eat" };

    public GameObject characters;
    public GameObject floor;
    public GameObject testPlatform;
    public GameObject settingsPanel;
    public GameObject characterPanel;
    public UniWindowController window;
    public MonitorManager monitorManager;
    public TextMeshProUGUI debugText;
    /// <summary>
    /// Filled by BuildRosterPanel in order. BuildScene indexes 0 and 1, and drag commands take a
    /// 1-based number into it.
    /// </summary>
    public List<GameObject> rosterItems = new List<GameObject>();
    /// <summary>
    /// Momo then Bori, each built under an inactive parent. The roster manager receives a copy of
    /// this list, not the list itself.
    /// </summary>
    public List<GameObject> prefabs = new List<GameObject>();
    Slider sizeSlider;
    Slider volumeSlider;
    TMP_Dropdown monitorDropdown;
    Button closeButton;
    Toggle platformsToggle;
    /// <summary>
    /// Shared placeholder data: every skin of both characters points at these same two assets, and
    /// the roster previews use the in-game one.
    /// </summary>
    SkeletonDataAsset standingAsset;
    SkeletonDataAsset inGameAsset;

    /// <summary>Builds the scene and runs its first frame, which wakes it.</summary>
    public void Start()
    {
        BuildScene();
        PlayerLoop.RunFrame();
    }

    public void BuildScene()
    {
        // The two bones use the same numbers as the Ball and Pat trigger offsets in BuildSkin
        // (-0.7, 0.1 and 0, 0.6), so the two places must change together.
        standingAsset = SkeletonAsset(StandingAnimations, new BoneData("Character_Ball_Move", -0.7f, 0.1f), new BoneData("Character_Pat", 0f, 0.6f));
        inGameAsset = SkeletonAsset(InGameAnimations);

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // Screen.height is read once here, so a later change of monitors leaves this size as it
        // was.
        camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f / PixelsPerUnit;

        var uniWindow = new GameObject("UniWindow");
        // Deactivated before its components are added, and this method leaves it inactive.
        // DebuggerManager receives it as UniWindow.
        uniWindow.SetActive(false);
        window = uniWindow.AddComponent<UniWindowController>();
        window.shouldFitMonitor = true;
        monitorManager = uniWindow.AddComponent<MonitorManager>();
        debugText = new GameObject("Debug Text").AddComponent<TextMeshProUGUI>();
        monitorManager.debugText = debugText;

        var platforms = new GameObject("Platforms");
        // The floor goes under one anchor and both walls under another. Only these two anchors
        // form the list handed to the UI manager at the end; the test platform sits directly under
        // Platforms.
        var floorAnchor = Child(new GameObject("Floor Anchor"), platforms.transform).transform;
        var wallAnchor = Child(new GameObject("Wall Anchor"), platforms.transform).transform;
        // A centre y of -6.2 with height 2 puts the floor's top at -5.2, just above the view's
        // lower edge at -5.4. A width of 21.2 spans -10.6 to 10.6, running under both walls.
        floor = Platform("Floor", floorAnchor, new Vector2(0f, -6.2f), new Vector2(21.2f, 2f), "Platform");
        // Walls at x ±10.1 with width 1 have inner faces at ±9.6, exactly the view's side edges.
        // Unlike the floor and the test platform, they are not tagged Platform.
        Platform("Left Wall", wallAnchor, new Vector2(-10.1f, 0f), new Vector2(1f, 10.8f), "Untagged");
        Platform("Right Wall", wallAnchor, new Vector2(10.1f, 0f), new Vector2(1f, 10.8f), "Untagged");
        testPlatform = Platform("TestPlatform", platforms.transform, new Vector2(0f, 0f), new Vector2(4f, 0.3f), "Platform");
        monitorManager.platfromParent = platforms;

        var debugger = new GameObject("DebuggerManager").AddComponent<DebuggerManager>();
        debugger.UniWindow = uniWindow;
        debugger.TestPlatform = testPlatform;

        new GameObject("EventSystem").AddComponent<EventSystem>();

        characters = new GameObject("Characters");
        new GameObject("GameManager").AddComponent<GameManager>();
        var ui = new GameObject("UIManager").AddComponent<UIManager>();
        var roster = new GameObject("CharacterRosterManager").AddComponent<CharacterRosterManager>();
        var saveLoad = new GameObject("SaveLoadManager").AddComponent<SaveLoadManager>();
        roster.characterAnchor = characters;
        saveLoad.characterRoaster = characters.transform;

        // The settings panel must come after the UI manager exists, because its listeners are that
        // manager's methods. The roster panel must come after the skeleton assets, whose in-game
        // asset its previews take, and before the prefab wiring below, which indexes
        // rosterItems[0] and [1].
        BuildSettingsPanel(ui);
        BuildRosterPanel();

        var prefabParent = new GameObject("Prefabs");
        // Made inactive before the prefabs are built, so the two character templates sit under an
        // inactive parent rather than in the active hierarchy.
        prefabParent.SetActive(false);
        prefabs.Add(BuildCharacter("Momo", new[] { "Basic", "Summer", "Winter" }, prefabParent.transform));
        prefabs.Add(BuildCharacter("Bori", new[] { "Basic", "Pajama" }, prefabParent.transform));
        roster.characterPrefabs = new List<GameObject>(prefabs);
        // The two roster items are wired differently: the first only by the prefab's name, the
        // second by the prefab object itself.
        rosterItems[0].GetComponent<DragToSummon>().characterName = prefabs[0].name;
        rosterItems[1].GetComponent<DragToSummon>().characterObj = prefabs[1];

        ui.platformAnchors = new List<Transform> { floorAnchor, wallAnchor };
        ui.monitorManager = monitorManager;
        // These UIManager fields are set by name through reflection, so renaming one there fails
        // only at run time.
        Set(ui, "characterAnchor", characters);
        Set(ui, "settingsPanel", settingsPanel);
        Set(ui, "characterPanel", characterPanel);
    }

    void BuildSettingsPanel(UIManager ui)
    {
        // With no parent, the local position is the world one. Pivot 0.5,0.5 at 960,540 centres a
        // 600 by 400 panel on a 1920 by 1080 screen.
        settingsPanel = Rect("Settings Panel", null, new Vector2(960f, 540f), new Vector2(600f, 400f), new Vector2(0.5f, 0.5f));
        sizeSlider = Rect("Size Slider", settingsPanel.transform).AddComponent<Slider>();
        // Minimum and starting value are set before any listener is added, so building never
        // reaches OnCharacterSizeChanged.
        sizeSlider.minValue = 0.1f;
        sizeSlider.value = 0.1f;
        volumeSlider = Rect("Volume Slider", settingsPanel.transform).AddComponent<Slider>();
        monitorDropdown = Rect("Monitor Dropdown", settingsPanel.transform).AddComponent<TMP_Dropdown>();
        closeButton = Rect("Close Button", settingsPanel.transform).AddComponent<Button>();
        platformsToggle = Rect("Platforms Toggle", settingsPanel.transform).AddComponent<Toggle>();

        sizeSlider.onValueChanged.AddListener(ui.OnCharacterSizeChanged);
        volumeSlider.onValueChanged.AddListener(ui.OnVolumeChanged);
        monitorDropdown.onValueChanged.AddListener(ui.OnMonitorChanged);
        closeButton.onClick.AddListener(ui.CloseSettingsPanel);
        platformsToggle.onValueChanged.AddListener(ui.TogglePlatformVisibility);

        Set(ui, "characterSizeSlider", sizeSlider);
        Set(ui, "characterSizeText", Rect("Size Text", settingsPanel.transform).AddComponent<TextMeshProUGUI>());
        Set(ui, "volumeSlider", volumeSlider);
        Set(ui, "volumeText", Rect("Volume Text", settingsPanel.transform).AddComponent<TextMeshProUGUI>());
        Set(ui, "monitorDropdown", monitorDropdown);
        // Hidden last, so size, volume, monitor, platforms and close commands report the panel
        // hidden until something activates it.
        settingsPanel.SetActive(false);
    }

    void BuildRosterPanel()
    {
        // Pivot 0,0 at 1640,100 puts the panel's lower left there, so its right edge is at 1900
        // and its top at 980.
        characterPanel = Rect("Character Panel", null, new Vector2(1640f, 100f), new Vector2(260f, 880f), Vector2.zero);
        var scrollView = Rect("Scroll View", characterPanel.transform, Vector2.zero, new Vector2(260f, 880f), Vector2.zero);
        var content = Rect("Content", scrollView.transform, Vector2.zero, Vector2.zero, Vector2.zero);
        scrollView.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
        // Two items, one per prefab built later. The first is centred at y 760 and the second at
        // 540; each is 200 tall, leaving a 20 gap.
        for (int i = 0; i < 2; i++)
        {
            var item = Rect("Roster Item " + (i + 1), content.transform, new Vector2(130f, 760f - i * 220f), new Vector2(240f, 200f), new Vector2(0.5f, 0.5f));
            // Preview sits under Mask under Frame inside the item. Only the SkeletonGraphic on
            // Preview is kept, through SetRandomAnimation, which Show reads back.
            var preview = Rect("Preview", Rect("Mask", Rect("Frame", item.transform).transform).transform);
            var graphic = preview.AddComponent<SkeletonGraphic>();
            graphic.skeletonDataAsset = inGameAsset;
            item.AddComponent<SetRandomAnimation>().skeletonGraphic = graphic;
            item.AddComponent<DragToSummon>();
            rosterItems.Add(item);
        }
        characterPanel.SetActive(false);
    }

    GameObject BuildCharacter(string id, string[] skinNames, Transform parent)
    {
        // The character root carries the AudioSource and the context menu. Each skin below is a
        // child with its own physics and CharacterManager, and all skins share the root's
        // AudioSource.
        var root = Child(new GameObject(id), parent);
        root.AddComponent<AudioSource>().clip = Clip(id + "_idle");
        var menu = root.AddComponent<CharacterContextMenu>();
        // Only the first skin starts active and becomes activeSkin. For Momo, Basic is shown while
        // Summer and Winter are built hidden.
        for (int i = 0; i < skinNames.Length; i++)
        {
            GameObject skin = BuildSkin(skinNames[i], root.transform);
            skin.SetActive(i == 0);
            if (i == 0) menu.activeSkin = skin;
        }
        // The panel is pivoted at its top left and hidden. OpenMenu and Show find an open menu
        // only by this panel's own active flag.
        var panel = Rect("Context Menu", root.transform, Vector2.zero, new Vector2(300f, 160f), new Vector2(0f, 1f));
        menu.contextMenuPanel = panel;
        menu.skinDropdown = Rect("Skin Dropdown", panel.transform).AddComponent<TMP_Dropdown>();
        menu.skinDropdown.captionText = Rect("Caption", menu.skinDropdown.transform).AddComponent<TextMeshProUGUI>();
        menu.deleteButton = Rect("Delete Button", panel.transform).AddComponent<Button>();
        panel.SetActive(false);
        return root;
    }

    GameObject BuildSkin(string skinName, Transform root)
    {
        var skin = Child(new GameObject(skinName) { tag = "Player" }, root);
        // Equal to the 0.4 that Show falls back to for CharacterSize when no value is stored.
        skin.transform.localScale = Vector3.one * 0.4f;
        var skeletons = new List<SkeletonAnimation>();
        // Standing is added first and InGame second, so skeletons[0] and skeletons[1] below are in
        // that order. Each part gets a MeshRenderer because CurrentAnimation reads whichever
        // skeleton's renderer is enabled.
        foreach (var (childName, asset) in new[] { ("Standing", standingAsset), ("InGame", inGameAsset) })
        {
            var part = Child(new GameObject(childName), skin.transform);
            skeletons.Add(part.AddComponent<SkeletonAnimation>());
            skeletons[skeletons.Count - 1].skeletonDataAsset = asset;
            part.AddComponent<MeshRenderer>();
        }
        // Trigger names are also their tags. Ball and Pat become ballRoot and patRoot; Tickle
        // instead gets its own TickleMouseTracker and is not handed to the manager.
        var ball = Trigger("Ball", skin.transform, new Vector2(-0.7f, 0.1f), new Vector2(0.4f, 0.4f));
        var pat = Trigger("Pat", skin.transform, new Vector2(0f, 0.6f), new Vector2(0.5f, 0.3f));
        Trigger("Tickle", skin.transform, new Vector2(0.35f, -0.3f), new Vector2(0.3f, 0.3f)).AddComponent<TickleMouseTracker>();
        skin.AddComponent<Rigidbody2D>();
        skin.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.6f);

        var manager = skin.AddComponent<CharacterManager>();
        manager.audioSource = root.GetComponent<AudioSource>();
        Set(manager, "skeletonAnimationStanding", skeletons[0]);
        Set(manager, "skeletonAnimationInGame", skeletons[1]);
        manager.ballRoot = ball;
        manager.patRoot = pat;
        Set(manager, "ball", ball);
        // Parallel arrays. The list name at i pairs with the comma-separated animation names at i:
        // "idle" with "Idle_1,Idle_2" gives idleAnimations two references named Idle_1 and Idle_2,
        // and "recovering" gives recoveringAnimations one named Recover.
        string[] lists = { "idle", "move", "fall", "roll", "recovering", "eat" };
        string[] animations = { "Idle_1,Idle_2", "Move", "Fall", "Roll", "Recover", "Eat" };
        for (int i = 0; i < lists.Length; i++)
        {
            Set(manager, lists[i] + "Animations", new List<AnimationReferenceAsset>(Array.ConvertAll(animations[i].Split(','), Reference)));
        }
        // Each voice list gets two silent clips named after the skin, not the character. Summer's
        // smashEnd gives Summer_smashEnd_1 and Summer_smashEnd_2.
        foreach (string voice in new[] { "idle", "move", "fall", "roll", "recovering", "eat", "ballEnd", "patEnd", "smash", "smashEnd", "tickle1", "tickle2" })
        {
            Set(manager, voice + "Sounds", new List<AudioClip> { Clip(skinName + "_" + voice + "_1"), Clip(skinName + "_" + voice + "_2") });
        }
        // Each sound-effect field gets one clip named after the field itself.
        foreach (string sfx in new[] { "ballSFX", "ballEndSFX", "patSFX", "patEndSFX", "smash1SFX", "smash2SFX", "tickleSFX", "emptySound" })
        {
            Set(manager, sfx, Clip(sfx));
        }
        return skin;
    }

    #region Typed lines

    /// <summary>
    /// Stops when ReadLine returns null at end of input. Output receives only show's report and the
    /// messages for lines that cannot run.
    /// </summary>
    public void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            Execute(line, output);
        }
    }

    /// <summary>Runs one command; each runs at least one frame, but for a widget whose panel is hidden.</summary>
    public void Execute(string line, TextWriter output)
    {
        // Splits on single spaces with empties dropped, so runs of spaces are fine but a tab stays
        // inside a word. A blank line returns before any frame runs.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                // Coordinates are screen pixels, origin bottom left as Input keeps them, parsed
                // through Number.
                case "mouse": Input.SetMousePosition(new Vector2(Number(words[1]), Number(words[2]))); Frames(1); break;
                // Input here keeps buttons 0 to 2, so "press 3" throws IndexOutOfRangeException
                // and prints "cannot read". Pressing a button already held changes nothing, but a
                // frame still runs.
                case "press": Input.SetMouseButton(int.Parse(words[1]), true); Frames(1); break;
                case "release": Input.SetMouseButton(int.Parse(words[1]), false); Frames(1); break;
                // Enum.Parse takes names such as F1 and also numbers such as 282. An unknown name
                // throws ArgumentException, which prints "cannot read".
                case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); Frames(1); break;
                // "wait 0" and negative counts run no frame.
                case "wait": Frames(int.Parse(words[1])); break;
                case "drag":
                    // Nothing runs while the roster panel is hidden. "drag 3 ..." throws
                    // ArgumentOutOfRangeException from the list; it is an ArgumentException, so it
                    // prints "cannot read".
                    if (IsShown(characterPanel, "roster", output)) Drag(rosterItems[int.Parse(words[1]) - 1], Number(words[2]), Number(words[3]));
                    break;
                // A widget command acts only while the settings panel's own flag is set. Otherwise
                // the hidden message replaces the change and no frame runs.
                case "size": if (IsShown(settingsPanel, "settings", output)) { sizeSlider.value = Number(words[1]); Frames(1); } break;
                case "volume": if (IsShown(settingsPanel, "settings", output)) { volumeSlider.value = Number(words[1]); Frames(1); } break;
                case "monitor": if (IsShown(settingsPanel, "settings", output)) { monitorDropdown.value = int.Parse(words[1]); Frames(1); } break;
                // Any word other than exactly "on" turns the toggle off.
                case "platforms": if (IsShown(settingsPanel, "settings", output)) { platformsToggle.isOn = words[1] == "on"; Frames(1); } break;
                case "close": if (IsShown(settingsPanel, "settings", output)) { closeButton.onClick.Invoke(); Frames(1); } break;
                case "skin": ChooseSkin(words[1], output); break;
                case "delete":
                    CharacterContextMenu menu = OpenMenu(output);
                    if (menu != null) { menu.deleteButton.onClick.Invoke(); Frames(1); }
                    break;
                // The frame runs before the report, so show reflects one more frame than the
                // previous command.
                case "show": Frames(1); Show(output); break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            output.WriteLine("cannot read: " + line);
        }
    }

    void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Reads activeSelf, the panel's own flag, not whether its parents are active.
    /// </summary>
    bool IsShown(GameObject panel, string what, TextWriter output)
    {
        if (!panel.activeSelf) output.WriteLine("the " + what + " panel is hidden");
        return panel.activeSelf;
    }

    /// <summary>Delivers OnPointerDown, OnDrag and OnPointerUp as the EventSystem would, with the pointer.</summary>
    void Drag(GameObject item, float dx, float dy)
    {
        Vector2 start = item.transform.position;
        var eventData = new PointerEventData(EventSystem.current) { position = start };
        Input.SetMousePosition(start);
        // The button is held in Input before OnPointerDown, so code reading Input inside the
        // handler already sees it pressed.
        Input.SetMouseButton(0, true);
        item.GetComponent<IPointerDownHandler>().OnPointerDown(eventData);
        Frames(1);
        const int Steps = 5;
        for (int step = 1; step <= Steps; step++)
        {
            // Five equal steps. "drag 1 100 -50" moves the pointer by 20,-10 per step and ends at
            // start plus 100,-50. Down, five moves and up take seven frames in all.
            eventData.position = start + new Vector2(dx, dy) * step / Steps;
            Input.SetMousePosition(eventData.position);
            item.GetComponent<IDragHandler>().OnDrag(eventData);
            Frames(1);
        }
        Input.SetMouseButton(0, false);
        item.GetComponent<IPointerUpHandler>().OnPointerUp(eventData);
        Frames(1);
    }

    CharacterContextMenu OpenMenu(TextWriter output)
    {
        // Returns the first character in child order whose panel is open. Every child of
        // Characters must carry a CharacterContextMenu, or menu is null and the next line throws.
        foreach (Transform character in characters.transform)
        {
            var menu = character.GetComponent<CharacterContextMenu>();
            if (menu.contextMenuPanel.activeSelf) return menu;
        }
        output.WriteLine("no context menu is shown");
        return null;
    }

    void ChooseSkin(string skinName, TextWriter output)
    {
        CharacterContextMenu menu = OpenMenu(output);
        if (menu == null) return;
        // Matches the exact option text, case included, so "summer" does not find "Summer". An
        // unknown name prints a message and runs no frame.
        int index = menu.skinDropdown.options.FindIndex(option => option.text == skinName);
        if (index < 0)
        {
            output.WriteLine("no skin " + skinName);
            return;
        }
        menu.skinDropdown.value = index;
        Frames(1);
    }

    /// <summary>
    /// Prints one line per child of Characters, then one line of panels and settings, then one line
    /// per roster item. menuOf ends as the last character with an open menu, whereas OpenMenu takes
    /// the first.
    /// </summary>
    void Show(TextWriter output)
    {
        string menuOf = "none";
        foreach (Transform character in characters.transform)
        {
            var menu = character.GetComponent<CharacterContextMenu>();
            GameObject skin = menu.activeSkin;
            var audio = character.GetComponent<AudioSource>();
            if (menu.contextMenuPanel.activeSelf) menuOf = character.name;
            output.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "{0} skin={1} state={2} position={3} rotation={4:F1} scale={5:F2} animation={6} voice={7} sfx={8}",
                character.name, skin.name, skin.GetComponent<CharacterManager>().currentState, (Vector2)skin.transform.position,
                skin.transform.eulerAngles.z, skin.transform.localScale.y, CurrentAnimation(skin),
                audio.lastPlayed == null ? "none" : audio.lastPlayed.name, audio.lastOneShot == null ? "none" : audio.lastOneShot.name));
        }
        // Size and monitor come from the stored preferences (0.4 and 0 when absent), not from the
        // widgets. The platforms state reflects only the floor's MeshRenderer.
        output.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "settings={0} roster={1} menu={2} size={3:F2} volume={4:F2} monitor={5} window={6} {7} platforms={8}",
            Shown(settingsPanel), Shown(characterPanel), menuOf, PlayerPrefs.GetFloat("CharacterSize", 0.4f), AudioListener.volume,
            PlayerPrefs.GetInt("Monitor"), window.windowPosition, window.windowSize, floor.GetComponent<MeshRenderer>().enabled ? "shown" : "hidden"));
        foreach (GameObject item in rosterItems)
        {
            SkeletonGraphic preview = item.GetComponent<SetRandomAnimation>().skeletonGraphic;
            // An item whose preview is null prints none instead of throwing.
            TrackEntry entry = preview == null ? null : preview.AnimationState.GetCurrent(0);
            output.WriteLine(item.name + " preview=" + (entry == null ? "none" : entry.Animation.Name));
        }
    }

    static string Shown(GameObject panel) { return panel.activeSelf ? "shown" : "hidden"; }

    /// <summary>The animation of whichever skeleton is drawn.</summary>
    public static string CurrentAnimation(GameObject skin)
    {
        foreach (Transform part in skin.transform)
        {
            var skeleton = part.GetComponent<SkeletonAnimation>();
            if (skeleton == null || !part.GetComponent<MeshRenderer>().enabled) continue;
            TrackEntry entry = skeleton.AnimationState.GetCurrent(0);
            if (entry != null) return entry.Animation.Name;
        }
        return "none";
    }

    #endregion

    #region Scene pieces

    /// <summary>
    /// Invariant culture with float.Parse's default styles allows group separators, so "1,5" reads
    /// as 15 while "1.5" reads as 1.5.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>Sets a serialized field, private ones too, as a loaded scene would.</summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Child(GameObject go, Transform parent)
    {
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Rect(string name, Transform parent) { return Rect(name, parent, Vector2.zero, Vector2.zero, new Vector2(0.5f, 0.5f)); }

    /// <summary>
    /// With a null parent the local position is the world one, which is how both root panels are
    /// placed in pixels.
    /// </summary>
    static GameObject Rect(string name, Transform parent, Vector2 localPosition, Vector2 size, Vector2 pivot)
    {
        var go = Child(new GameObject(name, typeof(RectTransform)), parent);
        go.transform.localPosition = localPosition;
        var rect = (RectTransform)go.transform;
        rect.sizeDelta = size;
        rect.pivot = pivot;
        return go;
    }

    /// <summary>
    /// Centre and size are in world units. The same tag string is applied before the object is
    /// parented.
    /// </summary>
    static GameObject Platform(string name, Transform parent, Vector2 centre, Vector2 size, string tag)
    {
        var platform = Child(new GameObject(name) { tag = tag }, parent);
        platform.transform.position = centre;
        platform.AddComponent<BoxCollider2D>().size = size;
        platform.AddComponent<MeshRenderer>();
        return platform;
    }

    /// <summary>A part at the skin's origin, so that its local space is the skeleton's, as the bones need.</summary>
    static GameObject Trigger(string tag, Transform skin, Vector2 offset, Vector2 size)
    {
        // The one string names the object and sets its tag, so Ball, Pat and Tickle must all exist
        // as tags.
        var part = Child(new GameObject(tag) { tag = tag }, skin);
        var box = part.AddComponent<BoxCollider2D>();
        box.offset = offset;
        box.size = size;
        box.isTrigger = true;
        return part;
    }

    /// <summary>
    /// Bones and animation names are the only data put into the skeleton.
    /// </summary>
    static SkeletonDataAsset SkeletonAsset(string[] animations, params BoneData[] bones)
    {
        var data = new SkeletonData();
        data.Bones.AddRange(bones);
        foreach (string name in animations) data.Animations.Add(new Spine.Animation(name));
        var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        asset.skeletonData = data;
        return asset;
    }

    static AnimationReferenceAsset Reference(string animationName)
    {
        // Only the name is set; the reference is tied to no SkeletonDataAsset here.
        var reference = ScriptableObject.CreateInstance<AnimationReferenceAsset>();
        reference.name = animationName;
        return reference;
    }

    /// <summary>A silent half-second clip.</summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 22050, 1, 44100, false); }

    #endregion
}
