/*
 * Drives the game through scripted input steps and checks the map, elevator, sky, camera, menus,
 * styles, sound and control bindings by reading scene objects, saved files and logged output. Each
 * fact starts at the title scene and often enters a mode or menu first. State carries from one
 * step to the next within a fact, so the order of the steps and their waits matters. Restart
 * reloads the title on the same data folder, which lets the facts check that styles, mixer values
 * and bindings survive a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The map, elevator, sky and camera; menus, small controls, styles, sound and controls
public class WorldTests : GameTest
{
    /// <summary>
    /// Null when nothing is selected, so a comparison against a button name fails instead of
    /// throwing.
    /// </summary>
    static string Sel => EventSystem.current.currentSelectedGameObject?.name;

    /// <summary>
    /// Read fresh on each call. It throws when the file is missing, so a caller that may run before
    /// anything was saved must check for the file first.
    /// </summary>
    static string Pref => File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));

    // The game started again on the same data folder
    void Restart()
    {
        Host.Reset();
        // The hook is set again after Reset and before Title, so the scene that Title loads passes
        // through it.
        Host.onSceneLoaded = Commands.SceneLoaded;
        Title();
    }

    // Which of the 16 x 16 cells hold cover, row by row
    static bool[] Cover(Testing map)
    {
        // 16 x 16 = 256 entries. Cells with no "Cube" child stay false.
        bool[] cover = new bool[256];
        foreach (Transform t in map.parent.transform)
        {
            // A name such as "Cube_3_5" sets index 3 * 16 + 5 = 53. An inactive cube gives false,
            // so the array shows active cover, not which cubes exist.
            string[] p = t.name.Split('_');
            if (p[0] == "Cube")
                cover[int.Parse(p[1]) * 16 + int.Parse(p[2])] = t.gameObject.activeSelf;
        }
        return cover;
    }

    [Fact]
    public void LevelMapHasGroundWallsAndSeededCoverWithAClearCentre()
    {
        Title();
        Play("One Shot");
        Testing map = Find<Testing>();
        Transform root = map.parent.transform;
        // Ground scale x is 1.6, checked to 3 decimals.
        Assert.Equal(1.6f, root.Find("Ground").localScale.x, 3);
        foreach (string wall in new[] { "Wall_N", "Wall_S", "Wall_E", "Wall_W" })
            Assert.NotNull(root.Find(wall));
        bool[] start = Cover(map);
        int covered = start.Count(b => b);
        Assert.InRange(covered, 20, 200);
        // A cell counts as central when it lies within 3 of the grid centre (7.5, 7.5). Index 119
        // (row 7, col 7) maps to (-0.5, -0.5), magnitude 0.71, so it must be clear. Index 0 maps
        // to (-7.5, -7.5) and is free to hold cover.
        for (int i = 0; i < 256; i++)
            if (new Vector2(i / 16 - 7.5f, i % 16 - 7.5f).magnitude < 3)
                Assert.False(start[i]);

        // The same seed gives the same map; Finalize destroys the empty cells
        map.RegenerateMap();
        // Regenerating must reproduce exactly the same pattern of active cubes.
        Assert.Equal(start, Cover(map));
        map.FinalizeMap();
        // Destroy takes effect at the end of a frame, so the count waits a moment before it is
        // taken.
        Do("wait 0.1");
        Assert.Equal(covered, root.Cast<Transform>().Count(t => t.name.StartsWith("Cube_")));
    }

    [Fact]
    public void NoisePercentageRulesWithoutGradationAndRefineRemovesOnlyLonePillars()
    {
        Title();
        Play("One Shot");
        Testing map = Find<Testing>();
        // With gradation and refine both off, noisePct alone decides each cell. At 0 every cell
        // holds cover.
        map.useGradation = false;
        map.useRefine = false;
        map.noisePct = 0;
        map.RegenerateMap();
        Assert.All(Cover(map), Assert.True);
        map.noisePct = 0.75f;
        map.RegenerateMap();
        bool[] raw = Cover(map);
        // If the covered share is 1 - noisePct, as the 0 case suggests, 0.75 expects about 64 of
        // 256. The range allows 64 ± 20.
        Assert.InRange(raw.Count(b => b), 44, 84);

        map.useRefine = true;
        map.RegenerateMap();
        bool[] refined = Cover(map);
        int lone = 0;
        for (int i = 0; i < 256; i++)
        {
            // Rows and columns 0 and 15 are excluded (for example, i = 15 has i % 16 % 15 == 0),
            // so the neighbour indices i ± 1 and i ± 16 stay inside the array.
            bool inside = i / 16 % 15 != 0 && i % 16 % 15 != 0;
            // A lone pillar is a covered cell whose four side neighbours are all clear in the
            // unrefined map.
            bool alone = inside && raw[i] && !raw[i - 1] && !raw[i + 1] && !raw[i - 16] && !raw[i + 16];
            lone += alone ? 1 : 0;
            // Refine must clear exactly the lone pillars and keep every other cell. This relies on
            // the same seed producing the raw map again.
            Assert.Equal(raw[i] && !alone, refined[i]);
        }
        // Makes sure the check above was not met only because no lone pillar existed.
        Assert.True(lone > 0);

        // Gradation ignores the percentage and keeps the centre clear
        map.useGradation = true;
        map.noisePct = 0;
        map.RegenerateMap();
        // Index 7 * 16 + 7 = 119 is a centre cell. With noisePct 0 and no gradation it would be
        // covered.
        Assert.False(Cover(map)[7 * 16 + 7]);
    }

    [Fact]
    public void ElevatorRisesWhileThePlayerIsOnItAndComesBackWhenLeft()
    {
        Title();
        Play("Cat Mode");
        Transform lift = Find<Elevator>().transform;
        // Onto the trigger at x = 3, then past it
        Do("hold <Keyboard>/d", "wait 0.4", "release <Keyboard>/d", "wait 1.2");
        Assert.Equal(0, lift.position.y, 2);
        Do("hold <Keyboard>/d", "wait 0.6", "release <Keyboard>/d", "wait 1.2");
        Assert.Equal(-1, lift.position.y, 2);
    }

    [Fact]
    public void OpenOnlyElevatorStaysUpAndAPlayerDisabledInsideCountsAsGone()
    {
        Title();
        Play("Cat Mode");
        Elevator lift = Find<Elevator>();
        // With openOnly set, the lift stays at 0 even after the player has walked past.
        lift.openOnly = true;
        Do("hold <Keyboard>/d", "wait 1", "release <Keyboard>/d", "wait 1.2");
        Assert.Equal(0, lift.transform.position.y, 2);

        // Back on, then put away inside as a death does
        lift.openOnly = false;
        // Walks back left onto the lift, then deactivates the player there. The lift must return
        // to -1 as if the player had left.
        Do("hold <Keyboard>/a", "wait 0.6", "release <Keyboard>/a", "wait 0.2");
        Find<PlayerController>().gameObject.SetActive(false);
        Do("wait 1.2");
        Assert.Equal(-1, lift.transform.position.y, 2);

        // A tagged box destroyed inside counts as gone too
        GameObject box = new GameObject("Box", typeof(BoxCollider), typeof(Rigidbody)) { tag = "Player" };
        box.GetComponent<Rigidbody>().isKinematic = true;
        box.transform.position = new Vector3(3, 0, 0);
        Do("wait 1.2");
        Assert.Equal(0, lift.transform.position.y, 2);
        // Destroyed in place rather than moved away. The lift still has to come back down.
        UnityEngine.Object.Destroy(box);
        Do("wait 1.2");
        Assert.Equal(-1, lift.transform.position.y, 2);
    }

    [Fact]
    public void SkyTintSwingsBetweenItsColoursAndTheCameraFollowsThePlayer()
    {
        Title();
        Play("Cat Mode");   // mice keep away: nothing kills the player meanwhile
        List<float> reds = new List<float>();
        // 190 samples 0.02 s apart cover about 3.8 s. A minimum near 0.2 together with a maximum
        // near 0.8 shows that the tint swung across its range.
        for (int i = 0; i < 190; i++)
        {
            Do("wait 0.02");
            reds.Add(Scenes.skybox.GetColor("_SkyTint").r);
        }
        Assert.InRange(reds.Min(), 0.2f, 0.21f);
        Assert.InRange(reds.Max(), 0.79f, 0.8f);

        CameraController rig = Find<CameraController>();
        Transform player = Find<PlayerController>().transform;
        // Holding W moves the player along +z. Staying within 0.01 shows the camera follows
        // without lag by default.
        Do("hold <Keyboard>/w", "wait 0.3");
        Assert.True(player.position.z > 1);
        Assert.True(Vector3.Distance(rig.transform.position, player.position) < 0.01f);
        // After SlowFollow the camera trails by more than 0.2 while the player moves, then catches
        // up within a second of stopping.
        rig.SlowFollow();
        Do("wait 0.2");
        Assert.True(Vector3.Distance(rig.transform.position, player.position) > 0.2f);
        Do("release <Keyboard>/w", "wait 1");
        Assert.True(Vector3.Distance(rig.transform.position, player.position) < 0.01f);
    }

    [Fact]
    public void SubMenusFadeInStaggeredAndCloseBackToTheirButton()
    {
        Title();
        // A panel with an image and no text fades with the rest
        Ui.Node("Divider", Scenes.panels.Find(p => p.name == "Options Menu").transform, typeof(Image));
        Do("click Options", "wait 0.1");
        Text first = Shown<Text>("Add Style Text"), later = Shown<Text>("Scan Text");
        // After 0.1 s the earlier item is more than 0.05 more opaque than the later one, which has
        // already started to appear. This is what staggered means here.
        Assert.True(first.color.a > later.color.a + 0.05f && later.color.a > 0);
        Do("wait 1");
        Assert.Equal(1, later.color.a, 3);
        Do("click Back", "wait 1");
        // Closing a sub-menu puts the selection back on the button that opened it.
        Assert.Equal("Options", Sel);
        Assert.True(Saw("[Options Menu closes]"));

        // A menu opened while another still fades out stays open
        Do("click Options", "wait 0.6", "click Back", "wait 0.44", "click Controls", "wait 1");
        Assert.True(Scenes.panels.Find(p => p.name == "Controls Menu").activeSelf);
        Assert.Empty(Host.errors);

        // Another main button closes all open sub-menus at once; Edit is ignored while custom modes are off
        Do("click Start", "wait 1");
        Assert.False(Scenes.panels.Find(p => p.name == "Start Menu").transform.Find("Edit").gameObject.activeSelf);
        Do("click Controls");
        Assert.True(Saw("[Start Menu closes]"));
    }

    [Fact]
    public void ArrowKeysGoToTheFirstActiveTargetAndScrollTheMenu()
    {
        Title();
        Scrollbar scroll = Shown<Scrollbar>("Menu Scroll");
        Assert.Equal("Start", Sel);
        Do("press <Keyboard>/downarrow");
        Assert.Equal("Options", Sel);
        // The scroll value goes from 1 at the top towards 0 at the bottom. Options gives 2/3.
        Assert.Equal(2f / 3, scroll.value, 3);
        // Down presses past the last button and a right press with no target leave the selection
        // on Exit.
        Do("press <Keyboard>/downarrow", "press <Keyboard>/downarrow", "press <Keyboard>/downarrow", "press <Keyboard>/rightarrow");
        Assert.Equal("Exit", Sel);
        Assert.Equal(0, scroll.value, 3);

        // A target added below Exit, then removed
        UISelectableAdvanced exit = Shown<UISelectableAdvanced>("Exit");
        Button start = Shown<Button>("Start");
        // Adding Start as Exit's down target makes a down press wrap to Start and scroll back to
        // 1.
        exit.AddSelectable(start, MoveDirection.Down);
        Do("press <Keyboard>/downarrow");
        Assert.Equal("Start", Sel);
        Assert.Equal(1, scroll.value, 3);
        exit.RemoveSelectable(start, MoveDirection.Down);
        // Once the target is removed, no number of down presses leaves Exit.
        Do("press <Keyboard>/downarrow", "press <Keyboard>/downarrow", "press <Keyboard>/downarrow", "press <Keyboard>/downarrow");
        Assert.Equal("Exit", Sel);

        // Right goes into the open sub-menu; an open list scrolls to its selected item
        Do("click Options", "wait 1");
        Shown<Button>("Options").Select();
        // Right from Options goes into the open Options menu at its Style control.
        Do("press <Keyboard>/rightarrow");
        Assert.Equal("Style", Sel);
        Do("click Start", "wait 1", "click Mode Selector", "press <Keyboard>/downarrow");
        Assert.StartsWith("Item 1", Sel);
        // The list's own scrollbar reads 0.75 with Item 1 selected.
        Assert.Equal(0.75f, Shown<Scrollbar>("Scrollbar").value, 3);
    }

    // Fails: AutoScroll keeps the option count from its Start, so a refilled list scrolls wrong (see report)
    [Fact]
    public void OpenListScrollsToItsLastItemAfterTheOptionsChange()
    {
        Title();
        // Saves two custom modes, named A and B, in that order.
        Do("click Start", "wait 1", "click New Mode", "wait 1", "type Mode Name A", "click Save", "type Mode Name B", "click Save");
        Do("click Back", "wait 1", "click Custom Modes", "click Mode Selector", "press <Keyboard>/downarrow");
        // B is the second and last item, so its scroll value should be 0.
        Assert.Equal("Item 1: B", Sel);
        Assert.Equal(0, Shown<Scrollbar>("Scrollbar").value, 3);
    }

    [Fact]
    public void SmallControlsFollowTheirEvents()
    {
        Title();
        Do("click Start", "wait 1", "click New Mode", "wait 1", "choose Level Level 3");
        // Choosing Level 3 updates the description text under the dropdown.
        Assert.Equal("Dense cover", Shown<Dropdown>("Level").transform.Find("Description").GetComponent<Text>().text);
        GameObject lives = Shown<InputField>("Lives").gameObject;
        // The Infinite Lives toggle hides the lives field, and clicking it again shows it.
        Do("click Infinite Lives");
        Assert.False(lives.activeSelf);
        Do("click Infinite Lives");
        Assert.True(lives.activeSelf);
        Do("slide Spawn Probability 0.456");
        // The slider value 0.456 is displayed with two decimals, as "0.46".
        Assert.Equal("0.46", Shown<Text>("Probability Value").text);

        // Items added, selected and removed
        ItemList groups = Shown<ItemList>("Enemy Groups");
        Do("click Add Group", "click Add Group", "click Add Group");
        // Selects the middle of three groups. Remove Group removes the selected one, and the
        // remaining labels keep their numbers instead of being renumbered.
        groups.Toggles[1].isOn = true;
        Assert.Equal(1, groups.CurrentlySelected());
        Do("click Remove Group");
        Assert.Equal(new[] { "Enemy Group 1", "Enemy Group 3" }, groups.Toggles.Select(t => t.GetComponentInChildren<Text>().text));

        // A message shown, then hidden after its duration
        Do("click Back", "wait 1", "click Custom Modes", "click Play");
        Assert.True(Saw("Message Text: Please select a game mode.") && Saw("[Message Box opens]"));
        Do("wait 2.1");
        Assert.True(Saw("[Message Box closes]"));
    }

    [Fact]
    public void StylesAreAddedAppliedSavedAndLoadedBack()
    {
        Title();
        Do("click Options", "wait 1");
        Assert.Equal("Nothing here...", Shown<Dropdown>("Style").captionText.text);
        // The author's colour picker: one HDR colour (emission), the rest plain
        StyleEditor editor = Find<StyleEditor>();
        // Colour 0 has a red of 2, above the 0–1 range, and the other 12 are plain green.
        for (int i = 0; i < 13; i++)
            editor.tempStyle.colors[i] = i == 0 ? new Color(2, 0, 0, 1) : new Color(0, 0.5f, 0, 1);
        editor.tempStyle.name = "Neon";
        Do("click Add Style");
        editor.tempStyle.name = "Calm";
        Do("click Add Style");
        // The style added last becomes the caption.
        Assert.Equal("Calm", Shown<Dropdown>("Style").captionText.text);
        // Removes the selected Calm, leaving Neon, then writes the styles to ColorData.bin in
        // streaming assets.
        Do("click Remove Style", "click Save Styles");
        Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "ColorData.bin")));

        // Loaded at start and applied to the materials, emission where the colour is HDR
        Restart();
        Do("click Options", "wait 1");
        Dropdown styles = Shown<Dropdown>("Style");
        Assert.Equal(new[] { "Neon" }, styles.options.Select(o => o.text));
        // The HDR colour goes to material 0's emission. Material 12 takes its plain colour as
        // _Color, and its emission stays zero.
        Assert.Equal(new Color(2, 0, 0, 1), Scenes.materials[0].GetColor("_EmissionColor"));
        Assert.Equal(new Color(0, 0.5f, 0, 1), Scenes.materials[12].GetColor("_Color"));
        Assert.Equal(new Color(0, 0, 0, 0), Scenes.materials[12].GetColor("_EmissionColor"));

        // Saved changes replace the entry; loading from the file drops them; removing all leaves none
        Find<StyleEditor>().tempStyle.name = "Edited";
        // Saving replaces the current entry's name, loading from the file restores Neon, and
        // removing the only style leaves the placeholder caption.
        Do("click Save Style");
        Assert.Equal("Edited", styles.captionText.text);
        Do("click Load Styles");
        Assert.Equal("Neon", styles.captionText.text);
        Do("click Remove Style");
        Assert.Equal("Nothing here...", styles.captionText.text);
    }

    [Fact]
    public void SoundtrackPlaysEachTrackInTurnWithGapsAndSlidersSetTheMixer()
    {
        // The title scene with 1 s tracks
        Scenes.Register(false);
        // Each clip becomes 44100 mono samples at 44100 Hz, which is 1 s.
        Scenes.clips = Scenes.clips.Select(c => AudioClip.Create(c.name, 44100, 1, 44100, false)).ToList();
        SceneManager.LoadScene(0);
        SoundControl sound = Find<SoundControl>();
        List<(string name, float at)> played = new List<(string, float)>();
        // 440 steps of 0.02 s cover 8.8 s. A clip is recorded only when it differs from the last
        // one recorded, so each track start appears once.
        for (int i = 0; i < 440; i++)
        {
            Commands.Frames(0.02f);
            string clip = sound.MusicPlayer.clip?.name;
            if (clip != null && (played.Count == 0 || played[^1].name != clip))
                played.Add((clip, Time.time));
        }
        Assert.Equal(3, played.Select(p => p.name).Distinct().Count());
        Assert.Equal(3, played.Count);
        // A 1 s track plus its gap puts the starts 3 s apart, compared to one decimal place. Three
        // starts at about 0, 3 and 6 s fit within 8.8 s.
        Assert.Equal(3, played[2].at - played[1].at, 1);

        // Sliders read the mixer when shown and set it
        sound.SetSFXVol(-30);
        Do("click Options", "wait 1");
        Assert.Equal(-30, Shown<Slider>("SFX Volume").value);
        Do("slide Music Volume -20");
        Assert.Equal(-20, sound.GetMusicVol());
        Assert.Equal(-30, sound.GetSFXVol());

        // One mixer for all scenes: the values carry over into a level and back
        Do("click Back", "wait 0.6");
        Play("One Shot");
        // The level's own SoundControl reads the same mixer value.
        Assert.Equal(-20, Find<SoundControl>().GetMusicVol());
        // Escape pauses, and Main Menu returns to the title, where both sliders must show the
        // values carried over.
        Do("press <Keyboard>/escape", "click Main Menu", "wait 1.5", "click Options", "wait 1");
        Assert.Equal((-20f, -30f), (Shown<Slider>("Music Volume").value, Shown<Slider>("SFX Volume").value));
    }

    [Fact]
    public void ScanCreatesTheFolderThenListsAndDecodesItsMp3s()
    {
        Title();
        string folder = Path.Combine(Application.persistentDataPath, "UserAudio");
        // Scanning with no folder creates it and logs a request to check again.
        Do("click Options", "wait 1", "click Scan");
        Assert.True(Saw("Check again, please.") && Directory.Exists(folder));

        // The sample mp3 is copied from the Data folder beside the test binaries.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "silence.mp3"), Path.Combine(folder, "quiet.mp3"));
        Do("click Scan", "wait 0.1");
        Assert.Equal(new[] { "quiet.mp3" }, Shown<ItemList>("User Audio").Toggles.Select(t => t.GetComponentInChildren<Text>().text));
        AudioClip clip = Assert.Single(Find<AudioScanner>().audioClips);
        Assert.True(clip.samples > 0);
    }

    [Fact]
    public void AFileThatIsNotMp3IsListedButLogsNullAudio()
    {
        Title();
        Directory.CreateDirectory(Path.Combine(data, "UserAudio"));
        // A text file with an mp3 extension is still listed by name. Decoding gives no clip, and
        // "Null Audio" is logged.
        File.WriteAllText(Path.Combine(data, "UserAudio", "notes.mp3"), "not a song");
        Do("click Options", "wait 1", "click Scan", "wait 0.1");
        Assert.Single(Shown<ItemList>("User Audio").Toggles);
        Assert.True(Saw("Null Audio"));
        Assert.Empty(Find<AudioScanner>().audioClips);
    }

    [Fact]
    public void RebindingMoveTakesEachPartInTurnAndIsSaved()
    {
        Title();
        Do("click Controls", "wait 1", "click Rebind Move Button");
        Assert.Equal("Waiting for <Up>", Shown<Text>("Rebind Move Binding").text);
        // The gamepad press does not fill a part. The four key presses fill Up, Down, Left and
        // Right in turn, giving I/K/J/L.
        Do("press <Gamepad>/buttonSouth", "press <Keyboard>/i", "press <Keyboard>/k", "press <Keyboard>/j", "press <Keyboard>/l");
        Assert.True(Saw("Rebind Move Binding: Waiting for <Right>"));
        Assert.Equal("I/K/J/L", Shown<Text>("Rebind Move Binding").text);
        Assert.Contains("<Keyboard>/l", Pref);

        // The gamepad item takes only a gamepad control
        Do("click Rebind Fire (Gamepad) Button", "press <Keyboard>/x", "press <Gamepad>/buttonEast");
        Assert.Equal("Button East", Shown<Text>("Rebind Fire (Gamepad) Binding").text);
        Assert.Contains("<Gamepad>/buttonEast", Pref);
    }

    [Fact]
    public void RebindingIsCancelledByEscapeOrAfterFiveSeconds()
    {
        Title();
        Do("click Controls", "wait 1", "click Rebind Fire Button");
        Text fire = Shown<Text>("Rebind Fire Binding");
        Assert.Equal("Waiting for input...", fire.text);
        Do("press <Keyboard>/escape");
        // Escape cancels and shows the existing binding again.
        Assert.Equal("Left Button", fire.text);
        Do("click Rebind Fire Button", "wait 4.8");
        Assert.Equal("Waiting for input...", fire.text);
        // 4.8 s plus 0.3 s passes the five-second limit, so the later right-button press is not
        // taken.
        Do("wait 0.3", "press <Mouse>/rightButton");
        Assert.Equal("Left Button", fire.text);
        Assert.Equal("<Mouse>/leftButton", Scenes.actions[2].action.bindings[0].effectivePath);
        // Either no prefs file exists or it holds no Controls entry.
        Assert.False(File.Exists(Path.Combine(data, "PlayerPrefs.json")) && Pref.Contains("Controls"));
    }

    [Fact]
    public void SavedBindingsApplyAfterARestartAndResetRestoresTheDefaults()
    {
        Title();
        Do("click Controls", "wait 1", "click Rebind Teleport Button", "press <Keyboard>/t");
        Restart();
        // The binding saved before the restart is applied to the action at startup.
        Assert.Equal("<Keyboard>/t", Scenes.actions[4].action.bindings[0].effectivePath);
        Do("click Controls", "wait 1");
        Assert.Equal("T", Shown<Text>("Rebind Teleport Binding").text);

        Do("click Reset Controls");
        Assert.Equal("Space", Shown<Text>("Rebind Teleport Binding").text);
        // Reset shows Space again and removes the Controls entry from the prefs, so the default
        // still applies after the next restart.
        Assert.DoesNotContain("Controls", Pref);
        Restart();
        Assert.Equal("<Keyboard>/space", Scenes.actions[4].action.bindings[0].effectivePath);
    }
}
