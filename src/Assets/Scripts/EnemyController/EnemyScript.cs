/*
 * Drives one enemy each frame. Start picks a move speed from speedCategory, finds the player, the
 * tagged waypoints and the shared effect, sound and bullet pools, then calls the
 * AdditionalInitialization hook. While the player lives, FixedUpdate steers through Navigation by
 * pushing the Rigidbody along the NavMeshAgent's desired velocity, and Update runs the
 * ShootFunctionality hook. Collisions and triggers only clear isAlive or the player's alive flag.
 * The death work (ammo refill, score, pool counts, win check, effects and deactivation) happens on
 * the next Update in DeathHandler. Subclasses override the virtual hooks to add shooting and extra
 * motion.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// When designing a scene, make sure to check the layer(s) used by enemies.  The layer(s) used by the enemies should be ignored by the enemy death tracks.
/// </summary>
public class EnemyScript : MonoBehaviour
{
    public Transform target;           // Player position
    public bool isAlive;               // State of the enemy

    protected float moveSpeed = 1f;           // Enemy speed
    protected float stoppingDistance = 5f;    // Distance from player where enemy stops following
    protected float origMoveSpeed;
    public Rigidbody rb;

    private Vector3 targetDir;           // Direction player is from enemy
    public NavMeshAgent agent;
    private Vector3[] waypoints;
    private Vector3 currentWaypoint;
    private Vector3 dv;
    protected float timer;
    protected float timer2;
    protected float timer3;

    public int navigationType;
    public int playerCollideBehavior;
    public int rateOfFire;
    public int speedCategory;

    protected ParticleFxPool fxPool;
    protected SoundFxPool soundPool;
    protected BulletManager bulletPool;


    void Start()
    {
        isAlive = true;

        // Categories 0 to 3 give speeds 0.1, 0.3, 0.6 and 0.8; any other value keeps the field
        // default of 1.
        switch (speedCategory)
        {
            case 0:
                moveSpeed = 0.1f;
                break;
            case 1:
                moveSpeed = 0.3f;
                break;
            case 2:
                moveSpeed = 0.6f;
                break;
            case 3:
                moveSpeed = 0.8f;
                break;
            default:
                break;
        }
        
        rb = GetComponent<Rigidbody>();
        agent = GetComponent<NavMeshAgent>();
        timer = 0;
        timer2 = 0;
        timer3 = 0;
        

        PlayerController player = FindObjectOfType<PlayerController>();
        if (player != null)
        {
            target = player.transform;
        }

        // Waypoint positions are copied once here; the first one found becomes the agent's initial
        // destination, and MoveAwayFromPlayer chooses among them later.
        GameObject[] wps = GameObject.FindGameObjectsWithTag("Waypoint");
        if (wps != null && wps.Length > 0)
        {
            waypoints = new Vector3[wps.GetLength(0)];
            for (int i = 0; i < wps.GetLength(0); i++)
            {
                waypoints[i] = wps[i].transform.position;
            }
            currentWaypoint = waypoints[0];
            if (agent != null)
            {
                agent.SetDestination(currentWaypoint);
            }
            
        }
        
        fxPool = FindObjectOfType<ParticleFxPool>();
        soundPool = FindObjectOfType<SoundFxPool>();
        bulletPool = FindObjectOfType<BulletManager>();
        // Recorded after the speed category is applied, so origMoveSpeed holds the category speed,
        // not the field default.
        origMoveSpeed = moveSpeed;


        // Runs last so that overrides can use agent, rb, target and the pools, which are set
        // above.
        AdditionalInitialization();
    }

    void FixedUpdate()
    {
        if (EventManagerScript.isPlayerAlive)
        {
            Navigation(navigationType);
        }
    }

    void Update()
    {
        if (EventManagerScript.isPlayerAlive)
        {
            ShootFunctionality();
        }
        
        // Called even while the player is dead, so enemies killed after the player's death are
        // still removed.
        DeathHandler();
    }
    
    public virtual void DeathHandler()
    {
        if (!isAlive)
        {
            // Mode 1 returns one bullet per kill, and mode 2 returns one with a 50% chance, but
            // only while BulletManager.count is below numBullets; with numBullets 6 and count 6,
            // nothing is added.
            if (GameManager.gameMode.ammoRefill > 0 && GameManager.gameMode.numBullets > 0 && BulletManager.count < GameManager.gameMode.numBullets)
            {
                if (GameManager.gameMode.ammoRefill == 1)
                {
                    BulletManager.count++;
                }
                else if (GameManager.gameMode.ammoRefill == 2)
                {
                    if (Random.Range(0.0f, 1.0f) > 0.5f)
                    {
                        BulletManager.count++;
                    }
                }
            }
            if (EventManagerScript.isPlayerAlive) 
            { 
                EventManagerScript.score++; 
            }

            // activeCount is lowered before TriggerWin so the last kill can see it reach zero;
            // EnemyPool.count itself only drops when numEnemies is negative.
            if (EnemyPool.count > 0)
            {
                EnemyPool.activeCount--;

                GameManager.TriggerWin();

                if (GameManager.gameMode.numEnemies < 0)
                {
                    EnemyPool.count--;
                }
            }
            
            fxPool.triggerFX(this.transform.position, 0);
            soundPool.triggerFX(this.transform.position, 0);

            // Deactivating stops Update, so this block runs once per death until the object is
            // enabled again.
            this.gameObject.SetActive(false);
        }
    }

    public virtual void ShootFunctionality()
    {
        
    }

    /// <summary>
    /// The index comes from navigationType: 0 chases the player, 1 flees, and any other value
    /// applies no movement force. NavigationExtras runs in every case.
    /// </summary>
    public virtual void Navigation(int index = 0)
    {
        switch (index)
        {
            case 0:
                MoveTowardPlayer();
                break;
            case 1:
                MoveAwayFromPlayer();
                break;
            default:
                break;
        }
        NavigationExtras();
    }

    public void MoveTowardPlayer()
    {
        // The agent's path is re-requested only once per second, counted in timer3, but force is
        // applied every physics step; the agent supplies the direction and moveSpeed the
        // acceleration.
        if (EventManagerScript.isPlayerAlive && target.gameObject.activeSelf)
        {
            timer3 += Time.deltaTime;
            if (timer3 >= 1f)
            {
                timer3 = 0;
                agent.SetDestination(target.position);
            }
            targetDir = target.position - transform.position;
            dv = (agent.desiredVelocity.normalized * moveSpeed);
            // Beyond stoppingDistance the enemy always pushes. Within it, the enemy keeps pushing
            // only if a ray toward the player first hits something not tagged Player, so it stops
            // once it has a clear line to the player. If the ray hits nothing, no force is
            // applied.
            if (targetDir.magnitude > stoppingDistance)
            {
                rb.AddForce(dv, ForceMode.Acceleration);
            }
            else
            {
                RaycastHit hit;
                if (Physics.Raycast(transform.position, targetDir, out hit))
                {
                    if (hit.collider.tag != "Player")
                    {
                        rb.AddForce(dv, ForceMode.Acceleration);
                    }
                }
            }
        }
    }

    public void MoveAwayFromPlayer()
    {
        if (EventManagerScript.isPlayerAlive)
        {
            targetDir = target.position - transform.position;

            // Fleeing happens only within 20 units of the player; farther away, no force is
            // applied at all.
            if (targetDir.magnitude < 20.0f)
            {
                timer += Time.deltaTime;
                if (timer > 0.3f)
                {
                    timer = 0;
                    // Every 0.3 s, a waypoint replaces the current one if it points more away from
                    // the player (a smaller dot product) and is also farther from the enemy.
                    // Because currentWaypoint updates inside the loop, later waypoints are
                    // compared against the latest pick.
                    foreach (Vector3 wp in waypoints)
                    {
                        if (wp != currentWaypoint) // If the waypoint isn't the same as the current waypoint
                        {
                            float angleA = Vector3.Dot(targetDir.normalized, (currentWaypoint - transform.position).normalized);
                            float angleB = Vector3.Dot(targetDir.normalized, (wp - transform.position).normalized);
                            if (angleB < angleA)
                            {
                                if ((currentWaypoint - transform.position).magnitude < (wp - transform.position).magnitude)
                                {
                                    currentWaypoint = wp;
                                }
                            }
                        }
                    }
                    agent.SetDestination(currentWaypoint);
                }
                dv = (agent.desiredVelocity.normalized * moveSpeed);
                rb.AddForce(dv, ForceMode.Acceleration);
            }
        }
    }

    public virtual void AdditionalInitialization()
    {

    }
    public virtual void NavigationExtras()
    {

    }
    public virtual void ResetState()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Death")
        {
            // Bosses take 10 damage from a Death trigger instead of dying outright.
            if (this.tag == "Boss")
            {
                GetComponent<EnemyBoss>().TakeDamage(10);
                fxPool.triggerFX(this.transform.position, 1);
            }
            else
            {
                isAlive = false;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Player")
        {
            // 0 ignores the player, 1 kills this enemy, 2 kills the player, and 3 kills both.
            switch (playerCollideBehavior)
            {
                case 0:
                    // Nothing
                    break;
                case 1:
                    isAlive = false;
                    break;
                case 2:
                    EventManagerScript.isPlayerAlive = false;
                    break;
                case 3:
                    isAlive = false;
                    EventManagerScript.isPlayerAlive = false;
                    break;
                default:
                    break;
            }
        }
        if (collision.collider.tag == "Death")
        {
            isAlive = false;
        }
        
    }

    /// <summary>
    /// Waits one frame before letting the agent drive the transform position again.
    /// </summary>
    protected IEnumerator ResetNavAgentParams()
    {
        yield return null;
        agent.updatePosition = true;
    }
}
