using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using UnityStandardAssets.CrossPlatformInput;
// ReSharper disable once CheckNamespace

[RequireComponent(typeof(Image))]
public class ForcedReset : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // "ResetObject" is a CrossPlatformInput button. Pressing it reloads the first loaded scene
        // by name.
        if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            Scene scene = SceneManager.GetSceneAt(0);
            string sceneName = scene.name;
            SceneManager.LoadScene(sceneName);
        }
    }
}
