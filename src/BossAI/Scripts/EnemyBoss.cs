/*
 * An enemy with hit points, a floating health bar and a dash. AdditionalInitialization makes a
 * hidden bar under the first Canvas found; TakeDamage shrinks it and shows it briefly, while
 * DeathHandler keeps it above the boss on screen and, at zero hit points, adds score, updates the
 * pool counts and triggers the win. NavigationExtras speeds the boss up as it weakens and dashes
 * at a visible nearby target about once a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class EnemyBoss : EnemyScript
{
    // Additional Public Inits
    public int hitPoints =100;
    public GameObject healthBarPrefab;
    Canvas CanvasMain;
    Image healthUI, healthBar;
    public ParticleSystem psDash;

    float t;

    Coroutine c;
    public override void AdditionalInitialization()
    {
        CanvasMain = GameObject.FindObjectOfType<Canvas>();
        healthUI = Instantiate(healthBarPrefab, CanvasMain.transform).GetComponent<Image>();
        healthBar = healthUI.transform.GetChild(0).GetComponent<Image>();
        healthUI.gameObject.SetActive(false);
    }

    public override void DeathHandler()
    {
        if (healthUI.gameObject.activeSelf)
        {
            healthUI.rectTransform.position = Camera.main.WorldToScreenPoint(this.transform.position)+new Vector3(0,30,0);
        }
        if (hitPoints <= 0)
        {
            hitPoints = 0;
            isAlive = false;
        }

        if (!isAlive)
        {
            if (EventManagerScript.isPlayerAlive)
            {
                EventManagerScript.score += 50;
            }
            if (EnemyPool.count > 0)
            {
                EnemyPool.activeCount--;
                if (GameManager.gameMode.numEnemies<0) { EnemyPool.count--; }
            }
            GameManager.TriggerWin();
            fxPool.triggerFX(transform.position, 0);
            soundPool.triggerFX(transform.position, 0);
            healthUI.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    public override void NavigationExtras()
    {
        // At 100 hit points the bonus is 0.5/1 = 0.5, at 50 it is 0.5/0.5 = 1, and from 30 down
        // the clamp holds it at 0.5/0.3 ≈ 1.67.
        moveSpeed = origMoveSpeed + 0.5f/(Mathf.Clamp(hitPoints*0.01f,0.3f,1f));
        t += Time.deltaTime;
        if (t > 1f)
        {
            t = 0;
            Vector3 dist = target.position - this.transform.position;
            // The dash needs the target within 8 units, checked on squared distances, and the
            // ray's first hit tagged Player, so cover blocks it; the impulse grows with distance.
            if (dist.sqrMagnitude < 8*8)
            {
                

                RaycastHit hit;
                if ((Physics.Raycast(this.transform.position, target.position - this.transform.position, out hit)))
                {
                    
                    if (hit.collider.tag == "Player")
                    {
                        psDash.Play();
                        rb.AddForce(target.position - this.transform.position, ForceMode.Impulse);
                    }
                }
            }
        }
        
        
    }

    public void TakeDamage(int damage)
    {
        if (hitPoints > damage)
        {
            hitPoints -= damage;
        }
        else
        {
            hitPoints = 0;
        }

        // Width is half the hit points, so 100 gives 50 units and 0 an empty bar.
        healthBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,hitPoints*0.5f);

        // Restarting the coroutine keeps the bar visible for 1.3 seconds after the latest hit.
        if(c != null)
        {
            StopCoroutine(c);
        }
        c = StartCoroutine(HealthBarVisibility());
           
       
    }

    public override void ResetState()
    {
        hitPoints = 100;
        if (healthUI != null) healthUI.gameObject.SetActive(false);
    }

    IEnumerator HealthBarVisibility()
    {
        healthUI.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.3f);
        healthUI.gameObject.SetActive(false);
    }
}
