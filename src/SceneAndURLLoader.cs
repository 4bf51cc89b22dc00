using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneAndURLLoader : MonoBehaviour
{
    PauseManager m_PauseMenu;
    private void Awake()
    {
        // Needs a PauseManager on a child object, because SceneLoad calls it before loading.
        m_PauseMenu = GetComponentInChildren<PauseManager>();
    }
    public void SceneLoad(string sceneName)
    {
        m_PauseMenu.ResumeTime();
        SceneManager.LoadScene(sceneName);
    }

    public void LoadURL(string url)
    {
        Application.OpenURL(url);
    }
}
