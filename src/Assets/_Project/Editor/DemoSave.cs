/*
 * Saves and loads a single demo GameMode in a binary file under the persistent data path. SaveMode
 * writes the mode built by the ModeCreator and then updates the DemoScript, while GetDemoMode
 * reads the file and, when nothing loads, builds a default demo mode and saves it first.
 */
using UnityEngine;

public class DemoSave : MonoBehaviour
{
    public DemoScript demoScript;
    public ModeCreator modeCreator;

    private string savePath;

    // Start is called before the first frame update
    void Start()
    {
        savePath = Application.persistentDataPath + "/DemoModeData.bin";
    }

    public void SaveMode() {
        GameMode newMode = modeCreator.MakeMode();
        // A null mode from MakeMode skips the message, the save and the mode refresh entirely.
        if (newMode != null) {
            demoScript.messageBox.Show("Saved");
            SaveModeToFile(newMode);
            demoScript.SetCurrentMode();
        }
        return;

    }

    private void SaveModeToFile(GameMode mode) { //function to save gamemode data
        SaveSystem.SaveToBinaryFile<GameMode>(savePath, mode, append: false);
    }

    public GameMode GetDemoMode() {
        // Start may not have run yet when another object asks for the mode, so the path is built
        // here too.
        if (savePath == null) {
            savePath = Application.persistentDataPath + "/DemoModeData.bin";
        }
        GameMode savedMode = SaveSystem.LoadFromBinaryFile<GameMode>(savePath, 0);
        if(savedMode != null) {
            return savedMode;
        }
        else {
            GameMode newMode = new GameMode {
                name = "Demo",
                description = "This is the Playable Demo.\n\nYou have infinite Lives and infinite bullets, explore and enjoy!",

                specialMode = -1,
                playerLives = -1,

                numBullets = -1,
                numEnemies = -1,

                enemyTypes = new int[,]{
                { 2, 0, 3, 1, 1, 33 },
                { 3, 0, 1, -1, 2, 33 }
                },

                spawnRules = new float[,]{{0f, 1f, 2f, 0f, 0f, 0f, 0f},
                            {0f, 1f, 0.5f, 0f, 0f, 0f, 0f }},

                holdToFire = true,
                canPlayerShoot = true,

                enableSlash = true,
                ammoRefill = 0,
                teleport = 1
            };

            // Written out at once so later calls load this mode from the file instead of
            // rebuilding it.
            SaveModeToFile(newMode);
            return newMode;
        }
    }
}
