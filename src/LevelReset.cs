using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Reloads, by name, the scene at index 0 of the loaded scenes whenever this object is clicked.
/// </summary>
public class LevelReset : MonoBehaviour, IPointerClickHandler
{

    public void OnPointerClick(PointerEventData data)
    {
        Scene scene = SceneManager.GetSceneAt(0);
        string sceneName = scene.name;
        SceneManager.LoadScene(sceneName);
    }
}
