/*
 * Steps the participant through the task information, participant information and consent panels,
 * in that order, before showing the main menu. Declining consent quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class ScreenManager : MonoBehaviour
{
    [SerializeField] private GameObject taskInfoPanel;
    [SerializeField] private GameObject mainMenu;
    [SerializeField] private GameObject participantInfoPanel;
    [SerializeField] private GameObject consentPanel;
    [SerializeField] private GameObject errorMessage;
    public Toggle yesToggle;
    public Toggle noToggle;

    void Start()
    {
        taskInfoPanel.SetActive(true);
        participantInfoPanel.SetActive(false);
        consentPanel.SetActive(false);
        mainMenu.SetActive(false);
    }

    public void ShowParticipantInfo()
    {
        taskInfoPanel.SetActive(false);
        participantInfoPanel.SetActive(true);
    }
    public void ShowConsentForm()
    {
        participantInfoPanel.SetActive(false);
        consentPanel.SetActive(true);
    }

    public void OnConfirmClicked()
    {
        // Yes is checked first, so it wins if both toggles are on. With neither on, the error
        // stays visible until a choice is confirmed. Application.Quit has no effect in the Editor.
        if (yesToggle.isOn)
        {
            mainMenu.SetActive(true);
            consentPanel.SetActive(false);
            errorMessage.SetActive(false);
        }
        else if (noToggle.isOn)
        {
            Application.Quit();
        }
        else
        {
            Debug.Log("Please select an option.");
            errorMessage.SetActive(true);
        }

    }
}
