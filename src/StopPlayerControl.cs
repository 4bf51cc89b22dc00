/*
 * Freezes and then restores the player for an intro that runs once. OnDestroy sets PlayedIntro to
 * 1, so any destruction of this object marks the intro as played, including RestartPlayer. When
 * the flag is already 1, Awake destroys the object.
 */
using UnityEngine;

public class StopPlayerControl : MonoBehaviour
{
    [SerializeField] private PlayerManager manager;
    [SerializeField] private PlayerMovementController controller;

    private void Awake()
    {
        if(PlayerPrefs.GetInt("PlayedIntro",0) == 1)
        {
            Debug.Log("Destroy");
            Destroy(gameObject);
        }
    }

    public void StopPlayer()
    {

        manager.enabled = false;
        controller.enabled = false;
    }

    public void RestartPlayer()
    {
        manager.enabled = true;
        controller.enabled = true;
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        PlayerPrefs.SetInt("PlayedIntro", 1);
    }
}
