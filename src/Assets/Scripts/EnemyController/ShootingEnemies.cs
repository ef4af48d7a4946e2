/*
 * Adds timed shooting to an enemy: AdditionalInitialization gets the bullet pool and maps
 * rateOfFire 0, 1 or 2 to 1, 0.3 or 0.1 seconds between shots, and ShootFunctionality, run
 * repeatedly, fires one pellet toward the target each time that interval passes.
 */
using UnityEngine;

public class ShootingEnemies : EnemyScript
{
    private float rof;

    public override void AdditionalInitialization()
    {
        bulletPool = FindObjectOfType<BulletManager>();

        switch (rateOfFire)
        {
            case 0:
                rof = 1.0f;
                break;
            case 1:
                rof = 0.3f;
                break;
            case 2:
                rof = 0.1f;
                break;
            default:
                break;

        }

    }

    public override void ShootFunctionality()
    {
        // A rateOfFire of -1 turns shooting off.
        if (rateOfFire != -1)
        {
            timer2 += Time.deltaTime;
            if (timer2 > rof)
            {
                timer2 = 0;
                Vector3 localDir = target.position - transform.position;
                // The integer Random.Range excludes 2, so x and z each shift by -1, 0 or 1.
                localDir.x += Random.Range(-1, 2);
                localDir.y = 0;
                localDir.z += Random.Range(-1, 2);
                localDir.Normalize();
                bulletPool.SpawnBulletFromPool(transform.position + localDir, Quaternion.LookRotation(localDir), "EnemyPellet");
            }
        }
        
    }
}
