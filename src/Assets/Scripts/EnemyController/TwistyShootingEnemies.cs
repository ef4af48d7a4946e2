/*
 * An enemy that spins ten degrees about the vertical axis every physics step and fires a pellet
 * from the shared bullet pool along its current facing, at an interval set by rateOfFire.
 */
using UnityEngine;

public class TwistyShootingEnemies : EnemyScript
{
    private float rof;

    public override void AdditionalInitialization()
    {
        if (agent != null)
        {
            agent.updateRotation = false;
        }

        bulletPool = FindObjectOfType<BulletManager>();

        // Rates 0, 1 and 2 mean 1, 0.3 and 0.1 seconds between shots. -1 disables firing, and any
        // other value leaves rof at 0, so a shot goes out every frame.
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
        if (rateOfFire != -1)
        {
            timer2 += Time.deltaTime;
            if (timer2 > rof)
            {
                timer2 = 0;
                Vector3 localDir = target.position - transform.position;
                localDir.y = 0;
                localDir.Normalize();
                bulletPool.SpawnBulletFromPool(transform.position + transform.forward, Quaternion.LookRotation(transform.forward), "EnemyPellet");
            }
        }
    }

    public override void NavigationExtras()
    {
        transform.Rotate(Vector3.up, 10.0f);
    }
}
