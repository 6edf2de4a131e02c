/*
 * Runs one trial of a scene discrimination task with one target and two lures. At start it logs
 * timing and all three sprite names. In every scene except Room2ScenePerceptualDiscrimination, it
 * then places the three buttons in a random arrangement of their starting positions. The lure
 * handlers show localized feedback, and the target handler reveals the changed part and the next
 * button and plays the UI animation a frame later. StopTimer and the instruction-panel timer log
 * durations when called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class ScenePerceptualDiscrimination : MonoBehaviour
{
    [SerializeField] private GameObject target;
    [SerializeField] private GameObject lure1;
    [SerializeField] private GameObject lure2;

    [SerializeField] private GameObject dialogueBox; 
    [SerializeField] private TextMeshProUGUI dialogueText;
    [SerializeField] private UIAnimationController uiAnimationController; // Assign in Unity Inspector

    [SerializeField] private GameObject nextButton;
    [SerializeField] private GameObject changedPart;
    [SerializeField] private GameObject startPanel;
    private float startTime;
    private bool isTimerRunning;
    private float infoStartTime;
    private bool isInfoTimerRunning;
    private string language_text;
    private string currentScene;
   
    void Start()
    {
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        
        startTime = Time.time;
        isTimerRunning = true;

        // All three positions are read before any is written, so the shuffle draws from the three
        // original slots.
        Vector2 position1 = target.GetComponent<RectTransform>().anchoredPosition;
        Vector2 position2 = lure1.GetComponent<RectTransform>().anchoredPosition;
        Vector2 position3 = lure2.GetComponent<RectTransform>().anchoredPosition;
        LoggerManager.Instance.Log($"{currentScene} has started at: " + System.DateTime.Now.ToString() + " and System time: " + Time.time.ToString());

        LogValues();
        // For example, a shuffle result of (position3, position1, position2) puts the target where
        // lure2 was. In the practice scene the same positions are written back, so the layout
        // stays as authored.
        if (currentScene != "Room2ScenePerceptualDiscrimination")
        {
            Vector2[] positions = { position1, position2, position3 };
            ShuffleScript.Shuffle<Vector2>(positions);

            target.GetComponent<RectTransform>().anchoredPosition = positions[0];
            lure1.GetComponent<RectTransform>().anchoredPosition = positions[1];
            lure2.GetComponent<RectTransform>().anchoredPosition = positions[2];
        } else
        {
            target.GetComponent<RectTransform>().anchoredPosition = position1;
            lure1.GetComponent<RectTransform>().anchoredPosition = position2;
            lure2.GetComponent<RectTransform>().anchoredPosition = position3;
        }

        // The dialogue starts hidden, and ShowDialog opens it on the first answer.
        if (dialogueBox != null)
        {
            dialogueBox.SetActive(false);
        }
    }

    private void LogValues()
    {
        // Get the Image component and retrieve the sprite name
        Image targetButtonImage = target.GetComponent<Image>();
        // A missing Image gives the placeholder text instead of a sprite name.
        string targetStimulusFilename = targetButtonImage != null ? targetButtonImage.sprite.name : "No image on button";

        Image lureButton1Image = lure1.GetComponent<Image>();
        string lureButton1StimulusFilename = lureButton1Image != null ? lureButton1Image.sprite.name : "No image on button";

        Image lureButton2Image = lure2.GetComponent<Image>();
        string lureButton2StimulusFilename = lureButton2Image != null ? lureButton2Image.sprite.name : "No image on button";

        LoggerManager.Instance.Log($"Target stimulus filename: {targetStimulusFilename}");
        LoggerManager.Instance.Log($"Lure1 stimulus filename: {lureButton1StimulusFilename}");
        LoggerManager.Instance.Log($"Lure2 stimulus filename: {lureButton2StimulusFilename}");
    }
    /// <summary>
    /// The clicked button passes itself, so the log records which sprite was chosen; IncorrectScene
    /// does the same for a wrong choice.
    /// </summary>
    public void CorrectScene(GameObject sender)
    {
        // Get the Image component and retrieve the sprite name
        Image senderImage = sender.GetComponent<Image>();
        string senderSpriteName = senderImage != null ? senderImage.sprite.name : "No image on button";

        LoggerManager.Instance.Log($"The user clicked on the correct scene: {senderSpriteName}");
    }

    public void IncorrectScene(GameObject sender)
    {
        // Get the Image component and retrieve the sprite name
        Image senderImage = sender.GetComponent<Image>();
        string senderSpriteName = senderImage != null ? senderImage.sprite.name : "No image on button";

        LoggerManager.Instance.Log($"The user clicked on the incorrect scene: {senderSpriteName}");
    }

    public void ShowDialog(string message)
    {
        if (dialogueBox != null && dialogueText != null)
        {
            dialogueText.text = message;
            dialogueBox.SetActive(true);
        }
    }

    public void HideDialog()
    {
        if (dialogueBox != null)
        {
            dialogueBox.SetActive(false);
        }
    }
    /// <summary>
    /// Feedback text comes from the table of the scene cached at Start, and each lure has its own
    /// key.
    /// </summary>
    public void OnLure1Clicked()
    {
        language_text = LocalizationManager.Instance.GetText(currentScene, "OnLure1Clicked");
        LoggerManager.Instance.Log($"The user clicked on the incorrect scene");
        ShowDialog(language_text);
    }

    public void OnLure2Clicked()
    {
        language_text = LocalizationManager.Instance.GetText(currentScene, "OnLure2Clicked");
        LoggerManager.Instance.Log($"The user clicked on the incorrect scene");
        ShowDialog(language_text);
    }

    public void OnTargetClicked()
    {
        // The dialogue appears right after the reveal, while the animation starts only on the next
        // frame.
        changedPart.SetActive(true);
        nextButton.SetActive(true);
        StartCoroutine(PlayAnimationWithDelay());
        LoggerManager.Instance.Log($"The user clicked on the correct scene");
        language_text = LocalizationManager.Instance.GetText(currentScene, "OnTargetClicked");
        ShowDialog(language_text);
    }

    /// <summary>
    /// Waits one frame, so PlayAnimation runs in the frame after the SetActive calls made in
    /// OnTargetClicked.
    /// </summary>
    private IEnumerator PlayAnimationWithDelay()
    {
        yield return null; 
        uiAnimationController.PlayAnimation();
    }

    public void onStartClicked()
    {
        startPanel.SetActive(false);
    }
    
    public void StopTimer()
    {
        isTimerRunning = false;
        // Measured from this scene's Start. Since startTime is never reset, a repeated call logs a
        // larger total.
        float passedTime = Time.time - startTime;
        LoggerManager.Instance.Log("trial_end_time: " + System.DateTime.Now.ToString());
        LoggerManager.Instance.Log("system_time_end: " + Time.time.ToString());
        LoggerManager.Instance.Log($"Total time spent " + passedTime.ToString("F2") + " seconds");
        LoggerManager.Instance.Log("-------------------------------------------------");
    }

    public void StartInfoTimer()
    {
        infoStartTime = Time.time;
        isInfoTimerRunning = true;
        LoggerManager.Instance.Log("Instruction Panel opened in " + currentScene);
    }

    /// <summary>
    /// Logs a duration only if StartInfoTimer ran since the last end; for example, opened at 10.0 s
    /// and closed at 13.5 s gives 3.50 seconds.
    /// </summary>
    public void EndInfoTimer()
    {
        if (isInfoTimerRunning)
        {
            isInfoTimerRunning = false;
            float passedTime = Time.time - infoStartTime;
            LoggerManager.Instance.Log($"Total time spent on information panel in {currentScene}:" + passedTime.ToString("F2") + " seconds");
        }
        else
        {
            Debug.Log("No second timer is currently running.");
        }
    }

}
