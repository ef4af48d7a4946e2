/*
 * Keeps a fixed pool of bullets. Start instantiates maxBullets inactive copies of bulletPrefab
 * under this object, and SpawnBulletFromPool reuses the first inactive one it meets, then places,
 * tags and launches it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    public BulletScript bulletPrefab;     //Prefab of the bullet
    public int maxBullets = 30;           //Amount of bullets in the pool
    public static int count;              //Count of how many bullets the player has left
    private Queue<BulletScript> bulletQueue = new Queue<BulletScript>();

    void Start()
    {
        // count is static, so when numBullets is 0 or less it keeps its previous value.
        if (GameManager.gameMode.numBullets > 0)
        {
            count = GameManager.gameMode.numBullets;
        }

        for (int i = 0; i < maxBullets; i++)
        {
            BulletScript bullet = Instantiate(bulletPrefab, Vector3.zero, Quaternion.identity, transform);
            bullet.gameObject.SetActive(false);
            bulletQueue.Enqueue(bullet);
        }
    }

    public void SpawnBulletFromPool(Vector3 position, Quaternion rotation, string tag)
    {
        // Each bullet is dequeued and requeued whether used or not, so one pass checks the whole
        // pool; if every bullet is active, nothing spawns.
        for (int i = 0; i < maxBullets; i++)
        {
            BulletScript bullet = bulletQueue.Dequeue();
            bulletQueue.Enqueue(bullet);
            if (bullet.gameObject.activeSelf)
            {
                continue;
            }

            bullet.transform.position = position;
            bullet.transform.rotation = rotation;
            bullet.gameObject.tag = tag;    //PlayerPellet or EnemyPellet
            bullet.gameObject.SetActive(true);
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bullet.bulletSpeed;
            bullet.timer = 0;
            return;
        }
    }
}
