/*
 * Melee hitbox that parries HomingShot projectiles or strikes living enemies; its collider is
 * switched off after the first hit or when the 0.2-second window from activateTimer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeleeSendBack : MonoBehaviour
{
    [SerializeField]
    private PlayerManager manager;

    [SerializeField]
    private GameObject whiteScreenDisplay;

    public Collider collider;

    float timer = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // timer stays at or below zero between swings, so the collider is turned off every frame
        // until activateTimer opens a new window.
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            collider.enabled = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        HomingShot shot = other.GetComponent<HomingShot>();
        if(shot != null)
        {
            shot.sendBack(Camera.main.transform.position);
            timer = 0;
            manager.shakyCam(0.2f, 10);
            // A parry refills the player's hp to 100 and pauses the game for 0.35 real seconds
            // with a white flash.
            manager.hp = 100;
            collider.enabled = false;
            StartCoroutine(Parry());
        }
        else
        {
            EnemyManager enemy = other.GetComponentInParent<EnemyManager>();
            if(enemy != null)
            {
                if(enemy.GetHp() > 0)
                {
                    // This local shadows the PlayerManager field, hence this.manager below; a
                    // strike scores 60 with the Critical and Melee labels.
                    BodyPartManager manager = other.GetComponent<BodyPartManager>();
                    if (manager != null)
                    {
                        int Score = 0;
                        List<string> hitpoints = new List<string>();
                        hitpoints.Add(" +Critical\n");
                        Score += 20;

                        hitpoints.Add("Melee\n");
                        Score += 40;
                        manager.TakeDamage(this.manager.meleeDamage, transform.forward * 1000, hitpoints, Score);
                    }
                    // The shake and window close happen even when the struck collider has no
                    // BodyPartManager.
                    this.manager.shakyCam(0.2f, 10);
                    timer = 0;
                    collider.enabled = false;
                }
            }
        }
    }

    public void activateTimer()
    {
        timer = 0.2f;
    }


    IEnumerator FreezeTime()
    {
        Time.timeScale = 0.0f;

        while (Time.timeScale < 1)
        {
            yield return new WaitForEndOfFrame();
            Time.timeScale += Time.unscaledDeltaTime;
        }
        Time.timeScale = 1;
    }

    IEnumerator Parry()
    {
        Time.timeScale = 0;
        whiteScreenDisplay.SetActive(true);
        // A realtime wait is used because a scaled wait would never end with timeScale at zero.
        yield return new WaitForSecondsRealtime(0.35f);
        whiteScreenDisplay.SetActive(false);
        Time.timeScale = 1;
    }
}
