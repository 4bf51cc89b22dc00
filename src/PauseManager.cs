/*
 * Escape toggles a pause screen, but only while the player's hp is above 0. Showing the screen
 * sets Time.timeScale to 0 and frees the cursor. Hiding it restores time and locks the cursor
 * again. ResumeTime applies the unpaused settings but leaves pauseScreen's active flag as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour
{
    [SerializeField] GameObject pauseScreen;
    [SerializeField] PlayerManager manager;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && manager.hp > 0)
        {
            pauseScreen.SetActive(!pauseScreen.activeSelf);
            if (pauseScreen.activeSelf)
            {
                Time.timeScale = 0;
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            else
            {
                Time.timeScale = 1;
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
    }

    public void ResumeTime()
    {
        Time.timeScale = 1;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
