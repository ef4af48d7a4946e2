using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Runs one spawn coroutine per row of the game mode's spawn rules and places the player again when
/// the respawn input fires.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public float enemySpawnInterval = 4f;

    // This reference is required to subscribe for the input message
    public InputActionReference iarRespawn;

    [Header("Player Spawn Properties")]
    public PlayerController player;
    public Transform playerSpawnPoint;

    [Header("Enemy Spawn Properties")]
    public EnemyPool enemyPool;

    public Transform[] enemySpawnPoints;

    private int numSP;

    private void Start()
    {
        // Cached once, so spawn points added or removed after Start are not picked from.
        numSP = enemySpawnPoints.Length;

        float[] curr = new float[7];
        // Each row of spawnRules holds seven values: mode bits, probability, interval, after
        // value, after style, until value, until style. The row index is also the enemy type
        // index.
        for (int i = 0; i < GameManager.gameMode.spawnRules.GetLength(0); i++)
        {
            for (int j = 0; j < 7; j++)
            {
                curr[j] = GameManager.gameMode.spawnRules[i, j];
            }
            // StartCoroutine runs the coroutine at once up to its first yield, and it copies every
            // value out of curr before that. So refilling curr for the next row does not change
            // spawners already started.
            StartCoroutine(EnemySpawnSystem(curr, i));
        }

        // Subscribe for the respawn input message (started)
        iarRespawn.action.started += PlayerSpawnHandler;
        // Enabled here because the action only raises started while it is enabled.
        iarRespawn.action.Enable();
    }

    // On destroy, clean up to prevent the your memory disaster
    void OnDestroy()
    {
        iarRespawn.action.started -= PlayerSpawnHandler;
        iarRespawn.action.Disable();
    }

    // This function is called when the input is detected (due to subscription)
    void PlayerSpawnHandler(InputAction.CallbackContext ctx)
    {
        // If not alive, respawn
        if (!EventManagerScript.isPlayerAlive && !GameManager.gameOver)
            PlayerRespawn();
    }

    public void PlayerRespawn()
    {
        //reset timescore
        EventManagerScript.timeScore = 0;
        // When the player respawns, reset health, lives and deactivates the death "particle box"
        ResetPlayerState();
        
        enemyPool.ResetGame();

        // Start at starting point, or at 0.5f y-position if no point is given
        player.transform.position = playerSpawnPoint != null ? playerSpawnPoint.position : new Vector3(0, 0.5f, 0);
    }

    // Reset parameters related to player state
    private void ResetPlayerState()
    {
        // Set player status to alive (this is usually used for the particle box)
        EventManagerScript.isPlayerAlive = true;

        // Enable the player (the death particle box disables the player when it dies)
        player.gameObject.SetActive(true);

        // Give back bullets only if the game mode has this mechanic
        if (GameManager.gameMode.numBullets > 0)
            BulletManager.count = GameManager.gameMode.numBullets;
    }

    // Enemy spawn system
    // Used to spawn an enemy_type[index] every spawnRules[2] seconds with the configured wait times, and probabilities
    IEnumerator EnemySpawnSystem(float[] spawnRules, int index)
    {
        int mode = (int)spawnRules[0];
        // Mode bits: 1 = wait for the after condition, 2 = stop at the until condition, 4 = spawn
        // by chance. For example, mode 5 waits for the after condition and then spawns with
        // probability fProb.
        bool prob = (mode & 4) == 4;

        float fProb = spawnRules[1];
        float tVal = spawnRules[2];

        float afterVal = spawnRules[3];
        float untilVal = spawnRules[5];
        
        int afterStyle = (int)spawnRules[4];
        int untilStyle = (int)spawnRules[6];

        bool after = false; //min condition variable
        bool until = true; //max condition variable

        // Begins true each tick and is ANDed with each enabled condition. With neither bit set,
        // every tick spawns.
        bool result; //result output variable - prone to unexpected behavior!
        
        while (true) {
            result = true;

            if ((mode & 1) == 1) { //after val

                after = false; //reset the checker variable based on check style
                switch (afterStyle)
                {
                    case 0: //score
                        if (EventManagerScript.score >= afterVal) {
                            after = true;
                            // Called on every tick the condition holds, not only the first time it
                            // becomes true.
                            enemyPool.RecalculateTypeMax(true, index);
                        }
                        break;
                    case 1: //deaths
                        // Deaths are the starting lives minus the remaining lives. For example, 3
                        // at start and 1 left means 2 deaths.
                        if (GameManager.gameMode.playerLives - EventManagerScript.playerLives >= afterVal) {
                            after = true;
                            enemyPool.RecalculateTypeMax(true, index);
                        }
                        break;
                    case 2: //time
                        if (EventManagerScript.timeScore >= afterVal) {
                            after = true;
                            enemyPool.RecalculateTypeMax(true, index);
                        }
                        break;
                }

                result &= after; //pass to result
            }
            if ((mode & 2) == 2) { //until val

                until = true;//reset the checker variable based on check style
                switch (untilStyle)
                {
                    case 0: //score
                        if (EventManagerScript.score >= untilVal) {
                            until = false;
                            enemyPool.RecalculateTypeMax(false, index);
                        }
                        break;
                    case 1: //deaths
                        if (GameManager.gameMode.playerLives - EventManagerScript.playerLives >= untilVal) {
                            until = false;
                            enemyPool.RecalculateTypeMax(false, index);
                        }
                        break;
                    case 2: //time
                        if (EventManagerScript.timeScore >= untilVal) {
                            until = false;
                            enemyPool.RecalculateTypeMax(false, index);
                        }
                        break;
                }

                result &= until; //pass to result
            }
            Debug.Log("(" + index + ") After: " + after.ToString() + "  Result: " + result.ToString() + "  Until: " + until.ToString());

            //Final check: see if the spawn was probabilistic, and if we meet the conditions
            if (result) { 
                if (prob) { //probabilistic
                    // The upper bound is inclusive for floats, so fProb 0 never spawns and fProb 1
                    // spawns except on the rare roll of exactly 1.
                    if (Random.Range(0f, 1f) < fProb) {
                        SpawnEnemy(index);
                    }
                }
                else {
                    SpawnEnemy(index);
                }
            }
            // Waits tVal seconds even when nothing spawned, so conditions are checked again only
            // at this interval.
            yield return new WaitForSeconds(tVal); //pause for tVal seconds
        }
    }




    // Respawns a dead enemy at a random enemy spawn point
    // Does this by changing position of the enemy, so the insides of the Enemy class
    // will need to make sure the enemy moves around if active and out of bounds
    private void SpawnEnemy(int enemyType)
    {
        // Null check - make sure there are spawn points
        if (enemySpawnPoints != null)
        {
            // A negative numEnemies means no total budget. Spawns are then capped only by the pool
            // size and by how many of this type are active now.
            if (GameManager.gameMode.numEnemies < 0)
            {
                //Count Check for max enemies
                if (EnemyPool.count < enemyPool.maxEnemies)
                {
                    if (enemyPool.countActive()[enemyType] < enemyPool.typeMax[enemyType])
                    {
                        Vector3 spawnPosition;
                        if (enemySpawnPoints.Length == 1)
                        {
                            spawnPosition = enemySpawnPoints[0].position;
                        }
                        else
                        {
                            // The integer Random.Range excludes its maximum, so any index from 0
                            // to numSP - 1 can come up.
                            spawnPosition = enemySpawnPoints[Random.Range(0, numSP)].position;
                        }
                        enemyPool.spawnAt(spawnPosition, enemyType, player.transform);
                    }
                }
            }
            else
            {
                Debug.Log("[" + enemyType + "] Spawn system Log: Level 1");
                enemyPool.countActive();
                // With a budget, typeMax is used as the number of spawns left for this type. For
                // example, a typeMax of 3 gives three spawns and then none, however many die.
                if (enemyPool.typeMax[enemyType] > 0)
                {
                    Debug.Log("[" + enemyType + "] Spawn system Log: Level 0");
                    enemyPool.typeMax[enemyType]--;
                    Vector3 spawnPosition;
                    if (enemySpawnPoints.Length == 1)
                    {
                        spawnPosition = enemySpawnPoints[0].position;
                    }
                    else
                    {
                        spawnPosition = enemySpawnPoints[Random.Range(0, numSP)].position;
                    }

                    enemyPool.spawnAt(spawnPosition, enemyType, player.transform);
                }
            }
        }
    }
}
