using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneAndURLLoader : MonoBehaviour
{
    PauseMenu m_PauseMenu;
    private void Awake()
    {
        // Needs a PauseMenu on a child object, because SceneLoad calls it before loading.
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }
    public void SceneLoad(string sceneName)
    {
        m_PauseMenu.MenuOff();
        SceneManager.LoadScene(sceneName);
    }

    public void LoadURL(string url)
    {
        Application.OpenURL(url);
    }
}
