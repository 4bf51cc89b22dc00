using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// At Awake, creates an EventSystem with a StandaloneInputModule when the scene has none, so UI
/// input still works there.
/// </summary>
public class EventSystemChecker : MonoBehaviour
{
    void Awake()
    {
        if (!FindObjectOfType<EventSystem>())
        {
            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            var standaloneInputModule = eventSystem.AddComponent<StandaloneInputModule>();

            // Force the standalone input module to evaluate
            standaloneInputModule.forceModuleActive = true;
        }
    }
}
