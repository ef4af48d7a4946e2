/*
 * Builds one pool of ready-made, inactive enemies for each row of the current game mode's
 * enemyTypes table and spawns by reactivating them. Start sizes the pools and per-type limits from
 * GameManager.gameMode. spawnAt rotates a type's queue to reuse an inactive instance, and
 * ResetGame deactivates them all. The static counters are shared across instances and reset in
 * Start and ResetGame. RecalculateTypeMax rebalances typeMax in modes with a negative numEnemies.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyPool : MonoBehaviour
{
    public EnemyScript[] enemyPrefabs;    //Prefabs of all the enemytypes
    public int maxEnemies = 5;            
    /// <summary>
    /// One queue per enemyTypes row, picked by the type passed to spawnAt; instances are only
    /// rotated to the back, never removed.
    /// </summary>
    private List<Queue<EnemyScript>> queueList = new List<Queue<EnemyScript>>();
    public int[] typeMax;                 //Count of how many enemies of each enemy type is alive at a time 
    public int[] fullTypeMax;             //Count of maximum alive enemies of each enemy type
    public static int count;              //Count of how many enemies have been spawned
    public static int activeCount;        //Count of how many total enemies are alive, (at a time)
    public Transform defaultEnemyTarget;

    void Start()
    {
        // A positive numEnemies is an exact count. Negative values pick a preset size, and zero or
        // an unlisted value keeps the Inspector's maxEnemies.
        if (GameManager.gameMode.numEnemies > 0)
        {
            count = 0;
            activeCount = 0;
            maxEnemies = GameManager.gameMode.numEnemies;
        }
            

        else
        {
            count = 0;
            activeCount = 0;
            switch (GameManager.gameMode.numEnemies)
            {
                case -1:
                    maxEnemies = 7;
                    break;

                case -2:
                    maxEnemies = 20;
                    break;

                case -3:
                    maxEnemies = 80;
                    break;

                case -4:
                    maxEnemies = 140;
                    break;

                default:
                    break;
            }
        }
        
        typeMax = new int[GameManager.gameMode.enemyTypes.GetLength(0)];
        fullTypeMax = new int[GameManager.gameMode.enemyTypes.GetLength(0)];
        for (int i = 0; i < GameManager.gameMode.enemyTypes.GetLength(0); i++)
        {
            queueList.Add(new Queue<EnemyScript>());
            // In preset modes column 5 is a percentage of maxEnemies, truncated: 33 with
            // maxEnemies 20 gives (int)6.6 = 6.
            if (GameManager.gameMode.numEnemies < 0)
                fullTypeMax[i] = (int)(maxEnemies * GameManager.gameMode.enemyTypes[i, 5] * 0.01f);
            else
                fullTypeMax[i] = GameManager.gameMode.enemyTypes[i, 5];
            
            
            // Exact-count modes build only the type's own count, while other modes build
            // maxEnemies instances of every type.
            for (int j = (GameManager.gameMode.numEnemies > 0) ? fullTypeMax[i] : maxEnemies; j > 0; j--)
            {
                // Columns 0 to 4 of the row choose the prefab and set its behaviour fields.
                EnemyScript selectedPrefab = Instantiate(enemyPrefabs[GameManager.gameMode.enemyTypes[i, 0]], Vector3.zero, Quaternion.identity, transform);
                selectedPrefab.gameObject.SetActive(false);
                selectedPrefab.target = defaultEnemyTarget;
                selectedPrefab.navigationType = GameManager.gameMode.enemyTypes[i, 1];
                selectedPrefab.playerCollideBehavior = GameManager.gameMode.enemyTypes[i, 2];
                selectedPrefab.rateOfFire = GameManager.gameMode.enemyTypes[i, 3];
                selectedPrefab.speedCategory = GameManager.gameMode.enemyTypes[i, 4];
                queueList[i].Enqueue(selectedPrefab);
                
            }
        }
        fullTypeMax.CopyTo(typeMax, 0);
    }

    public void spawnAt(Vector3 pos, int type, Transform target = null){
        // At most maxEnemies tries. Active instances go back to the end of the queue, and the
        // first inactive one is used. If none turns up, nothing spawns and the counters stay
        // unchanged. typeMax is not checked here.
        for (int i=0; i<maxEnemies; i++){
            EnemyScript enemy = queueList[type].Dequeue();
            if (enemy.gameObject.activeSelf)
            {
                queueList[type].Enqueue(enemy);
                continue;
            }

            enemy.gameObject.SetActive(true);
            enemy.isAlive = true;
            enemy.ResetState();
            enemy.transform.position = pos;
            if (target != null)
                enemy.target = target;
            queueList[type].Enqueue(enemy);
            count++;
            activeCount++;
            return;
        }
    }

    public void ResetGame()
    {
        // Deactivating every instance frees them all for spawnAt, and typeMax returns to its Start
        // values.
        count = 0; activeCount = count;
        foreach (Queue<EnemyScript> queue in queueList)
        {
            foreach (EnemyScript prefab in queue)
            {
                if (prefab.gameObject.activeSelf)
                    prefab.gameObject.SetActive(false);
            }
        }
        fullTypeMax.CopyTo(typeMax, 0);
    }

    public int[] countActive()
    {
        int[] count = new int[GameManager.gameMode.enemyTypes.GetLength(0)];
        for (int i = 0; i < GameManager.gameMode.enemyTypes.GetLength(0); i++)
        {
            count[i] = 0;
            foreach (EnemyScript prefab in queueList[i])
            {
                if (prefab.gameObject.activeSelf)
                    count[i]++;
            }
        }

        return count;

    }

    public void RecalculateTypeMax(bool add, int index)
    {
        // In exact-count modes typeMax keeps its Start values.
        if (GameManager.gameMode.numEnemies < 0)
        {
            if (!add)
            {
                // A removed type's share is split among the others in proportion to their shares,
                // truncated: maxEnemies 20 and {6,6,6}, removing 0, gives {0,10,10}. If no other
                // share is left, all become 0.
                if (typeMax[index] != 0)
                {
                    int[] copy = new int[typeMax.Length];
                    typeMax.CopyTo(copy, 0);
                    copy[index] = 0;
                    int sum = 0;
                    for (int i = 0; i < copy.Length; i++)
                    {
                        if (copy[i] != 0)
                            sum += copy[i];
                    }
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy[i] = sum == 0 ? 0 : (int)(maxEnemies * (float)copy[i] / sum);
                    }
                    copy.CopyTo(typeMax, 0);
                }
            }
            else
            {
                // A zeroed type gets back its full share, and the others shrink to the rest:
                // maxEnemies 20, fullTypeMax[0] 5 and {0,10,10} give ratio 0.75 and {5,7,7}.
                if (typeMax[index] == 0)
                {
                    int[] copy = new int[typeMax.Length];
                    typeMax.CopyTo(copy, 0);
                    int sum = 0;
                    for (int i = 0; i < copy.Length; i++)
                    {
                        if (copy[i] != 0 || i != index)
                            sum += copy[i];
                    }

                    float ratio = 1.0f - (float)fullTypeMax[index] / maxEnemies;
                    for (int i = 0; i < copy.Length; i++)
                    {
                        if (i != index)
                        {
                            copy[i] = sum == 0 ? 0 : (int)(ratio * maxEnemies * copy[i] / sum);
                        }
                            
                    }
                    copy[index] = fullTypeMax[index];
                    copy.CopyTo(typeMax, 0);
                }
                
            }
        }
    }
}
