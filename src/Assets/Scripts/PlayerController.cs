using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    public float moveSpeed = 5f;            //Player speed
    public float fireInterval = 0.1f;       //Seconds between shots while fire is held (hold to shoot)
    public float slashRange = 2f;           //Reach of the slash in front of the player
    public int slashDamage = 10;            //Damage a slash deals to a boss
    public float teleportDistance = 5f;     //Length of a teleport jump

    // Arranged like RebindSaveSystem: Move, Aim, Fire, Melee, Teleport (enabled/disabled by EventManagerScript)
    public InputActionReference iarMove;
    public InputActionReference iarAim;
    public InputActionReference iarFire;
    public InputActionReference iarMelee;
    public InputActionReference iarTeleport;

    public Rigidbody rb;

    private BulletManager bulletManager;
    private Vector3 aimDir = Vector3.forward;   //Last non-zero aim direction, shots go this way
    private float timer;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        bulletManager = FindObjectOfType<BulletManager>();
        timer = 0;
    }

    // Subscribe while the player is out, so a dead (inactive) player does not fire, slash or teleport
    void OnEnable()
    {
        iarFire.action.started += FireHandler;
        iarMelee.action.started += MeleeHandler;
        iarTeleport.action.started += TeleportHandler;
    }

    void OnDisable()
    {
        iarFire.action.started -= FireHandler;
        iarMelee.action.started -= MeleeHandler;
        iarTeleport.action.started -= TeleportHandler;
    }

    void FixedUpdate()
    {
        Vector2 move = iarMove.action.ReadValue<Vector2>();
        rb.velocity = new Vector3(move.x * moveSpeed, rb.velocity.y, move.y * moveSpeed);
    }

    void Update()
    {
        if (EventManagerScript.isGamePaused)
        {
            return;
        }

        if (!EventManagerScript.isPlayerAlive)
        {
            DeathHandler();
            return;
        }

        Aim();

        // Hold to shoot: fire every fireInterval seconds while fire is held
        timer += Time.deltaTime;
        if (GameManager.holdToShoot && iarFire.action.IsPressed() && timer >= fireInterval)
        {
            timer = 0;
            Shoot();
        }
    }

    // Runs once per death: the player is put away until SpawnManager.PlayerRespawn activates it
    void DeathHandler()
    {
        // Counted down on every death: SpawnManager's deaths rules read the lives lost, infinite ones too
        EventManagerScript.playerLives--;
        EventManagerScript.deathCount++;
        GameManager.TriggerGameOver();
        FindObjectOfType<EventManagerScript>().RespawnPrompt();
        gameObject.SetActive(false);
    }

    void Aim()
    {
        Vector2 aim = iarAim.action.ReadValue<Vector2>();

        // Mouse gives a screen position, aim from the player's place on screen; a stick gives a direction
        if (aim.magnitude > 1)
        {
            Vector3 playerPos = Camera.main.WorldToScreenPoint(transform.position);
            aim -= new Vector2(playerPos.x, playerPos.y);
        }

        if (aim != Vector2.zero)
        {
            aimDir = new Vector3(aim.x, 0, aim.y).normalized;
            transform.rotation = Quaternion.LookRotation(aimDir);
        }
    }

    void Shoot()
    {
        if (GameManager.gameMode.canPlayerShoot)
        {
            if (GameManager.gameMode.numBullets > 0)
            {
                if (BulletManager.count == 0)
                {
                    return;
                }
                BulletManager.count--;
            }
            bulletManager.SpawnBulletFromPool(transform.position + aimDir, Quaternion.LookRotation(aimDir), "PlayerPellet");
        }
    }

    void FireHandler(InputAction.CallbackContext ctx)
    {
        if (!GameManager.holdToShoot)
        {
            Shoot();
        }
    }

    void MeleeHandler(InputAction.CallbackContext ctx)
    {
        if (GameManager.gameMode.enableSlash)
        {
            Slash(GameObject.FindGameObjectsWithTag("Enemy"));
            Slash(GameObject.FindGameObjectsWithTag("Boss"));
        }
    }

    // Kills (or damages, for a boss) the active enemies within slashRange in front of the player
    void Slash(GameObject[] enemies)
    {
        foreach (GameObject enemy in enemies)
        {
            Vector3 dir = enemy.transform.position - transform.position;
            dir.y = 0;
            if (dir.magnitude <= slashRange && Vector3.Dot(aimDir, dir) > 0)
            {
                if (enemy.tag == "Boss")
                {
                    enemy.GetComponent<EnemyBoss>().TakeDamage(slashDamage);
                }
                else
                {
                    enemy.GetComponent<EnemyScript>().isAlive = false;
                }
            }
        }
    }

    void TeleportHandler(InputAction.CallbackContext ctx)
    {
        if (GameManager.gameMode.teleport > 0)
        {
            // Mode 2: each teleport costs 5 score points
            if (GameManager.gameMode.teleport == 2)
            {
                if (EventManagerScript.score < 5)
                {
                    return;
                }
                EventManagerScript.score -= 5;
            }
            transform.position += aimDir * teleportDistance;
        }
    }
}
