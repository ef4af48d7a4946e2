/*
 * Retires a projectile after lifetime seconds and resolves its trigger hits by tag. Walls just
 * stop it, player pellets kill enemies or damage the boss, and enemy pellets mark the player dead.
 * Player pellets meeting enemy pellets, and any pellet meeting "Death" or "Breakable" objects,
 * play particle and sound effects from pools found at Start.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    //initialize object
    //Purpose of this is more or less move the bullet and set it free from the view and disinfrigate it
    public float bulletSpeed;
    public float timer =0;
    public float lifetime;
    public ParticleFxPool fxPool;
    public SoundFxPool soundPool;
    public Rigidbody rb;

    private void Start()
    {
        timer = 0;
        fxPool=FindObjectOfType<ParticleFxPool>();
        soundPool = FindObjectOfType<SoundFxPool>();
        rb=GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (timer < lifetime)
        {
            timer += Time.deltaTime;
            return;
        }
        // Start does not run again when the object is re-enabled, so resetting here lets a reused
        // bullet live a full lifetime.
        timer = 0;
        gameObject.SetActive(false);

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Wall") gameObject.SetActive(false);
        else if ((other.tag == "EnemyPellet" && gameObject.tag=="PlayerPellet")|| other.tag=="Death" || other.tag=="Breakable")
        {
            fxPool.triggerFX(transform.position, 1);
            // "Death" objects stay active, and every other object in this branch is disabled along
            // with the bullet.
            if(other.tag !="Death") other.gameObject.SetActive(false);
            gameObject.SetActive(false);
            soundPool.triggerFX(transform.position, 1);
        }
        else if(other.tag=="Player" && gameObject.tag == "EnemyPellet")
        {
            EventManagerScript.isPlayerAlive = false;
            gameObject.SetActive(false);
        }
        else if(other.tag =="Enemy" && gameObject.tag == "PlayerPellet")
        {
            other.GetComponent<EnemyScript>().isAlive=false;
            gameObject.SetActive(false);
        }
        else if(other.tag == "Boss" && gameObject.tag == "PlayerPellet")
        {
            other.GetComponent<EnemyBoss>().TakeDamage(4);
            fxPool.triggerFX(transform.position, 1);
            gameObject.SetActive(false);
        }
    }
}
