using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Runs three rounds. Each shows a target and two lures, with the target's slot taken from the
/// positions file per round.
/// </summary>
public class ObjectPerceptualDiscrimination : MonoBehaviour
{
    [SerializeField] private Sprite[] stimuli1PDO, stimuli2PDO, stimuli3PDO;
    [SerializeField] private Animator stimuliButtonAnimator;
    [SerializeField] private GameObject targetButton, lure1Button, lure2Button;

    /// <summary>
    /// The key is the build index. Entry n holds the slot (0–2) for the target in round n+1.
    /// </summary>
    private Dictionary<int, int[]> buttonPositionsDict = new Dictionary<int, int[]>();
    /// <summary>
    /// Filled from the editor layout on the first round only. Later rounds choose from those
    /// original slots rather than from wherever the buttons were last moved.
    /// </summary>
    private Vector2[] originalPositions;

    private string currentScene;
    private int currentSceneIndex;
    private int stimuliCallCount;

    //Timing properties start
    private float startTime;
    //Timing properties end
    
     [SerializeField] private GameObject feedbackFormPanel;

    // Function for feedback and retry handling
    [SerializeField] private GameObject dialogueBox;
    [SerializeField] private TextMeshProUGUI dialogueText;
    [SerializeField] private GameObject nextButton;
    [SerializeField] private GameObject diff_target1;
    [SerializeField] private GameObject diff_target2;
    [SerializeField] private GameObject diff_target3;
    private string language_text;
    public void ShowDialog(string message)
    {
        if (dialogueBox != null && dialogueText != null)
        {
            dialogueText.text = message;
            dialogueBox.SetActive(true);
        }
    }

    void Start()
    {
        startTime = Time.time;  // Record the start time
        //Logging path properties start
    
        //Sets the currentScene string with the name of the scene
        currentScene = SceneManager.GetActiveScene().name;
        
        //Sets the currect scene index
        currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
         LoggerManager.Instance.Log(currentScene + " has started at: " + System.DateTime.Now.ToString() +" and System time: "+Time.time.ToString());          // log time

        //Logging path properties end

        string filePath = Path.Combine(Application.streamingAssetsPath, "button_positions.txt");
        LoadButtonPositions(filePath);
        // stimuliCallCount is still 0 here. The index passed is only written to the console.
        HandleStimuliSelection(stimuliCallCount + 1, stimuli1PDO);
    }
    void LoadButtonPositions(string filePath)
    {
        if (!File.Exists(filePath))
        {
            Debug.LogError($"Button positions file not found: {filePath}");
            return;
        }

        string[] lines = File.ReadAllLines(filePath);
        foreach (string line in lines)
        {
            string[] parts = line.Split(':');
            // A missing file or bad line leaves the scene out. The buttons then keep their editor
            // positions.
            if (parts.Length == 2 && int.TryParse(parts[0], out int sceneIndex))
            {
                string[] positions = parts[1].Split(',');
                if (positions.Length == 3)
                {
                    // A non-integer among the three values makes int.Parse throw out of Start
                    // instead of skipping the line.
                    buttonPositionsDict[sceneIndex] = System.Array.ConvertAll(positions, int.Parse);
                }
            }
        }
    }
    void JumbleObjectPDButtons()
    {
        int sceneIndex =  SceneManager.GetActiveScene().buildIndex;
        if (!buttonPositionsDict.ContainsKey(sceneIndex))
        {
            Debug.LogWarning("Scene index not found in button positions file: " + sceneIndex);
            return;
        }

        // For example, "5: 2,0,1" puts round 1's target in slot 2. The value must be 0–2, or
        // indexing throws.
        int targetPosition = buttonPositionsDict[sceneIndex][stimuliCallCount % 3];
        // After round n is set up, this count equals n, and every round check compares against it.
        // The early return above skips the increment, so a scene missing from the file stays at 0
        // and never advances.
        stimuliCallCount++;

        // Get the RectTransform components
        RectTransform targetRect = targetButton.GetComponent<RectTransform>();
        RectTransform lure1Rect = lure1Button.GetComponent<RectTransform>();
        RectTransform lure2Rect = lure2Button.GetComponent<RectTransform>();

       // Store the original positions of the buttons
        Vector2 position1 = targetRect.anchoredPosition;
        Vector2 position2 = lure1Rect.anchoredPosition;
        Vector2 position3 = lure2Rect.anchoredPosition;
    
       // Store in an array for easy swapping
        Vector2[] positions = originalPositions ??= new[] { position1, position2, position3 };

        // Assign target button to the new position
        targetRect.anchoredPosition = positions[targetPosition];

        // Assign lures to the remaining positions
        List<int> availablePositions = new List<int> { 0, 1, 2 };
        // Removes the slot value, not an index. The two remaining slots stay ascending, so lure1
        // always takes the lower one.
        availablePositions.Remove(targetPosition); // Remove the target position
    
       // Assign lures to the remaining positions in order
        lure1Rect.anchoredPosition = positions[availablePositions[0]];
        lure2Rect.anchoredPosition = positions[availablePositions[1]];
    }
    void HandleStimuliSelection(int stimuliIndex, Sprite[] stimuliPDO)
    {
        
        Debug.Log(stimuliIndex);
        
        //Jumbling the positions of the target and lure/s
        JumbleObjectPDButtons();

       // Assign images to buttons
        targetButton.GetComponent<Image>().sprite = stimuliPDO[0];
        lure1Button.GetComponent<Image>().sprite = stimuliPDO[1];
        lure2Button.GetComponent<Image>().sprite = stimuliPDO[2];

        // Animation trigger
        stimuliButtonAnimator.SetTrigger("ObjectPDShow");

                //Log the filename of the image on the target
                Image target_img = targetButton.GetComponent<Image>();
                // Read after assignment, so the logged names are this round's sprites.
                string targetImageName = target_img != null ? target_img.sprite.name : "No image on button";

                //Log the filename of the image on the lure1
                Image lure1_img = lure1Button.GetComponent<Image>();
                string lure1ImageName = lure1_img != null ? lure1_img.sprite.name : "No image on button";

                //Log the filename of the image on the lure2
                Image lure2_img = lure2Button.GetComponent<Image>();
                string lure2ImageName = lure2_img != null ? lure2_img.sprite.name : "No image on button";

                // Log all values
                LoggerManager.Instance.Log("Target stimulus filename: " + targetImageName);
                LoggerManager.Instance.Log("Lure1 stimulus filename: " + lure1ImageName);
                LoggerManager.Instance.Log("Lure2 stimulus filename: " + lure2ImageName);

                //Log the time that the stimulus was presented
                LoggerManager.Instance.Log($"OPD start time: {Time.time}");
    }
    /////To check if the right button was clicked in a scene
    ///////////////////////////////////////////////////////////////////////////////////////
    /// 
    public void ObjectPDCorrect() //If the right button is clicked
    {
        LoggerManager.Instance.Log($"Correct: Target clicked for stimuli " + stimuliCallCount.ToString()); // log response

        //Performing animation
        stimuliButtonAnimator.SetTrigger("ObjectPDShow");

        //Handling the transition between 3 stimulus
        StartCoroutine(DelayedStimuliSelection());

    }
    IEnumerator DelayedStimuliSelection()
    {
        // The delay lets the show animation play before the buttons get new sprites and positions.
        yield return new WaitForSeconds(0.5f); // Wait for 0.5 seconds (half the animation time or a fixed delay)

        // A count of 1 or 2 sets up the next round, which increments the count again. A count of 3
        // ends the scene.
        if (stimuliCallCount == 1)
        {
            
            //Logging path properties start
            HandleStimuliSelection(stimuliCallCount + 1, stimuli2PDO);
            //Logging path properties end

        }
        else if(stimuliCallCount == 2)
        {
            
            //Logging path properties start
            HandleStimuliSelection(stimuliCallCount + 1, stimuli3PDO);
            //Logging path properties end
        }
        else if(stimuliCallCount == 3)
        {
            
            //End of the scene and loading new scene
            //Logging properties start
            float elapsedTime = Time.time - startTime;  // Calculate elapsed time

            //Time and log time computation
            LoggerManager.Instance.Log("trial_end_time: " + System.DateTime.Now.ToString());
            LoggerManager.Instance.Log("system_time_end: " + Time.time.ToString());
            
            LoggerManager.Instance.Log("Total time spent on " + currentScene +":" + elapsedTime.ToString("F2") + " seconds");
            LoggerManager.Instance.Log("-------------------------------------------------");
            
            //Loging and time computation end
       
            if (currentScene == "Room10ObjectPerceptualDiscrimination")
            {
                // Show feedback form first
                feedbackFormPanel.SetActive(true);
            }
            else
            {            
                //Loading new scene
                LevelLoader.Instance.LoadLevel(currentSceneIndex + 1);
            }
        }
    
    }
    
    /////To check if wrong button was clicked in a scene
    ///////////////////////////////////////////////////////////////////////////////////////

    public void ObjectPDIncorrect() //If lure is presssed
    {

        LoggerManager.Instance.Log($"Incorrect: Lure clicked for stimuli " + stimuliCallCount.ToString()); // log response

        //Performing animation
        stimuliButtonAnimator.SetTrigger("ObjectPDShow");
        StartCoroutine(DelayedStimuliSelection());
       
    }
    
    /// <summary>
    /// Only logs and explains; the round does not advance.
    /// </summary>
    public void OnLure1Clicked()
    {
        if(stimuliCallCount == 1)
        {
            LoggerManager.Instance.Log($"Incorrect: Lure clicked for stimuli 1");

            language_text = LocalizationManager.Instance.GetText(currentScene, "Lure1_stim1");
            ShowDialog(language_text);
        }
        else if(stimuliCallCount == 2)
        {
            LoggerManager.Instance.Log($"Incorrect: Lure clicked for stimuli 2");

            language_text = LocalizationManager.Instance.GetText(currentScene, "Lure1_stim2");
            ShowDialog(language_text);
        }
        else if(stimuliCallCount == 3)
        {
            LoggerManager.Instance.Log($"Incorrect: Lure clicked for stimuli 3");

            language_text = LocalizationManager.Instance.GetText(currentScene, "Lure1_stim3");
            ShowDialog(language_text);
        }
    }
    public void OnLure2Clicked()
    {
        if(stimuliCallCount == 1)
        {
            LoggerManager.Instance.Log($"Incorrect: Lure clicked for stimuli 1");

            language_text = LocalizationManager.Instance.GetText(currentScene, "Lure2_stim1");
            ShowDialog(language_text);
        }
        else if(stimuliCallCount == 2)
        {
            LoggerManager.Instance.Log($"Incorrect: Lure clicked for stimuli 2");

            language_text = LocalizationManager.Instance.GetText(currentScene, "Lure2_stim2");
            ShowDialog(language_text);
        }
        else if(stimuliCallCount == 3)
        {
            LoggerManager.Instance.Log($"Incorrect: Lure clicked for stimuli 3");

            language_text = LocalizationManager.Instance.GetText(currentScene, "Lure2_stim3");
            ShowDialog(language_text);
        }
    }
    public void OnTargetClicked()
    {
        // Reveals the next button and the difference marker for the current round.
        nextButton.SetActive(true);
        if(stimuliCallCount == 1)
        {
            diff_target1.SetActive(true);
        }
        else if(stimuliCallCount == 2)
        {
            diff_target2.SetActive(true);
        }
        else if(stimuliCallCount == 3)
        {
            diff_target3.SetActive(true);
        }
        language_text = LocalizationManager.Instance.GetText(currentScene, "Target_clicked");
        ShowDialog(language_text);
    }
    public void OnNextClicked()
    {
        nextButton.SetActive(false);
        
        // All markers are hidden before the round changes, so none carries into the next round.
        diff_target1.SetActive(false);
        diff_target2.SetActive(false);
        diff_target3.SetActive(false);

        ObjectPDCorrect();
        // The coroutine has not run yet, so the count still names the finished round. Rounds 1 and
        // 2 get a message; after round 3 the scene ends.
        if(stimuliCallCount == 1 || stimuliCallCount == 2)
        {
            language_text = LocalizationManager.Instance.GetText(currentScene, "Next_clicked");
            ShowDialog(language_text);
        }
    }
}
