/*
 * Runs one trial of a scene memory task. At start it logs timing and both stimulus sprite names,
 * then shows either the target or the lure, chosen per build index from a spawn file in
 * StreamingAssets. Button handlers log the answer and end the trial, logging its duration through
 * StopTimer. In Room2SceneMnemonicDiscrimination, answers also give localized feedback, and the
 * trial ends on a correct answer or on the third wrong one; at that point the next button and
 * OriginalPart appear and the UI animation plays a frame later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using UnityEngine.EventSystems;
using TMPro;

public class SceneMnemonicDiscrimination : MonoBehaviour
{
    [SerializeField] private GameObject target;
    [SerializeField] private GameObject lure;
    private const string fileName = "spawnData_SMD.txt";
    private float startTime;
    private bool isTimerRunning;
    private float infoStartTime;
    private bool isInfoTimerRunning;

    [SerializeField] private UIAnimationController uiAnimationController; // Assign in Unity Inspector
    [SerializeField] private GameObject nextButton;
    [SerializeField] private GameObject OriginalPart;
    private int clickCount = 0;
    private string language_text;
    [SerializeField] private GameObject dialogueBox; 
    [SerializeField] private TextMeshProUGUI dialogueText;
    [SerializeField] private GameObject StartPanel;

    void Start()
    {
        // Time.time counts from application start, so StopTimer measures the trial as the
        // difference from this value.
        startTime = Time.time;
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex; // Use build index instead of name

        // A false result, from a missing file or a missing line, means the lure is shown.
        bool spawnTargetFirst = ReadSpawnData(currentSceneIndex);
        string sceneName = SceneManager.GetActiveScene().name;
        LoggerManager.Instance.Log($"{sceneName} has started at: " + System.DateTime.Now.ToString() + " and System time: " + Time.time.ToString());

        // Get the Image component and retrieve the sprite name
        Image targetButtonImage = target.GetComponent<Image>();
        string targetStimulusFilename = targetButtonImage != null ? targetButtonImage.sprite.name : "No image on button";

        // GetComponentInChildren checks the lure object itself before its children, unlike the
        // target lookup above.
        Image lureButtonImage = lure.GetComponentInChildren<Image>();
        string lureStimulusFilename = lureButtonImage != null ? lureButtonImage.sprite.name : "No image on button";

        LoggerManager.Instance.Log($"Target stimulus filename: {targetStimulusFilename}");
        LoggerManager.Instance.Log($"Lure1 stimulus filename: {lureStimulusFilename}");

        // Start or continue the timer
        isTimerRunning = true;

        // Show button based on the read data
        if (spawnTargetFirst)
        {
            target.SetActive(true);
            lure.SetActive(false);
            LoggerManager.Instance.Log("Target stimulus shown");
        }
        else
        {
            target.SetActive(false);
            lure.SetActive(true);
            LoggerManager.Instance.Log("Lure stimulus shown");
        }
    }

    /// <summary>
    /// Each line is expected in the form "index:bool"; for example, "3: true" returns true for
    /// build index 3. Spaces are trimmed and the bool text is matched without regard to case. Lines
    /// of another shape or with an unparsable bool are skipped, and the first valid match wins.
    /// </summary>
    private bool ReadSpawnData(int sceneIndex)
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        if (!File.Exists(filePath))
        {
            Debug.LogError("Spawn data file not found!");
            return false;
        }

        string[] lines = File.ReadAllLines(filePath);

        foreach (var line in lines)
        {
            string[] parts = line.Split(':');
            if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out int fileSceneIndex) && fileSceneIndex == sceneIndex)
            {
                if (bool.TryParse(parts[1].Trim(), out bool spawnTargetFirst))
                {
                    return spawnTargetFirst;
                }
            }
        }

        Debug.LogWarning("Scene index not found in spawn data file, defaulting to false.");
        return false;
    }
    public void Correct()
    {
        string _currentSceneName = SceneManager.GetActiveScene().name;
        LoggerManager.Instance.Log("Correct: Target Clicked");
        // Feedback and the reveal happen only in this practice scene, but a correct answer ends
        // the trial in every scene.
        if (_currentSceneName == "Room2SceneMnemonicDiscrimination")
        {
            nextButton.SetActive(true);
            OriginalPart.SetActive(true);
            StartCoroutine(PlayAnimationWithDelay());
            language_text = LocalizationManager.Instance.GetText(_currentSceneName, "Correct");
            ShowDialog(language_text);
        }
        StopTimer();
    }
    public void Incorrect()
    {
        string _currentSceneName = SceneManager.GetActiveScene().name;
        LoggerManager.Instance.Log("Incorrect: Lure Clicked");
        // Outside this scene the first wrong answer ends the trial at once.
        if (_currentSceneName == "Room2SceneMnemonicDiscrimination")
        {
            // Lure clicks and "no change" clicks share this counter, so one lure click followed by
            // two no-change clicks reaches the third wrong answer. That answer overwrites the
            // dialogue with Incorrect_thrice, reveals the next step, resets the count and ends the
            // trial.
            clickCount++;
            language_text = LocalizationManager.Instance.GetText(_currentSceneName, "Incorrect");
            ShowDialog(language_text);
            if (clickCount >= 3)
            {
                language_text = LocalizationManager.Instance.GetText(_currentSceneName, "Incorrect_thrice");
                ShowDialog(language_text);
                nextButton.SetActive(true);
                OriginalPart.SetActive(true);
                StartCoroutine(PlayAnimationWithDelay());
                clickCount = 0;
                StopTimer();
            }
        }
        else
            StopTimer();
    }

    public void clicked_nochange()
    {
        string _currentSceneName = SceneManager.GetActiveScene().name;
        LoggerManager.Instance.Log("Incorrect: No Changes Clicked");
        if (_currentSceneName == "Room2SceneMnemonicDiscrimination")
        {
            // Follows the same shared counter and third-answer rule as Incorrect, with its own
            // No_change message.
            clickCount++;
            language_text = LocalizationManager.Instance.GetText(_currentSceneName, "No_change");
            ShowDialog(language_text);
            if (clickCount >= 3)
            {
                language_text = LocalizationManager.Instance.GetText(_currentSceneName, "Incorrect_thrice");
                ShowDialog(language_text);
                nextButton.SetActive(true);
                OriginalPart.SetActive(true);
                StartCoroutine(PlayAnimationWithDelay());
                clickCount = 0;
                StopTimer();
            }
        }
        else
            StopTimer();
    }

    public void StopTimer()
    {
        isTimerRunning = false;
        string sceneName = SceneManager.GetActiveScene().name;
        // For example, a trial started at 2.5 s and answered at 17.0 s logs 14.50 seconds.
        float passedTime = Time.time - startTime;
        LoggerManager.Instance.Log("trial_end_time: " + System.DateTime.Now.ToString());
        LoggerManager.Instance.Log("system_time_end: " + Time.time.ToString());
        LoggerManager.Instance.Log($"Total time spent on {sceneName}:" + passedTime.ToString("F2") + " seconds");
        LoggerManager.Instance.Log("-------------------------------------------------");
    }

    public void StartInfoTimer()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        infoStartTime = Time.time;
        isInfoTimerRunning = true;
        LoggerManager.Instance.Log("Instruction Panel opened in " + sceneName);
    }

    /// <summary>
    /// Pairs with StartInfoTimer; a second start keeps only the later time, and ending with no
    /// timer running writes only to the console. For example, opened at 10.0 s and closed at 14.0 s
    /// logs 4.00 seconds.
    /// </summary>
    public void EndInfoTimer()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        if (isInfoTimerRunning)
        {
            isInfoTimerRunning = false;
            float passedTime = Time.time - infoStartTime;
            LoggerManager.Instance.Log($"Total time spent on information panel in {sceneName}:" + passedTime.ToString("F2") + " seconds");
        }
        else
        {
            Debug.Log("No second timer is currently running.");
        }
    }

    public void ShowDialog(string message)
    {
        if (dialogueBox != null && dialogueText != null)
        {
            dialogueText.text = message;
            dialogueBox.SetActive(true);
        }
    }

    /// <summary>
    /// Waits one frame, so PlayAnimation runs in the frame after the SetActive calls made just
    /// before StartCoroutine.
    /// </summary>
    private IEnumerator PlayAnimationWithDelay()
    {
        yield return null; 
        uiAnimationController.PlayAnimation();
    }

    public void HideStartPanel()
    {
        StartPanel.SetActive(false);
    }
        
}
