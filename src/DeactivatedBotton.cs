/*
 * Makes the login button interactable exactly when the toggle is on, each time ActivateBotton is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeactivatedBotton : MonoBehaviour
{
    public Toggle toggle;
    public Button loginB;

    public void ActivateBotton()
    {
        if (toggle.isOn)
        {
            loginB.interactable = true;
        }
        else
        {
            loginB.interactable = false;
        }
    }
}
