/*
 * Shows intro panels one at a time and moves ahead on any input. The skipIntro flag hides all
 * panels from the start. Show always hides every panel before enabling one.
 */
using Core.Input;
using UnityEngine;

public class IntroController : MonoBehaviour
{
    public bool skipIntro = false;

    public GameObject[] introPanels;

    private int currentIndex = 0;

    private void OnEnable()
    {
        InputManager.AnyInputMade += InputManager_AnyInputMade;

        // Input stays subscribed even when skipped, so later inputs still raise currentIndex and
        // call HideAll.
        if (skipIntro)
        {
            HideAll();
            return;
        }

        Show(0);
    }

    private void OnDisable()
    {
        InputManager.AnyInputMade -= InputManager_AnyInputMade;
    }

    private void InputManager_AnyInputMade()
    {
        currentIndex++;

        // With three panels, the first input shows index 1, the second shows index 2, and the
        // third input hides all panels.
        if (currentIndex < introPanels.Length)
        {
            Show(currentIndex);
        }
        else
        {
            HideAll();
        }
    }
    
    private void HideAll()
    {
        for (int i = 0; i < introPanels.Length; i++)
        {
            introPanels[i].SetActive(false);
        }
    }
    
    private void Show(int index)
    {
        HideAll();

        introPanels[index].SetActive(true);
    }
}
