using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Round-robin pools of explosion effects. Requests are queued and played one per frame.
/// </summary>
public class ParticleFxPool : MonoBehaviour
{
    public ParticleSystem explosionFxPrefab;          //Prefab for enemy explosion effect
    public int maxExplosionFx = 3;                    //Amount of active explosion particles allowed at a time
    public ParticleSystem bulletExplosionFxPrefab;    //Prefab for player's bullets explosion effect
    public int maxBulletExplosionFx = 3;              //Amount of active bullet explosion particles allowed at a time
    private int trigger;                              //Created to read and execute more than one spawn calls at a frame
    private Queue<int> index = new Queue<int>();                     //Effect prefab index, one a spawn call
    private Queue<Vector3> positionToSpawn = new Queue<Vector3>();   //Spawn position, one a spawn call
    Queue<ParticleSystem> explosionFxQueue;           //Queues storing prefabs
    Queue<ParticleSystem> bulletExplosionFxQueue;     //Queues storing prefabs

    void Start()
    {
        trigger = 0;
        explosionFxQueue = new Queue<ParticleSystem>();
        bulletExplosionFxQueue = new Queue<ParticleSystem>();
        for (int i=0; i< maxExplosionFx; i++)
        {
            ParticleSystem fx = Instantiate(explosionFxPrefab, Vector3.zero, Quaternion.identity, transform);
            explosionFxQueue.Enqueue(fx);
        }

        for (int i = 0; i < maxBulletExplosionFx; i++)
        {
            ParticleSystem fx = Instantiate(bulletExplosionFxPrefab, Vector3.zero, Quaternion.identity, transform);
            bulletExplosionFxQueue.Enqueue(fx);
        }


        
    }

    void Update()
    {
        // Only one request is handled per Update, so several requested in one frame play over the
        // following frames.
        if (trigger > 0)
        {
            SpawnPaticleFx(positionToSpawn.Dequeue(), index.Dequeue());
            trigger--;
        }
        else if (trigger < 0)
            trigger = 0;
    }

    public void triggerFX(Vector3 pos, int i)
    {
        // trigger always equals the length of both queues, which are filled and drained together.
        trigger++;
        positionToSpawn.Enqueue(pos);
        index.Enqueue(i);
    }

    private void SpawnPaticleFx(Vector3 pos, int index)
    {
        // An index other than 0 or 1 consumes the request without playing anything.
        switch (index)
        {
            case 0:
                ParticleSystem fx;
                // Takes the instance used longest ago, whether or not it has finished. The pool
                // size must be at least 1 or Dequeue throws.
                fx = explosionFxQueue.Dequeue();
                fx.transform.position = pos;
                fx.Play();
                explosionFxQueue.Enqueue(fx);
                break;

            case 1:
                ParticleSystem objectToSpawn;
                objectToSpawn = bulletExplosionFxQueue.Dequeue();
                objectToSpawn.transform.position = pos;
                objectToSpawn.Play();
                bulletExplosionFxQueue.Enqueue(objectToSpawn);
                break;
		}
    }
}
