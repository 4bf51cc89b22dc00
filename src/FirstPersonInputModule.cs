using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the pointer reach UI while the camera keeps the cursor locked; each override unlocks only
/// around the base call and then puts the previous lock state back.
/// </summary>
public class FirstPersonInputModule : StandaloneInputModule
{

    /// <summary>
    /// With the cursor locked the base module reports no mouse position, so the unlock must come
    /// before this call.
    /// </summary>
    protected override MouseState GetMousePointerEventData(int id)
    {
        // Cache the previous mode.
        var tmp = Cursor.lockState;
        Cursor.lockState = CursorLockMode.None; // Temporarily unlock the cursor so the UI events are processed.

        var mouseState = base.GetMousePointerEventData(id); // Run original code.

        Cursor.lockState = tmp; // Restore original lock state.

        return mouseState;
    }

    protected override void ProcessMove(PointerEventData pointerEvent)
    {
        // Cache the previous mode.
        var tmp = Cursor.lockState;
        Cursor.lockState = CursorLockMode.None; // Temporarily unlock the cursor so the UI events are processed.

        base.ProcessMove(pointerEvent); // Run original code.

        Cursor.lockState = tmp; // Restore original lock state.
    }

    protected override void ProcessDrag(PointerEventData pointerEvent)
    {
        // Cache the previous mode.
        var tmp = Cursor.lockState;
        Cursor.lockState = CursorLockMode.None; // Temporarily unlock the cursor so the UI events are processed.

        base.ProcessDrag(pointerEvent); // Run original code.

        Cursor.lockState = tmp; // Restore original lock state.
    }

}
