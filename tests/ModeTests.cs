/*
 * Tests for saving modes and records, the title menus, the mode editor and share codes. Each test
 * starts the game with Title() on the empty data folder that GameTest makes. It then drives the
 * menus with typed commands and reads the binary files back through SaveSystem.LoadFromBinaryFile
 * to check what was written. The modes file holds two records, defaults then custom modes. The
 * save file's SaveData keeps per-mode lists where index 0 follows the default modes and index 1
 * follows the custom modes, entry for entry. Restart starts the game again on the same folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Saves, default and custom modes, records, the mode editor, share codes and the title menus
public class ModeTests : GameTest
{
    /// <summary>
    /// The order the game keeps the default modes in, both in the modes file and in the dropdown;
    /// the record lists at index 0 are checked against this order.
    /// </summary>
    static readonly string[] defaults = { "One Shot", "Three Lives", "Seven Rounds", "Cat Mode", "Zombies" };
    /// <summary>
    /// Set once when the class is first used; the record dates the game writes are compared against
    /// this long-date string.
    /// </summary>
    static readonly string today = DateTime.Now.ToLongDateString();

    /// <summary>
    /// Both files live in the per-test folder that GameTest points UNITY_PERSISTENT_DATA_PATH at,
    /// so each test starts without either file.
    /// </summary>
    string ModesFile => Path.Combine(data, "GameModes.bin");
    string SaveFile => Path.Combine(data, "SaveData.bin");

    // Line 0: default modes, line 1: custom modes
    List<GameMode> Modes(int line)
    {
        // On first start there is no custom record, and the tests expect null for Modes(1) in that
        // case.
        return SaveSystem.LoadFromBinaryFile<List<GameMode>>(ModesFile, line);
    }

    string[] Names(int line)
    {
        // A missing record gives an empty array, so checks on names work whether the list is
        // absent or empty.
        return Modes(line)?.Select(m => m.name).ToArray() ?? new string[0];
    }

    SaveSystem.SaveData Records()
    {
        // SaveData is the first record of its file.
        return SaveSystem.LoadFromBinaryFile<SaveSystem.SaveData>(SaveFile, 0);
    }

    // A later start of the game with the same data folder
    void Restart(bool demo = false)
    {
        // Only the host is reset; the data folder and environment variables stay, so this start
        // sees every file the earlier one wrote.
        Host.Reset();
        // Set again after the reset, as the GameTest constructor sets it, so scene loads keep
        // being reported to Commands.
        Host.onSceneLoaded = Commands.SceneLoaded;
        Title(demo);
    }

    static string Text(string name)
    {
        return Shown<Text>(name).text;
    }

    static string[] Options()
    {
        // The option labels in dropdown order, including the "Nothing here..." entry shown when a
        // list is empty.
        return Shown<Dropdown>("Mode Selector").options.Select(o => o.text).ToArray();
    }

    /// <summary>
    /// A first start writes the defaults as record 0 and no custom record, with five zero scores
    /// and times, "--" dates, and One Shot as the current mode.
    /// </summary>
    [Fact]
    public void FirstStartSavesDefaultModesWithZeroedRecordsAndPicksOneShot()
    {
        Title();
        Assert.Equal(defaults, Names(0));
        Assert.Null(Modes(1));
        SaveSystem.SaveData records = Records();
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, records.highScoreList[0]);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, records.bestTimeList[0]);
        Assert.All(records.scoreDates[0].Concat(records.timeDates[0]), d => Assert.Equal("--", d));
        Assert.Equal("One Shot", Find<SaveSystem>().currentGameMode.name);
    }

    [Fact]
    public void LaterStartAddsMissingDefaultModesAndRemovesStaleOnes()
    {
        Title();
        // Three Lives missing, a stale "Old" mode, One Shot changed, a custom mode
        List<GameMode> modes = Modes(0);
        // Index 1 is Three Lives, so the stored defaults become One Shot, Seven Rounds, Cat Mode,
        // Zombies, and then Old once it is added.
        modes.RemoveAt(1);
        modes[0].playerLives = 7;
        modes.Add(new GameMode { name = "Old", enemyTypes = new int[0, 6], spawnRules = new float[0, 7] });
        SaveSystem.SaveToBinaryFile(ModesFile, modes, append: false);
        // After the removal and the Add, modes[4] is Old, so the custom record holds a mode of the
        // same name as the stale default.
        SaveSystem.SaveToBinaryFile(ModesFile, new List<GameMode> { modes[4] });
        SaveSystem.SaveData records = Records();
        // One score per stored mode in that order: One Shot 5, Seven Rounds 2, Cat Mode 3, Zombies
        // 4, Old 9.
        records.highScoreList[0] = new List<int> { 5, 2, 3, 4, 9 };
        records.bestTimeList[0] = new List<int> { 50, 20, 30, 40, 90 };
        records.scoreDates[0] = new List<string> { "a", "b", "c", "d", "e" };
        records.timeDates[0] = new List<string> { "a", "b", "c", "d", "e" };
        records.highScoreList[1] = new List<int> { 8 };
        records.bestTimeList[1] = new List<int> { 80 };
        records.scoreDates[1] = new List<string> { "f" };
        records.timeDates[1] = new List<string> { "f" };
        SaveSystem.SaveToBinaryFile(SaveFile, records, append: false);

        Restart();
        Assert.Equal(defaults, Names(0));
        Assert.Equal(7, Modes(0)[0].playerLives);   // matched by name, kept
        Assert.Equal(new[] { "Old" }, Names(1));
        records = Records();
        // Traced: One Shot keeps 5, the re-added Three Lives gets 0, the next three keep 2, 3 and
        // 4, and Old's 9 is dropped with it.
        Assert.Equal(new[] { 5, 0, 2, 3, 4 }, records.highScoreList[0]);
        Assert.Equal(new[] { 50, 0, 20, 30, 40 }, records.bestTimeList[0]);
        Assert.Equal(new[] { "a", "--", "b", "c", "d" }, records.scoreDates[0]);
        Assert.Equal(new[] { "a", "--", "b", "c", "d" }, records.timeDates[0]);
        // The custom mode named Old keeps its record; only the default list was cleaned.
        Assert.Equal(new[] { 8 }, records.highScoreList[1]);

        // overwriteDefaults resets the default modes themselves, records stay with their modes
        void Overwrite()
        {
            Host.Reset();
            Scenes.Register(false);
            SceneManager.LoadScene(0);
            // The flag is set after the scene loads but before Commands.Frames advances the game,
            // so the start-up code already sees it.
            Find<SaveSystem>().overwriteDefaults = true;
            Commands.Frames(0.6f);
        }
        Overwrite();
        Assert.Equal(defaults, Names(0));
        // One Shot's lives go back from the edited 7 to its default of 1, while its score of 5
        // stays.
        Assert.Equal(1, Modes(0)[0].playerLives);
        Assert.Equal(new[] { 5, 0, 2, 3, 4 }, Records().highScoreList[0]);

        // Stored in another order: the records follow their modes into the defaults' order
        List<GameMode> custom = Modes(1), reversed = Modes(0);
        // Defaults stored as Zombies, Cat Mode, Seven Rounds, Three Lives, One Shot.
        reversed.Reverse();
        SaveSystem.SaveToBinaryFile(ModesFile, reversed, append: false);
        // Without append: false this becomes the second record, so the custom list stays in place.
        SaveSystem.SaveToBinaryFile(ModesFile, custom);
        records = Records();
        // Scores reversed with the modes, to 4, 3, 2, 0, 5, so each score still sits beside its
        // own mode.
        records.highScoreList[0].Reverse();
        SaveSystem.SaveToBinaryFile(SaveFile, records, append: false);
        Overwrite();
        Assert.Equal(defaults, Names(0));
        // After the overwrite, the scores are back in the defaults' order as 5, 0, 2, 3, 4.
        Assert.Equal(new[] { 5, 0, 2, 3, 4 }, Records().highScoreList[0]);
    }

    [Fact]
    public void SaveFilesGiveBackOnlyTheTypesTheGameSaves()
    {
        // Another program's object in the modes file is refused, not built
        Title();
        // A record of a type the game never saves is written as the only record, and reading it as
        // a mode list must throw.
        SaveSystem.SaveToBinaryFile(ModesFile, new System.Text.StringBuilder("not a mode"), append: false);
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Modes(0));
    }

    [Fact]
    public void SavingEditingAndDeletingCustomModesKeepsListAndRecordsInStep()
    {
        Title();
        SaveSystem save = Find<SaveSystem>();
        Do("click Start", "wait 0.6", "click New Mode", "wait 0.1", "type Mode Name Alpha", "click Save");
        Assert.Equal("Saved", Text("Message Text"));
        Do("type Mode Name Beta", "click Save", "click Back", "wait 0.6");
        Assert.Equal(new[] { "Alpha", "Beta" }, Names(1));
        // Each saved custom mode gets a zero high score, keeping the record list as long as the
        // name list.
        Assert.Equal(new[] { 0, 0 }, Records().highScoreList[1]);

        // Edit Alpha: replaced in place, its records reset
        Do("click Custom Modes", "wait 0.6", "choose Mode Selector Beta", "choose Mode Selector Alpha");
        Assert.Equal(new[] { "Alpha", "Beta" }, Options());
        // Set in memory only; after the edited mode is saved, both entries read 0 from the file.
        save.saveData.highScoreList[1][0] = 42;
        save.saveData.bestTimeList[1][0] = 42;
        Do("click Edit", "wait 0.1");
        Assert.Equal("Alpha", Shown<InputField>("Mode Name").text);
        Do("type Mode Name Gamma", "click Save");
        Assert.Equal(new[] { "Gamma", "Beta" }, Names(1));
        Assert.Equal(new[] { 0, 0 }, Records().highScoreList[1]);
        Assert.Equal(new[] { 0, 0 }, Records().bestTimeList[1]);

        // Edit Beta, saved twice: the reload keeps it chosen, so both saves replace it
        Do("click Back", "wait 0.6", "choose Mode Selector Beta", "click Edit", "wait 0.1",
            "type Mode Name Delta", "click Save", "type Mode Name Epsilon", "click Save");
        Assert.Equal(new[] { "Gamma", "Epsilon" }, Names(1));

        // Delete the chosen one (Epsilon) with its records, then the one left in its place
        save.saveData.highScoreList[1][0] = 9;
        Do("click Delete");
        Assert.Equal(new[] { "Gamma" }, Names(1));
        Assert.Equal(new[] { 9 }, Records().highScoreList[1]);
        Assert.Equal("Deleted", Text("Message Text"));
        // Deleting the last custom mode empties both lists, shows the placeholder option and
        // leaves no current mode.
        Do("click Delete");
        Assert.Empty(Names(1));
        Assert.Empty(Records().highScoreList[1]);
        Assert.Equal(new[] { "Nothing here..." }, Options());
        Assert.Equal("Nothing to delete here", Text("Message Text"));
        Assert.Null(save.currentGameMode);
    }

    [Fact]
    public void WinningACustomModeRecordsItsScoreAndTimeWithTodaysDate()
    {
        Title();
        // One chaser that dies when it touches the player
        Do("click Start", "wait 0.6", "click New Mode", "wait 0.1", "type Mode Name Solo", "click Add Group",
            "click Group(Clone)", "click Die On Collision", "slide Enemy Speed 3", "type Group Enemies 1",
            "click Save", "click Back", "wait 0.6", "click Play", "wait 2");
        // Walk into it, as a player who sees it would
        for (int i = 0; i < 40 && !GameManager.winCondition; i++)
        {
            Vector3 d = Find<EnemyScript>().transform.position - Find<PlayerController>().transform.position;
            foreach (string key in new[] { "a", "d", "w", "s" })
                Do("release <Keyboard>/" + key);
            Do("hold <Keyboard>/" + (d.x < 0 ? "a" : "d"), "hold <Keyboard>/" + (d.z < 0 ? "s" : "w"), "wait 0.2");
        }
        Do("wait 0.1");
        Assert.True(Saw("[Win opens]"));
        Assert.Equal(("Lives: 1", "Bullets: 10"), (Text("Lives"), Text("Rounds")));   // as the editor showed them
        SaveSystem.SaveData records = Records();
        Assert.True(EventManagerScript.timeScore > 0);
        // Only the custom list gets this run's time; the default records stay at zero.
        Assert.Equal(new[] { EventManagerScript.timeScore }, records.bestTimeList[1]);
        Assert.Equal(new[] { today }, records.timeDates[1]);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, records.highScoreList[0]);
        // The last kill counts: highScore takes it before the win is saved
        Assert.Equal(new[] { 1 }, records.highScoreList[1]);
        Assert.Equal(new[] { today }, records.scoreDates[1]);
    }

    [Fact]
    public void RecordsKeepLongestEndlessTimeShortestWinAndOnlyBeatenHighScores()
    {
        Title();
        // Endless: leaving by the pause menu records the time, not an unbeaten high score
        Play("One Shot");
        // Leaving by the pause menu returns to the title, so the title scene's marker is seen
        // twice.
        Do("wait 2", "press <Keyboard>/escape", "click Main Menu", "wait 1");
        Assert.Equal(2, seen.Count(l => l == "-- scene 0 (title) --"));
        // Endless One Shot played for about 2 s records 2 as its time with today's date.
        Assert.Equal(2, Records().bestTimeList[0][0]);
        Assert.Equal(today, Records().timeDates[0][0]);
        Assert.Equal(0, Records().highScoreList[0][0]);
        Assert.Equal("--", Records().scoreDates[0][0]);
        SaveSystem save = Find<SaveSystem>();
        // A shorter endless time of 1 does not replace the longer stored 2.
        save.SetSaveData(0, 1);
        Assert.Equal(2, Records().bestTimeList[0][0]);

        // Fixed count: only winning times, the shortest one
        Do("click Start", "wait 0.6", "choose Mode Selector Seven Rounds");
        (bool win, int score, int time, int best)[] runs = { (false, 3, 20, 0), (true, 2, 30, 30), (true, 5, 40, 30), (true, 1, 25, 25), (true, 1, 0, 25) };
        foreach (var run in runs)
        {
            GameManager.winCondition = run.win;
            save.SetSaveData(run.score, run.time);
            Assert.Equal(run.best, Records().bestTimeList[0][2]);
        }
        // winCondition is static, so it is set back before the later steps.
        GameManager.winCondition = false;
        // The best score is 5, the highest of all five runs, including the loss's 3.
        Assert.Equal(5, Records().highScoreList[0][2]);
        Assert.Equal(today, Records().scoreDates[0][2]);

        // The demo's mode records nothing
        byte[] before = File.ReadAllBytes(SaveFile);
        // A mode named Demo with a negative enemy count must leave the save file byte for byte
        // unchanged.
        save.currentGameMode = new GameMode { name = "Demo", numEnemies = -1 };
        save.SetSaveData(99, 99);
        Assert.Equal(before, File.ReadAllBytes(SaveFile));
    }

    [Fact]
    public void EditorMakesTheEditedModeAndFillsItBackForEditing()
    {
        Title();
        Do("click Start", "wait 0.6", "click New Mode", "wait 0.1",
            "type Mode Name Spread", "type Mode Description Wide", "choose Level Level 3", "choose Colour Style 2",
            "type Lives 3", "click Infinite Ammo", "click Slash", "click Hold To Shoot",
            // Two groups, the first removed, the second edited
            "click Add Group", "click Add Group", "click Group(Clone)", "click Remove Group");
        // Removing one of the two groups leaves one group toggle in the creator.
        Assert.Single(Find<ModeCreator>().EnemyGroups.Toggles);
        Do("click Group(Clone)", "choose Enemy Type Shooter", "click Run Away", "click Enemy Shoots", "slide Rate Of Fire 2", "type Group Enemies 4",
            "type Every 2", "click After", "type After Value 5", "choose After Type Time", "click Probability", "slide Spawn Probability 0.5",
            "click Save");
        GameMode mode = Modes(1).Single();
        // Level 3 is saved as 3, while Colour Style 2 is saved as 1.
        Assert.Equal(("Spread", "Wide", 3, 1), (mode.name, mode.description, mode.specialMode, mode.colorPref));
        Assert.Equal((3, -1, false, true, true), (mode.playerLives, mode.numBullets, mode.enableSlash, mode.holdToFire, mode.canPlayerShoot));
        // Cast flattens the single group's row in row-major order, giving the stored row as it is.
        Assert.Equal(new[] { 1, 1, 0, 2, 0, 4 }, mode.enemyTypes.Cast<int>());
        Assert.Equal(new[] { 5, 0.5f, 2, 5, 2, 0, 0 }, mode.spawnRules.Cast<float>());
        // The mode's enemy total matches the one group's count of 4.
        Assert.Equal(4, mode.numEnemies);

        // Edit opens the creator filled with the chosen mode, not with what was typed last
        Do("type Mode Name Scratch", "type Mode Description Scratch", "type Lives 8",
            "click Infinite Ammo", "click Slash", "click Back", "wait 0.6", "click Custom Modes", "wait 0.6", "click Edit", "wait 0.1");
        Assert.Equal("Spread", Shown<InputField>("Mode Name").text);
        Assert.Equal("Spread", Shown<Text>("Mode Name Text").text);   // the field shows its value
        Assert.Equal("Wide", Shown<InputField>("Mode Description").text);
        Assert.Equal("3", Shown<InputField>("Lives").text);
        // The Level dropdown is zero-based, so the value 2 stands for Level 3.
        Assert.Equal(2, Shown<Dropdown>("Level").value);
        Assert.True(Shown<Toggle>("Infinite Ammo").isOn);
        Assert.False(Shown<Toggle>("Slash").isOn);
        Assert.Single(Find<ModeCreator>().EnemyGroups.Toggles);
        Assert.Equal(1, Shown<Dropdown>("Enemy Type").value);
        Assert.True(Shown<Toggle>("Run Away").isOn);
        Assert.Equal("4", Shown<InputField>("Group Enemies").text);
        Assert.Equal("2", Shown<InputField>("Every").text);
        Assert.True(Shown<Toggle>("After").isOn && Shown<Toggle>("Probability").isOn);
        Assert.Equal(2, Shown<Dropdown>("After Type").value);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EmptyFieldsKeepTheirValuesAndANamelessModeIsNotSavedOrShared()
    {
        Title();
        Do("click Start", "wait 0.6", "click New Mode", "wait 0.1", "type Mode Name Keep",
            "type Lives 4", "type Rounds 6", "click Add Group", "click Group(Clone)", "type Group Enemies 3", "type Every 2");
        // The player empties each field
        foreach (string field in new[] { "Lives", "Rounds", "Group Enemies", "Every" })
            Shown<InputField>(field).text = "";
        ModeCreator mc = Find<ModeCreator>();
        GameMode mode = mc.MakeMode();
        // Emptied fields fall back to the last values typed, 4, 6, 3 and 2, instead of becoming
        // zero.
        Assert.Equal((4, 6, 3, 2f), (mode.playerLives, mode.numBullets, mode.enemyTypes[0, 5], mode.spawnRules[0, 2]));

        Shown<InputField>("Mode Name").text = "";
        Do("click Save", "click Generate");
        // With no name, MakeMode returns null; Save only logs "Mode Not Saved.", and Generate puts
        // "ERROR!" in the share field.
        Assert.Null(mc.MakeMode());
        Assert.True(Saw("Mode Not Saved."));
        Assert.Null(Modes(1));
        Assert.False(Saw("[Message Box opens]"));
        Assert.Equal("ERROR!", Shown<InputField>("Share Code").text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ShareCodeLoadsBackAsTheSameModeAndABadCodeChangesNothing()
    {
        Title();
        Do("click Start", "wait 0.6", "click New Mode", "wait 0.1", "type Mode Name Coded", "type Lives 4",
            "click Add Group", "click Group(Clone)", "type Group Enemies 6", "click Generate");
        ModeCreator mc = Find<ModeCreator>();
        string json = JsonUtility.ToJson(mc.MakeMode());
        string code = Shown<InputField>("Share Code").text;
        // The share code is the Base64 of the UTF-8 JSON of the mode the creator builds.
        Assert.Equal(json, System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(code)));

        // Changed, then the code loads it back
        Do("type Mode Name Other", "type Lives 9", "click Add Group", "click Load");
        Assert.Equal("Coded", Shown<InputField>("Mode Name").text);
        Assert.Equal("4", Shown<InputField>("Lives").text);
        Assert.Equal("6", Shown<InputField>("Group Enemies").text);
        Assert.Equal(json, JsonUtility.ToJson(mc.MakeMode()));

        // A share code that is not valid Base64 only logs the FormatException; the name field and
        // the built mode stay as they were.
        Do("type Mode Name Other", "type Share Code not a code!", "click Load");
        Assert.Contains(Host.logs, l => l.StartsWith("System.FormatException"));
        Assert.Equal("Other", Shown<InputField>("Mode Name").text);
        Assert.Equal("Other", mc.MakeMode().name);

        // With no mode current ("Nothing here..." under Custom Modes) the code fills the fields all the same
        Do("click Back", "wait 0.6", "click Custom Modes", "click New Mode", "wait 0.1", "type Share Code " + code, "click Load");
        Assert.Null(Find<SaveSystem>().currentGameMode);
        Assert.Equal("Coded", Shown<InputField>("Mode Name").text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void FullTitleMenuListsModesDescribesTheChosenOneAndPlaysIt()
    {
        Title();
        Do("click Start", "wait 0.6");
        Assert.Equal(defaults, Options());
        Assert.StartsWith("You have one bullet", Text("Description"));
        // Edit is found next to the Mode Selector and is hidden while default modes are listed.
        Assert.False(Shown<Dropdown>("Mode Selector").transform.parent.Find("Edit").gameObject.activeSelf);
        Do("choose Mode Selector Seven Rounds");
        Assert.StartsWith("Seven bullets", Text("Description"));

        // No custom modes yet
        Do("click Custom Modes", "wait 0.6");
        Assert.Equal(new[] { "Nothing here..." }, Options());
        Assert.Equal("", Text("Description"));
        Assert.True(Shown<Button>("Edit").gameObject.activeSelf);
        Do("click Play", "wait 0.6");
        // Playing the placeholder shows this message, and no level scene loads.
        Assert.Equal("Please select a game mode.", Text("Message Text"));
        Assert.False(Saw("-- scene 1 (level) --"));

        Do("click Custom Modes", "wait 0.6", "choose Mode Selector Cat Mode", "click Play", "wait 0.6");
        // The level scene loaded for Cat Mode is scene 3.
        Assert.True(Saw("-- scene 3 (level) --"));
        Assert.Equal("Cat Mode", GameManager.gameMode.name);
    }

    [Fact]
    public void DemoMenuPlaysEditsSavesAndQuitsTheDemoMode()
    {
        // The demo start makes the Demo mode current at once and shows its description.
        Title(demo: true);
        Do("click Start", "wait 0.6");
        Assert.Equal("Demo", Find<SaveSystem>().currentGameMode.name);
        Assert.StartsWith("This is the Playable Demo.", Find<ModeDescriptor>().description.text);
        Do("click Play Now", "wait 0.6");
        Assert.True(Saw("-- scene 1 (level) --"));
        Assert.Equal("Demo", GameManager.gameMode.name);

        Restart(demo: true);
        Do("click Start", "wait 0.6", "click Edit", "wait 0.1");
        Assert.Equal("Demo", Shown<InputField>("Mode Name").text);
        Assert.True(Shown<Toggle>("Infinite Lives").isOn);
        Do("type Mode Description Tougher", "click Infinite Lives", "type Lives 3", "click Save");
        Assert.Equal("Saved", Text("Message Text"));
        // The edited demo mode is stored alone as the first record of its own file, apart from the
        // modes file.
        GameMode saved = SaveSystem.LoadFromBinaryFile<GameMode>(Path.Combine(data, "DemoModeData.bin"), 0);
        Assert.Equal(("Tougher", 3), (saved.description, saved.playerLives));
        Assert.Equal(3, Find<SaveSystem>().currentGameMode.playerLives);
        Assert.Equal("Tougher", Find<ModeDescriptor>().description.text);

        // Still current after a restart; Exit quits
        Restart(demo: true);
        Assert.Equal("Tougher", Find<SaveSystem>().currentGameMode.description);
        Do("click Exit");
        // Exit asks the host to quit instead of loading a scene.
        Assert.True(Host.quitRequested);
    }
}
