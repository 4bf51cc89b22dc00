/*
 * Handles scene changes, menu buttons and resetting saved settings. Each of the three loading
 * paths first restores normal time. It then destroys the PlayerManager when heading to build index
 * 0, or resets its values otherwise, and only after that loads the scene. DeletePlayerPrefs wipes
 * saved progress but keeps the audio, sensitivity and intro settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class SceneChanger : MonoBehaviour
{
    [SerializeField] private int toload;
    [SerializeField] private PlayerManager player;
    private void Start()
    {
        // Falls back to any PlayerManager in the scene when none is assigned.
        if(player==null)
            player = FindObjectOfType<PlayerManager>();
    }

    public void ChangeScene(int sceneID)
    {
        Time.timeScale = 1;
        if(sceneID == 0 && player != null)
        {
            Destroy(player.gameObject);
        }
        else if(player != null)
        {
            player.ResetValues();
        }
        SceneManager.LoadScene(sceneID);
    }
    public void LoadNextScene()
    {
        Time.timeScale = 1;
        if (toload == 0 && player != null)
        {
            Destroy(player.gameObject);
        }
        else if (player != null)
        {
            player.ResetValues();
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void EndApp()
    {
        Application.Quit();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            Time.timeScale = 1;
            if (toload == 0 && player != null)
            {
                Destroy(player.gameObject);
            }
            else if (player != null)
            {
                player.ResetValues();
            }
            SceneManager.LoadScene(toload);
        }
    }

    public void DeletePlayerPrefs()
    {
        // Reads the values to keep before DeleteAll erases every key, then writes them back.
        float master = PlayerPrefs.GetFloat("MasterSound", 100);
        // Music defaults to 60, as in VolumeManager.
        float music = PlayerPrefs.GetFloat("MusicSound", 60);
        float fx = PlayerPrefs.GetFloat("FxSound", 100);
        float sensi = PlayerPrefs.GetFloat("Mouse Sensi", 100);
        int played = PlayerPrefs.GetInt("PlayedIntro",0);


        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("PlayedIntro", played);
        PlayerPrefs.SetFloat("MasterSound", master);
        PlayerPrefs.SetFloat("MusicSound", music);
        PlayerPrefs.SetFloat("FxSound", fx);
        PlayerPrefs.SetFloat("Mouse Sensi", sensi);
        // The save file under the data path is emptied rather than deleted.
        if (File.Exists(Application.dataPath + "/playerSave.txt"))
        {
            File.WriteAllText(Application.dataPath + "/playerSave.txt", "");
        }
    }

    public void ResumeTime()
    {
        Time.timeScale = 1;
        // Hides and locks the cursor for play after a pause.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
