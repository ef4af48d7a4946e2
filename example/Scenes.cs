/*
 * Builds every scene in code and registers them in Host.scenes, so index 0 runs Title and indexes
 * 1 to 5 run Level. Before that, BuildAssets makes the input actions, materials, clips and mixer
 * that all scenes share. Title and Level each clear panels, then create objects through Add, Ui
 * and Host.Prefab, set the fields a scene file would hold and attach persistent listeners with
 * UnityEventTools. Panels passed through Watch are the ones Commands.Report announces as opening
 * and closing. The static fields carry assets between scenes, so Register must run before any
 * scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

// The scenes, built in code with the wiring a scene file would hold, registered as
// Unity's build settings list them: 0 the title menu, 1 to 5 the levels.
public static class Scenes
{
    /// <summary>
    /// Chooses which title menu Title builds, the demo's or the full one.
    /// </summary>
    public static bool demo;
    public static InputActionReference[] actions;   // Move, Aim, Fire, Melee, Teleport, Respawn, Pause
    public static Material[] materials;
    public static Material skybox;
    public static List<AudioClip> clips;
    public static AudioMixer mixer;
    public static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// Parallel arrays indexed by action: name, keyboard or mouse path, gamepad path, and the
    /// device number for that action's first rebind row. keys[0] is null because Move gets a WASD
    /// composite instead, and devices holds 1 exactly where keys holds a mouse path.
    /// </summary>
    static readonly string[] actionNames = { "Move", "Aim", "Fire", "Melee", "Teleport", "Respawn", "Pause" };
    static readonly string[] keys = { null, "<Mouse>/position", "<Mouse>/leftButton", "<Mouse>/rightButton", "<Keyboard>/space", "<Keyboard>/r", "<Keyboard>/escape" };
    static readonly string[] pads = { "<Gamepad>/leftStick", "<Gamepad>/rightStick", "<Gamepad>/rightTrigger", "<Gamepad>/buttonWest", "<Gamepad>/leftShoulder", "<Gamepad>/buttonNorth", "<Gamepad>/start" };
    static readonly int[] devices = { 0, 1, 1, 1, 0, 0, 0 };

    public static void Register(bool demoMenu)
    {
        demo = demoMenu;
        BuildAssets();
        // All five levels share Level, which reads Host.scene to tell them apart.
        Host.scenes[0] = Title;
        for (int i = 1; i <= 5; i++)
            Host.scenes[i] = Level;
    }

    // What Unity keeps as assets across scenes: the input actions, materials, clips and the mixer
    static void BuildAssets()
    {
        InputActionMap map = new InputActionMap("Player");
        actions = new InputActionReference[actionNames.Length];
        for (int i = 0; i < actionNames.Length; i++)
        {
            InputAction action = map.AddAction(actionNames[i]);
            if (i == 0)
                action.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            else
                action.AddBinding(keys[i]);
            // Every action gets its keyboard or mouse binding first and its gamepad binding
            // second.
            action.AddBinding(pads[i]);
            actions[i] = InputActionReference.Create(action);
        }
        Shader standard = new Shader("Standard", "_Color", "_EmissionColor");
        // Thirteen materials, Material 0 to Material 12; Level picks one by level number.
        materials = Enumerable.Range(0, 13).Select(i => new Material(standard) { name = "Material " + i }).ToArray();
        skybox = new Material(new Shader("Skybox/Procedural", "_SkyTint"));
        // Three mono tracks of 44100 × 20 samples at 44100 Hz, so each is 20 seconds long.
        clips = Enumerable.Range(1, 3).Select(i => AudioClip.Create("Track " + i, 44100 * 20, 1, 44100, false)).ToList();
        mixer = new AudioMixer();
        // Both volumes start at 0, the top of the -80 to 0 range of the volume sliders built in
        // Title.
        mixer.SetFloat("MusicVol", 0);
        mixer.SetFloat("SFXVol", 0);
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local values; a null parent leaves the object at the
        // scene root.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static GameObject Watch(GameObject panel)
    {
        // Report tracks only panels added here, and each scene clears the list before adding its
        // own.
        panels.Add(panel);
        return panel;
    }

    static MessageBox Message(string name, Transform canvas, float duration)
    {
        MessageBox mb = Ui.Node(name, canvas).AddComponent<MessageBox>();
        // The box is watched rather than its holder, so Report announces the message box showing
        // and hiding.
        mb.box = Watch(Ui.Panel(name + " Box", mb.transform, false));
        mb.text = Ui.Label(name + " Text", mb.box.transform, "");
        mb.duration = duration;
        return mb;
    }

    static Transform Canvas()
    {
        // Each canvas comes with its own EventSystem, one per scene.
        Add<EventSystem>("EventSystem");
        return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
    }

    static SoundControl Sound()
    {
        SoundControl sc = Add<SoundControl>("Sound");
        sc.audioMixer = mixer;
        sc.MusicPlayer = sc.gameObject.AddComponent<AudioSource>();
        // A new list per scene, so changes to it leave the shared clips list untouched.
        sc.audioClips = new List<AudioClip>(clips);
        return sc;
    }

    static void Title()
    {
        // panels is static, so clearing it here drops the previous scene's panels before this
        // scene's are watched.
        panels.Clear();
        SaveSystem saveSystem = Add<SaveSystem>("Save System");
        Transform canvas = Canvas();
        Sound();
        GameObject fade = Ui.Node("Fade", canvas, typeof(Image), typeof(Animator));
        MessageBox messageBox = Message("Message", canvas, 2);

        StyleSelector styles = Add<StyleSelector>("Styles");
        styles.saveSystem = saveSystem;
        styles.matList = materials;
        StyleEditor styleEditor = styles.gameObject.AddComponent<StyleEditor>();
        styleEditor.styleSelector = styles;
        AudioScanner scanner = Add<AudioScanner>("Audio Scanner");
        RebindSaveSystem rebindSave = Add<RebindSaveSystem>("Rebind Save System");
        rebindSave.iars = actions;

        // The mode creator, with every control it names
        ModeCreator mc = Ui.Node("Mode Creator", canvas).AddComponent<ModeCreator>();
        // Its serialized values, as the fields below show them
        mc.numLives = 1;
        // numBullets 10 and numLives 1 match the starting texts of the Rounds and Lives fields
        // below, and prob 1 matches the spawn probability slider's default.
        mc.numBullets = 10;
        mc.prob = 1;
        // The creator itself is watched, so Report announces it opening or closing.
        Watch(mc.gameObject);
        Transform c = mc.transform;
        // General controls call SetAllGeneralProperties and player controls call
        // SetAllPlayerProperties; enemy controls call SetEnemyProperties with "General", "Type" or
        // "Spawn" according to their section.
        mc.modeNameField = Ui.Field("Mode Name", c, "", s => mc.SetAllGeneralProperties());
        mc.modeDescriptionField = Ui.Field("Mode Description", c, "", s => mc.SetAllGeneralProperties());
        mc.levelDD = Ui.Dropdown("Level", c, Ui.Options("Level 1", "Level 2", "Level 3", "Level 4", "Level 5"));
        DropdownDescription levelInfo = mc.levelDD.gameObject.AddComponent<DropdownDescription>();
        Ui.Label("Description", mc.levelDD.transform, "");
        // One description per level, in the same order as the level options.
        levelInfo.descriptionList = Ui.Options("Open arena", "Scattered cover", "Dense cover", "Walled rings", "The boss's hall");
        // A level change both updates the mode and refreshes the description label under the
        // dropdown.
        UnityEventTools.AddPersistentListener(mc.levelDD.onValueChanged, i => { mc.SetAllGeneralProperties(); levelInfo.SetDescription(); });
        mc.colorDD = Ui.Dropdown("Colour", c, Ui.Options("Style 1", "Style 2", "Style 3", "Style 4", "Style 5"), i => mc.SetAllGeneralProperties());

        UnityAction<bool> player = b => mc.SetAllPlayerProperties();
        mc.infLives = Ui.Toggle("Infinite Lives", c, false, player);
        mc.livesInput = Ui.Field("Lives", c, "1", s => mc.SetAllPlayerProperties());
        // Lives and Rounds follow their Infinite toggles, and Link marks these two links inverted
        // because the toggle names start with Infinite.
        Link(mc.infLives, mc.livesInput.gameObject);
        mc.infAmmo = Ui.Toggle("Infinite Ammo", c, false, player);
        mc.roundsInput = Ui.Field("Rounds", c, "10", s => mc.SetAllPlayerProperties());
        Link(mc.infAmmo, mc.roundsInput.gameObject);
        mc.slash = Ui.Toggle("Slash", c, true, player);
        mc.teleport = Ui.Toggle("Teleport", c, true, player);
        mc.shoot = Ui.Toggle("Shoot", c, true, player);
        mc.refill = Ui.Toggle("Ammo Refill", c, false, player);
        mc.hts = Ui.Toggle("Hold To Shoot", c, false, player);

        mc.infEnemies = Ui.Toggle("Infinite Enemies", c, false, b => mc.SetEnemyProperties("General"));
        mc.enemyDensitySlider = Ui.Slider<Slider>("Enemy Density", c, 1, 4, 1, true);
        mc.EnemyGroups = Watch(Ui.Panel("Enemy Groups", c)).AddComponent<ItemList>();
        ToggleGroup groups = mc.EnemyGroups.gameObject.AddComponent<ToggleGroup>();
        // Group items are copies of this toggle, all in one ToggleGroup, and choosing one calls
        // GetEnemyProperties; the template itself is hidden so only its copies show.
        mc.EnemyGroups.Template = Ui.Toggle("Group", mc.EnemyGroups.transform, false, mc.GetEnemyProperties, groups).gameObject;
        mc.EnemyGroups.Template.SetActive(false);
        mc.EnemyGroups.limit = 5;
        mc.EnemyGroups.spacing = 30;
        // The list item is added before AddEnemyRules runs.
        Ui.Button("Add Group", c, () => { mc.EnemyGroups.AddItem(); mc.AddEnemyRules(); });
        Ui.Button("Remove Group", c, mc.RemoveEnemyRules);

        Transform type = (mc.enemyTypeObject = Ui.Panel("Enemy Type", c)).transform;
        UnityAction<bool> typeToggle = b => mc.SetEnemyProperties("Type");
        UnityAction<float> typeSlider = v => mc.SetEnemyProperties("Type");
        mc.numGroupEnemies = Ui.Field("Group Enemies", type, "", s => mc.SetEnemyProperties("Type"));
        mc.enemyTypeDD = Ui.Dropdown("Enemy Type", type, Ui.Options("Chaser", "Shooter", "Twisty Shooter", "Mouse", "Boss"), i => mc.SetEnemyProperties("Type"));
        // Follow Player and Run Away share this group; Run Away has no listener, so switching
        // between them reaches SetEnemyProperties through Follow Player's listener as the group
        // turns it on or off.
        ToggleGroup nav = type.gameObject.AddComponent<ToggleGroup>();
        mc.followPlayer = Ui.Toggle("Follow Player", type, true, typeToggle, nav);
        mc.runAway = Ui.Toggle("Run Away", type, false, null, nav);
        mc.enemySpeedSlider = Ui.Slider<Slider>("Enemy Speed", type, 0, 3, 0, true, typeSlider);
        mc.dieOnColl = Ui.Toggle("Die On Collision", type, false, typeToggle);
        mc.killPlayer = Ui.Toggle("Kill Player", type, false, typeToggle);
        mc.enemyShoot = Ui.Toggle("Enemy Shoots", type, false, typeToggle);
        mc.enemyROFSlider = Ui.Slider<Slider>("Rate Of Fire", type, 0, 2, 0, true, typeSlider);

        Transform spawn = (mc.spawnRulesObject = Ui.Panel("Spawn Rules", c)).transform;
        UnityAction<bool> spawnToggle = b => mc.SetEnemyProperties("Spawn");
        UnityAction<string> spawnField = s => mc.SetEnemyProperties("Spawn");
        UnityAction<int> spawnDD = i => mc.SetEnemyProperties("Spawn");
        // After Type and Until Type offer the same Score, Deaths and Time options.
        List<string> rules = Ui.Options("Score", "Deaths", "Time");
        mc.everyField = Ui.Field("Every", spawn, "", spawnField);
        mc.afterCheck = Ui.Toggle("After", spawn, false, spawnToggle);
        mc.afterField = Ui.Field("After Value", spawn, "", spawnField);
        mc.afterDD = Ui.Dropdown("After Type", spawn, rules, spawnDD);
        mc.untilCheck = Ui.Toggle("Until", spawn, false, spawnToggle);
        mc.untilField = Ui.Field("Until Value", spawn, "", spawnField);
        mc.untilDD = Ui.Dropdown("Until Type", spawn, rules, spawnDD);
        mc.probCheck = Ui.Toggle("Probability", spawn, false, spawnToggle);
        mc.spawnProbSlider = Ui.Slider<Slider>("Spawn Probability", spawn, 0, 1, 1, false, v => mc.SetEnemyProperties("Spawn"));
        SliderValueDisplay probValue = mc.spawnProbSlider.gameObject.AddComponent<SliderValueDisplay>();
        probValue.slider = mc.spawnProbSlider;
        // The label starts at "1" to match the slider's default of 1, and the listener below
        // refreshes it on each change.
        probValue.displayText = Ui.Label("Probability Value", spawn, "1");
        UnityEventTools.AddPersistentListener(mc.spawnProbSlider.onValueChanged, v => probValue.UpdateValue());

        ModeGenerator generator = mc.gameObject.AddComponent<ModeGenerator>();
        generator.modeCreator = mc;
        generator.inp = Ui.Field("Share Code", c, "");
        Ui.Button("Generate", c, generator.GenerateCode);
        Ui.Button("Load", c, generator.GenerateMode);
        // Deactivated only after all its children are built, so the creator starts hidden.
        mc.gameObject.SetActive(false);

        // The main menu and its sub-menus
        MenuSystem menus = Ui.Node("Main Menu", canvas).AddComponent<MenuSystem>();
        menus.menu = Ui.Node("Main", menus.transform);
        menus.parentButtons = new[] { "Start", "Options", "Controls" };
        // Sub-menus follow parentButtons order, so subMenus[0] is Start, [1] Options and [2]
        // Controls; CloseSubMenu and OpenSubMenu below use the same strings.
        menus.subMenus = menus.parentButtons.Select(n => Watch(Ui.Node(n + " Menu", menus.transform))).ToArray();
        Transform modes = menus.subMenus[0].transform;
        Dropdown selector = Ui.Dropdown("Mode Selector", modes, Ui.Options("Nothing here..."));
        Ui.Label("Description", selector.transform, "");
        selector.gameObject.AddComponent<ModeDescriptor>();
        selector.gameObject.AddComponent<AutoScroll>();
        Button edit;
        Dropdown styleDD;
        UnityAction exit;
        // The demo branch wires DemoScript and DemoSave; the other wires TitleMenuScript with a
        // Custom Modes toggle, New Mode and Delete. Both set edit, styleDD and exit for the code
        // after the branch.
        if (demo)
        {
            DemoScript ds = Add<DemoScript>("Demo");
            DemoSave demoSave = ds.gameObject.AddComponent<DemoSave>();
            demoSave.demoScript = ds;
            demoSave.modeCreator = mc;
            ds.fade = fade;
            ds.creationScreen = mc;
            ds.modeSelector = selector;
            ds.messageBox = messageBox;
            ds.demoSave = demoSave;
            Ui.Button("Play Now", modes, ds.StartGame);
            edit = ds.Edit = Ui.Button("Edit", modes, () => ds.ToggleCreationScreen(true));
            // One Save button serves as both the script's Save and the creator's SaveButton.
            ds.Save = mc.SaveButton = Ui.Button("Save", c, demoSave.SaveMode);
            Ui.Button("Back", c, () => ds.ToggleCreationScreen(false));
            styleDD = ds.colorDD = Ui.Dropdown("Style", menus.subMenus[1].transform, Ui.Options());
            exit = ds.ExitAppLication;
        }
        else
        {
            TitleMenuScript title = Add<TitleMenuScript>("Title Menu");
            mc.titleMenuScript = title;
            title.fade = fade;
            title.creationScreen = mc;
            title.modeSelector = selector;
            title.messageBox = messageBox;
            UnityEventTools.AddPersistentListener(selector.onValueChanged, title.SelectMode);
            Toggle custom = Ui.Toggle("Custom Modes", modes, false, title.ChangeGameModeSelectorData);
            Ui.Button("Play", modes, title.StartGame);
            edit = title.Edit = Ui.Button("Edit", modes, () => title.OpenCreator(true));
            // Edit follows Custom Modes both through Link, not inverted here, and through
            // DynamicMenuItem with invert; SetIgnore gets the current state once and the listener
            // keeps it in step.
            Link(custom, edit.gameObject);
            DynamicMenuItem editItem = edit.gameObject.AddComponent<DynamicMenuItem>();
            editItem.invert = true;
            editItem.SetIgnore(custom.isOn);
            UnityEventTools.AddPersistentListener(custom.onValueChanged, editItem.SetIgnore);
            Ui.Button("New Mode", modes, () => title.OpenCreator(false));
            title.Save = mc.SaveButton = Ui.Button("Save", c, mc.SaveMode);
            Ui.Button("Delete", c, mc.DeleteMode);
            Ui.Button("Back", c, () => title.ToggleCreationScreen(false));
            styleDD = Ui.Dropdown("Style", menus.subMenus[1].transform, Ui.Options());
            exit = title.ExitAppLication;
        }
        Ui.Button("Back", modes, () => menus.CloseSubMenu("Start"));

        // Options: styles, volume, user audio
        Transform options = menus.subMenus[1].transform;
        styles.dropdown = styleDD;
        // Whichever Style dropdown the branch made applies the chosen style, then loads it into
        // the editor.
        UnityEventTools.AddPersistentListener(styleDD.onValueChanged, i => { styles.ChangeStyle(); styleEditor.LoadStyle(); });
        Ui.Button("Add Style", options, styleEditor.AddStyle);
        Ui.Button("Save Style", options, styleEditor.SaveChanges);
        Ui.Button("Remove Style", options, styleEditor.RemoveStyle);
        Ui.Button("Save Styles", options, styleEditor.SaveToFile);
        Ui.Button("Load Styles", options, styleEditor.LoadFromFile);
        foreach (string kind in new[] { "Music", "SFX" })
        {
            // One slider each for Music and SFX, from -80 to 0 and starting at 0, and each
            // listener calls SetVol on its own slider.
            VolumeSlider vs = Ui.Slider<VolumeSlider>(kind + " Volume", options, -80, 0, 0, false);
            vs.type = kind;
            UnityEventTools.AddPersistentListener(vs.onValueChanged, v => vs.SetVol());
        }
        Ui.Button("Scan", options, scanner.Scan);
        scanner.fileList = Ui.Panel("User Audio", options).AddComponent<ItemList>();
        scanner.fileList.Template = Ui.Toggle("File", scanner.fileList.transform, false).gameObject;
        scanner.fileList.Template.SetActive(false);
        scanner.fileList.limit = -1;
        scanner.fileList.spacing = 30;
        Ui.Button("Back", options, () => menus.CloseSubMenu("Options"));

        // Controls: a rebinding button for each action, keyboard or mouse and gamepad
        Transform controls = menus.subMenus[2].transform;
        List<RebindHomebrew> rebinds = new List<RebindHomebrew>();
        // Two rows per action, 14 for the seven actions: the first takes devices[i] and the
        // "(Gamepad)" row takes 3.
        for (int i = 0; i < actions.Length; i++)
        {
            rebinds.Add(Rebind("Rebind " + actionNames[i], controls, actions[i], devices[i], rebindSave));
            rebinds.Add(Rebind("Rebind " + actionNames[i] + " (Gamepad)", controls, actions[i], 3, rebindSave));
        }
        // Defaults are restored first, then every row's text is refreshed.
        Ui.Button("Reset Controls", controls, () => { rebindSave.ResetDefaultConfig(); rebinds.ForEach(r => r.UpdateUI(false)); });
        Ui.Button("Back", controls, () => menus.CloseSubMenu("Controls"));

        // Main buttons, moved between with the arrow keys or d-pad
        Scrollbar scroll = Ui.Scrollbar("Menu Scroll", canvas);
        // Start, Options and Controls each close all sub-menus and open their own by name; Exit is
        // added last, making four main buttons.
        List<Button> main = menus.parentButtons.Select(n => Ui.Button(n, menus.menu.transform, () => { menus.CloseAllSubMenus(); menus.OpenSubMenu(n); })).ToList();
        main.Add(Ui.Button("Exit", menus.menu.transform, exit));
        // Moving right from any main button offers the first control of each sub-menu; passing
        // true also finds the button when its object is inactive.
        Selectable[] firsts = { selector, styleDD, rebinds[0].GetComponentInChildren<Button>(true) };
        for (int i = 0; i < main.Count; i++)
        {
            UISelectableAdvanced adv = main[i].gameObject.AddComponent<UISelectableAdvanced>();
            adv.up = i > 0 ? new Selectable[] { main[i - 1] } : new Selectable[0];
            adv.down = i < main.Count - 1 ? new Selectable[] { main[i + 1] } : new Selectable[0];
            adv.left = new Selectable[0];
            adv.right = firsts;
            adv.scrollbar = scroll;
            // Runs from 1 at the top to 0 at the bottom: with four buttons, i = 0 to 3 gives 1,
            // 0.667, 0.333 and 0.
            adv.scrollVal = 1 - (float)i / (main.Count - 1);
        }
        foreach (GameObject sub in menus.subMenus)
            sub.SetActive(false);
        fade.SetActive(true);
    }

    // Linked objects follow the toggle
    static void Link(Toggle toggle, GameObject target)
    {
        ToggleObjectLink link = toggle.gameObject.AddComponent<ToggleObjectLink>();
        link.Connected = new[] { target };
        // One target per link; invertSpecific is true for the two Infinite toggles and false for
        // Custom Modes.
        link.invertSpecific = new[] { toggle.name.StartsWith("Infinite") };
    }

    // Laid out as MenuSystem's rebind items: the action's name, then a button showing its binding
    static RebindHomebrew Rebind(string name, Transform parent, InputActionReference action, int device, RebindSaveSystem save)
    {
        GameObject go = Ui.Node(name, parent);
        go.tag = "RebindUI";
        RebindHomebrew r = go.AddComponent<RebindHomebrew>();
        r.m_iaActionToBeRebound = action;
        r.m_nDevice = device;
        r.rebindSaveSystem = save;
        r.m_txActionDesc = Ui.Label(name + " Action", go.transform, "");
        Button b = Ui.Button(name + " Button", go.transform, r.Rebind);
        // The binding label is the button's own child Text, renamed so Report lines for it read as
        // "... Binding".
        r.m_txActionBinding = b.GetComponentInChildren<Text>(true);
        r.m_txActionBinding.name = name + " Binding";
        return r;
    }

    static GameObject Prefab<T>(string name, string tag, Vector3 scale) where T : Component
    {
        GameObject go = Host.Prefab(name, typeof(BoxCollider), typeof(T));
        go.tag = tag;
        go.transform.localScale = scale;
        return go;
    }

    static Rigidbody Body(GameObject go, float drag)
    {
        Rigidbody rb = go.AddComponent<Rigidbody>();
        // No gravity for any body built here; drag is 0 for the bullet and player and 0.5 for
        // enemies.
        rb.useGravity = false;
        rb.drag = drag;
        return rb;
    }

    static EnemyScript Enemy<T>(string name) where T : EnemyScript
    {
        GameObject go = Prefab<NavMeshAgent>(name, "Enemy", Vector3.one * 0.8f);
        go.GetComponent<NavMeshAgent>().speed = 2;   // a player at moveSpeed 5 outruns it
        Body(go, 0.5f);
        return go.AddComponent<T>();
    }

    static void Level()
    {
        // Cleared as in Title, so only this level's panels are tracked.
        panels.Clear();
        // 1 to 5 here, the indexes Register bound to Level.
        int level = Host.scene;
        Transform canvas = Canvas();
        Sound();
        Add<GameManager>("Game Manager");

        // HUD and flow
        EventManagerScript em = Add<EventManagerScript>("Event Manager");
        em.iarPause = actions[6];
        // Move through Respawn go to em.iars, and Pause is held on its own.
        em.iars = actions.Take(6).ToArray();
        em.fade = Ui.Node("Fade", canvas, typeof(Image)).AddComponent<Animator>();
        em.scoreUI = Ui.Label("Score", canvas, "0");
        em.highScoreUI = Ui.Label("High Score", canvas, "0");
        em.timeUI = Ui.Label("Time", canvas, "");
        em.bestTimeUI = Ui.Label("Best Time", canvas, "");
        em.LivesUI = Ui.Label("Lives", canvas, "");
        em.RoundsUI = Ui.Label("Rounds", canvas, "");
        em.deathCountUI = Ui.Label("Deaths", canvas, "");
        em.crosshair = (RectTransform)Ui.Node("Crosshair", canvas, typeof(Image)).transform;
        em.pauseMenu = Watch(Ui.Panel("Pause Menu", canvas));
        em.pauseMenu.AddComponent<CanvasGroup>();
        em.WinUI = Watch(Ui.Panel("Win", canvas));
        em.gameOverUI = Watch(Ui.Panel("Game Over", canvas));
        // Retry is for the win and game-over screens; the pause menu resumes with the Pause input
        foreach (GameObject menu in new[] { em.pauseMenu, em.WinUI, em.gameOverUI })
        {
            if (menu != em.pauseMenu)
                Ui.Button("Retry", menu.transform, em.Retry);
            Ui.Button("Main Menu", menu.transform, em.ReturnToMainMenu);
        }
        em.respawnPrompt = Message("Respawn Prompt", canvas, 2);

        // Pools: enemies in the order the modes use them, bullets, effects, sounds
        EnemyPool pool = Add<EnemyPool>("Enemy Pool");
        // The boss is built first for its extra parts, a health bar prefab with a Fill child and a
        // dash particle system; the cast is needed because Enemy returns EnemyScript.
        EnemyBoss boss = (EnemyBoss)Enemy<EnemyBoss>("Boss");
        boss.tag = "Boss";
        boss.healthBarPrefab = Host.Prefab("Health Bar", typeof(RectTransform), typeof(Image));
        Ui.Node("Fill", boss.healthBarPrefab.transform, typeof(Image));
        boss.psDash = Add<ParticleSystem>("Dash", boss.transform);
        // Chaser, Shooter, Twisty Shooter, Mouse, Boss: the same order as the Enemy Type options
        // in Title.
        pool.enemyPrefabs = new[] { Enemy<EnemyScript>("Chaser"), Enemy<ShootingEnemies>("Shooter"), Enemy<TwistyShootingEnemies>("Twisty Shooter"), Enemy<EnemyScript>("Mouse"), boss };
        BulletManager bullets = Add<BulletManager>("Bullet Manager");
        GameObject bullet = Prefab<BulletScript>("Bullet", "PlayerPellet", Vector3.one * 0.3f);
        // The bullet's collider is a trigger and its body has no drag; SpawnBulletFromPool sets
        // the tag again on each spawn.
        bullet.GetComponent<BoxCollider>().isTrigger = true;
        Body(bullet, 0);
        bullets.bulletPrefab = bullet.GetComponent<BulletScript>();
        // Set on the prefab that BulletManager.Start instantiates its pool from.
        bullets.bulletPrefab.bulletSpeed = 15;
        bullets.bulletPrefab.lifetime = 2;
        ParticleFxPool fx = Add<ParticleFxPool>("Particle Fx Pool");
        fx.explosionFxPrefab = Host.Prefab("Explosion", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        fx.bulletExplosionFxPrefab = Host.Prefab("Bullet Explosion", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        SoundFxPool sfx = Add<SoundFxPool>("Sound Fx Pool");
        // The prefabs are named after the first two tracks, but the loop below gives them
        // 22050-sample clips at 44100 Hz, half a second each, named Explosion and Hit.
        sfx.audioPrefabs = clips.Take(2).Select(clip => Host.Prefab(clip.name + " Fx", typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
        for (int i = 0; i < 2; i++)
            sfx.audioPrefabs[i].clip = AudioClip.Create(i == 0 ? "Explosion" : "Hit", 22050, 1, 44100, false);

        // The player, the spawns and the camera
        PlayerController player = Add<PlayerController>("Player");
        player.tag = "Player";
        player.gameObject.AddComponent<BoxCollider>();
        Body(player.gameObject, 0);
        player.iarMove = actions[0];
        player.iarAim = actions[1];
        player.iarFire = actions[2];
        player.iarMelee = actions[3];
        player.iarTeleport = actions[4];
        // Enemies target the player's transform by default.
        pool.defaultEnemyTarget = player.transform;
        SpawnManager sm = Add<SpawnManager>("Spawn Manager");
        sm.iarRespawn = actions[5];
        sm.player = player;
        sm.playerSpawnPoint = Point("Player Spawn", Vector3.zero);
        sm.enemyPool = pool;
        // One near each corner, on cells that no level's map covers
        sm.enemySpawnPoints = new[] { new Vector3(4.5f, 0, 6.5f), new Vector3(-4.5f, 0, 5.5f), new Vector3(5.5f, 0, -5.5f), new Vector3(-6.5f, 0, -5.5f) }.Select(p => Point("Enemy Spawn", p)).ToArray();
        foreach (Vector3 p in new[] { new Vector3(0, 0, 6.5f), new Vector3(6.5f, 0, 0), new Vector3(0, 0, -6.5f), new Vector3(-6.5f, 0, 0) })
            Point("Waypoint", p).tag = "Waypoint";
        CameraController rig = Add<CameraController>("Camera Rig");
        rig.cam = Add<Camera>("Main Camera", rig.transform).gameObject;
        rig.cam.tag = "MainCamera";
        rig.cam.transform.localPosition = new Vector3(0, 20, 0);
        // The camera sits 20 units up, and a 90 degree turn about x points it straight down for a
        // top-down view.
        rig.cam.transform.localRotation = Quaternion.Euler(90, 0, 0);

        // The generated map, an elevator and the sky
        Testing map = Add<Testing>("Map Generator");
        map.mesh = Host.Prefab("Cube", typeof(MeshRenderer), typeof(BoxCollider));
        map.plane = Host.Prefab("Plane", typeof(MeshRenderer));
        // level % 13 equals level for 1 to 5, so the levels use Material 1 to Material 5.
        map.mat = materials[level % materials.Length];
        map.parent = new GameObject("Map");
        map.width = 16;
        // The seed is the level number, so each level gets its own seed and the same one on every
        // load.
        map.seed = level;
        map.useRefine = true;
        map.useGradation = true;
        map.noisePct = 0.85f;
        map.gradationFactor = 0.6f;
        map.threshold = 3;
        Trigger trigger = Add<Trigger>("Elevator Trigger");
        trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        trigger.transform.position = new Vector3(3, 0, 0);
        trigger.transform.localScale = new Vector3(2, 1, 2);
        Elevator elevator = Add<Elevator>("Elevator");
        // The trigger sits at (3, 0, 0) with a 2 by 2 footprint, and the elevator sits one unit
        // below it, tied to it through tr.
        elevator.transform.position = new Vector3(3, -1, 0);
        elevator.tr = trigger;
        elevator.delta = 1;
        elevator.ay = true;
        elevator.timeLim = 1;
        SkyboxManipulation sky = Add<SkyboxManipulation>("Sky");
        sky.Skybox = skybox;
        sky.ColA = new Color(0.2f, 0.3f, 0.8f);
        sky.ColB = new Color(0.8f, 0.3f, 0.2f);
    }

    static Transform Point(string name, Vector3 position)
    {
        // A bare object at a world position, used for spawns and waypoints.
        Transform t = new GameObject(name).transform;
        t.position = position;
        return t;
    }
}
