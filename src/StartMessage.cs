/*
 * Pauses the camera spin while the start panel is open. Re-enabling RotateCamera runs its
 * OnEnable, which restarts the full turn.
 */
using UnityEngine;

public class StartMessage : MonoBehaviour
{
    public GameObject startMessagePanel;
    public RotateCamera rotateCameraScript;
    public GameObject stimuliSelectionMenu;

    public void OpenPanelStart(){
        startMessagePanel.SetActive(true);
        rotateCameraScript.enabled = false; //disable rotaton animation
    }

    public void OnStartButtonClicked()
    {
        startMessagePanel.SetActive(false);
        rotateCameraScript.enabled = true;  // Enable rotation animation
    }
}
