using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs a one-time intro with time frozen. If PlayerPrefs says it was played, the panels are
/// removed and the normal menu shown; otherwise all saved prefs are cleared. Update then shows the
/// panels in order, activating the first and moving on once it is destroyed, and removes itself
/// when none remain.
/// </summary>
public class IntroManager : MonoBehaviour
{
    [SerializeField]
    private GameObject normalMenu;

    [SerializeField] private List<GameObject> panels = new List<GameObject>();

    private void Start()
    {
        Time.timeScale = 0;

        if (PlayerPrefs.GetInt("PlayedIntro", 0) == 1)
        {
            Debug.Log("Not Deleted all");
            foreach (var panel in panels)
            {
                Destroy(panel);
            }

            normalMenu.SetActive(true);

            Destroy(gameObject);
        }
        else
        {
            PlayerPrefs.DeleteAll();
        }
    }


    private void Update()
    {
        if (panels.Count <= 0)
        {
            Destroy(gameObject);
        }
        else if (panels.Count > 0)
        {
            // A destroyed panel is removed and the next one waits until the following frame.
            if (panels[0] == null)
            {
                panels.Remove(panels[0]);
                return;
            }

            if (panels[0] != null && !panels[0].activeSelf)
            {
                panels[0].SetActive(true);
            }
        }


    }

    void OnDestroy()
    {
    }
}
