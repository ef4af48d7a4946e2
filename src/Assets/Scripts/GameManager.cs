/*
 * Holds the active GameMode and the game-state flags as statics shared by the whole scene. Start
 * loads gameMode either from a default mode chosen in the inspector, when editorSettings is set,
 * or from the SaveSystem's current mode, then resets the flags. TriggerGameOver and TriggerWin set
 * their flags only when the mode has positive playerLives or numEnemies respectively.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public bool editorSettings;
    public static GameMode gameMode;
    public bool winTest;
    public static bool holdToShoot;
    public static bool softDeath;
    public static bool gameOver;
    public static bool winCondition;

    public selectGameMode gameModeSelector;
    private SaveSystem saveSystem;

    private void Start()
    {
        saveSystem = FindObjectOfType<SaveSystem>();

        if (editorSettings)
        {
            switch (gameModeSelector) {
                case selectGameMode.none:
                    gameMode = saveSystem.LoadDefaultMode(0);
                    break;
                default:
                    // Enum values are offset by one because none is 0 and also loads mode 0; for
                    // example, nineLives (2) loads default mode 1.
                    gameMode = saveSystem.LoadDefaultMode((int)gameModeSelector - 1);
                    break;
            }
        }

        else
        {
            gameMode = saveSystem.currentGameMode;
        }
        Debug.Log(gameMode.name + ", From GameManager ;)");

        softDeath = false;
        winCondition = false;
        gameOver = false;
        holdToShoot = gameMode.holdToFire;
    }

    public static void TriggerGameOver()
    {
        if (gameMode.playerLives > 0)
        {
            if (EventManagerScript.playerLives == 0)
            {
                gameOver = true;
            }
        }
    }

    public static void TriggerWin()
    {
        if (gameMode.numEnemies > 0)
        {
            // Requires both no active enemies and EnemyPool.count equal to numEnemies.
            if (EnemyPool.activeCount == 0 && EnemyPool.count == gameMode.numEnemies)
            {
                winCondition = true;
            }
        }
    }

    public enum selectGameMode
    {
        none,
        oneShot,
        nineLives,
        sevenRounds,
        catMode,
        loneWolf,
        zombies,
        wickMode,
    }
}

[System.Serializable]
public class GameMode
{
    public string name;
    public string description;
    public int playerLives;
    public int numEnemies;
    public int numBullets;
    public int ammoRefill;
    public int teleport;
    public int powers;
    public int specialMode;
    public int colorPref;
    public int[,] enemyTypes;
    public float[,] spawnRules;
    public bool canPlayerShoot;
    public bool enableSlash;
    public bool holdToFire;

    
}
