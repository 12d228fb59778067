/*
 * Shows the platform quit-confirmation prompt when the back button is used, while this component
 * is enabled.
 */
using Core;
using Core.Input;
using UnityEngine;

public class BackButton : MonoBehaviour
{
    #region Subscription

    private void OnEnable()
    {
        InputManager.BPress += BackPressed;
    }

    private void OnDisable()
    {
        InputManager.BPress -= BackPressed;
    }

    #endregion

    private void BackPressed(InputArgs inputArgs)
    {
        // The prompt opens on the release event, not on the initial press.
        if (inputArgs.IsPressed == false)
        {
            OVRManager.PlatformUIConfirmQuit();
        }
    }
}
