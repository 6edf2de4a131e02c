/*
 * Runs one scene of a three-object memory task. On start it logs the stimulus images and reads
 * this scene's true/false flags from a streaming-assets text file. It then queues the three panels
 * and shows them one at a time, with each panel's flag choosing its target or lure variant. The
 * click handlers log each answer and show localized feedback; a correct answer or three misses
 * reveals the next button. Pressing next advances the queue, and after the third panel it logs the
 * scene time and loads the following build index.
 */
using System.Collections.Generic;
using System.IO; // For file operations
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class ObjectMnemonicDiscrimination : MonoBehaviour
{ 
    /// <summary>
    /// The three panels in display order; each one maps to the flag at index 0, 1 or 2 of this
    /// scene's spawn list.
    /// </summary>
    [SerializeField] private GameObject object1, object2, object3;

    [Space]
    [SerializeField] private GameObject object1target;
    [Space]
    [SerializeField] private GameObject object1lure;
    [Space]
    [SerializeField] private GameObject object2target;
    [Space]
    [SerializeField] private GameObject object2lure;
    [Space]
    [SerializeField] private GameObject object3target;
    [Space]
    [SerializeField] private GameObject object3lure;

    /// <summary>
    /// Built in Start only when spawn data exists for this scene; each Dequeue consumes one panel,
    /// so the queue is already empty while the third panel is on screen.
    /// </summary>
    private Queue<GameObject> objectsQueue;
    /// <summary>
    /// The click handlers compare this with object1..object3 to pick feedback keys and animations;
    /// it keeps pointing at the last panel once the queue runs out.
    /// </summary>
    private GameObject currentObject;
    /// <summary>
    /// A later file line with the same scene index replaces an earlier one.
    /// </summary>
    private Dictionary<int, List<bool>> spawnData; // Scene -> [boolean for each object]
    private int sceneIndex;

    //Timing path and logging properties start

    private float startTime;
    private bool isTimerRunning;

    private float infoStartTime;
    private bool isInfoTimerRunning;
    
    private string currentScene;
    
    //Timing path and logging end

    void Start()
    {

            //Timer start

        startTime = Time.time;  // Record the start time
        isTimerRunning = true;  // Timer is now running

            

        sceneIndex = SceneManager.GetActiveScene().buildIndex; // Get current scene index

        //Logging path properties start

        currentScene = SceneManager.GetActiveScene().name;
        // Both wall-clock time and Time.time are logged so this entry can be matched with the
        // Time.time stamps in the answer logs.
        LoggerManager.Instance.Log(currentScene + " has started at:" + System.DateTime.Now.ToString() +" and System time: "+Time.time.ToString());          // log time

        //Logging path properties end

        LogValues();

        string filePath = Path.Combine(Application.streamingAssetsPath, "spawnData_OMD.txt"); // Local file for spawn data
        LoadSpawnData(filePath);

        // Without a flag list for this scene, Start stops here: the queue is never built and no
        // panel is shown.
        if (!spawnData.ContainsKey(sceneIndex))
        {
            Debug.LogError($"No spawn data found for scene index {sceneIndex}");
            return;
        }

        // Initialize queue with the objects in order
        objectsQueue = new Queue<GameObject>(new[] { object1, object2, object3 });

        // Start the sequence
        ShowNextObject();
    }

    /// <summary>
    /// Runs before any panel is shown, so the log lists every target and lure sprite whatever the
    /// flags later choose. Targets are read from the object itself, and lures from the object or
    /// its children.
    /// </summary>
    void LogValues()
        {
            // Log the filename of the image on the target
            Image object1_target_img = object1target.GetComponent<Image>();
            string object1_target_imageName = object1_target_img != null ? object1_target_img.sprite.name : "No image on button";

            // Log the filename of the image on the lure
            Image object1_lure_img = object1lure.GetComponentInChildren<Image>();
            string object1_lure_imageName = object1_lure_img != null ? object1_lure_img.sprite.name : "No image on button";

            // Log both values
            LoggerManager.Instance.Log("Target stimulus filename: " + object1_target_imageName);
            LoggerManager.Instance.Log("Lure1 stimulus filename: " + object1_lure_imageName);


            // Log the filename of the image on the target
            Image object2_target_img = object2target.GetComponent<Image>();
            string object2_target_imageName = object2_target_img != null ? object2_target_img.sprite.name : "No image on button";

            // Log the filename of the image on the lure
            Image object2_lure_img = object2lure.GetComponentInChildren<Image>();
            string object2_lure_imageName = object2_lure_img != null ? object2_lure_img.sprite.name : "No image on button";

            // Log both values
            LoggerManager.Instance.Log("Target stimulus filename: " + object2_target_imageName);
            LoggerManager.Instance.Log("Lure1 stimulus filename: " + object2_lure_imageName);

             // Log the filename of the image on the target
            Image object3_target_img = object3target.GetComponent<Image>();
            string object3_target_imageName = object3_target_img != null ? object3_target_img.sprite.name : "No image on button";

            // Log the filename of the image on the lure
            Image object3_lure_img = object3lure.GetComponentInChildren<Image>();
            string object3_lure_imageName = object3_lure_img != null ? object3_lure_img.sprite.name : "No image on button";

            // Log both values
            LoggerManager.Instance.Log("Target stimulus filename: " + object3_target_imageName);
            LoggerManager.Instance.Log("Lure1 stimulus filename: " + object3_lure_imageName);
        }

    /// <summary>
    /// Hides the previous panel together with all six variants, dequeues the next panel, and shows
    /// the variant its flag selects. On an empty queue it only logs, leaving the current panel as
    /// it is.
    /// </summary>
    void ShowNextObject()
    {
        if (objectsQueue.Count == 0)
        {
            Debug.Log("All objects displayed!");
            return;

          }

        // Deactivate the current object before moving on
        if (currentObject != null)
        {
            DeactivateObject(currentObject);
        }

        // Get the next object to display
        currentObject = objectsQueue.Dequeue();
        // Misses are counted per panel, so misses on one object never count toward the three-miss
        // reveal on the next.
        clickCount = 0;

        // Activate the current object
        currentObject.SetActive(true);

        // Show either target or lure according to the spawn data
        if (currentObject == object1)
        {
            ShowTargetOrLure(object1target, object1lure, 0);
        }
        else if (currentObject == object2)
        {
            ShowTargetOrLure(object2target, object2lure, 1);
        }
        else if (currentObject == object3)
        {
            ShowTargetOrLure(object3target, object3lure, 2);
        }
    }

 /// <summary>
 /// Example: with flags [true, false, true], objIndex 1 reads false, so object2lure is activated
 /// and object2target is deactivated; both objects are set, so exactly one of the pair ends up
 /// active.
 /// </summary>
 void ShowTargetOrLure(GameObject target, GameObject lure, int objIndex)
{
    // Safety check
    if (!spawnData.TryGetValue(sceneIndex, out var spawnFlags))
    {
        Debug.LogError($"Spawn data missing for scene {sceneIndex}");
        return;
    }

    // The list can hold fewer than three flags if the file line was short or had invalid entries;
    // in that case neither variant is changed.
    if (objIndex >= spawnFlags.Count)
    {
        Debug.LogError($"objIndex {objIndex} out of range for scene {sceneIndex}");
        return;
    }

    bool showTarget = spawnFlags[objIndex];

    target.SetActive(showTarget);
    lure.SetActive(!showTarget);

    //Log whether a target or lure was shown
    if (showTarget)
    {
        LoggerManager.Instance.Log("Target stimulus shown");
    }
    else
    {
        LoggerManager.Instance.Log("Lure stimulus shown");
    }
}

    /// <summary>
    /// Hides all six variants, not only those of obj, so nothing from an earlier panel stays
    /// visible.
    /// </summary>
    void DeactivateObject(GameObject obj)
    {
        obj.SetActive(false);
        object1target.SetActive(false);
        object1lure.SetActive(false);
        object2target.SetActive(false);
        object2lure.SetActive(false);
        object3target.SetActive(false);
        object3lure.SetActive(false);
    }

    /// <summary>
    /// Parses lines such as '4: true,false,true', which gives scene 4 a target, a lure and a
    /// target. Lines that do not split into exactly two parts on ':' are skipped without a message.
    /// A missing file leaves spawnData empty, and Start then reports that.
    /// </summary>
    void LoadSpawnData(string filePath)
    {
        spawnData = new Dictionary<int, List<bool>>();

        if (!File.Exists(filePath))
        {
            Debug.LogError("Spawn data file not found!");
            return;
        }

        string[] lines = File.ReadAllLines(filePath);

        foreach (string line in lines)
        {
            string[] parts = line.Split(':');
            if (parts.Length == 2)
            {
                if (!int.TryParse(parts[0].Trim(), out int sceneIndexKey))
                {
                    Debug.LogError($"Invalid scene index in line: {line}");
                    continue;
                }

                string[] values = parts[1].Split(',');
                List<bool> booleanValues = new List<bool>();
                foreach (var value in values)
                {
                    // A bad entry is dropped, so the later flags move down one index: ' true, yes,
                    // false' becomes [true, false], and object2 reads false.
                    if (!bool.TryParse(value.Trim(), out bool result))
                    {
                        Debug.LogError($"Invalid boolean value in line: {line}");
                        continue;
                    }
                    booleanValues.Add(result);
                }

                spawnData[sceneIndexKey] = booleanValues;
            }
        }
    }

    // Button press detection
    public void OnObjectClicked()
    {
        ShowNextObject();
    }

    // Record Responses (MUST be public for Editor)
public void Correct()
{

    // Only logs; unlike clickedCorrect, it shows no dialog and does not enable the next button.
    LoggerManager.Instance.Log($"Correct: Clicked for {currentObject.name} at {Time.time}");

}

public void Incorrect()
{

    LoggerManager.Instance.Log($"Incorrect: Clicked for {currentObject.name} at {Time.time}");
    
}

/// <summary>
/// Logs the end times and the seconds since Start to two decimals, so 83.456 logs as 83.46.
/// </summary>
public void StopTimer()
{
    isTimerRunning = false;
    float elapsedTime = Time.time - startTime;  // Calculate elapsed time

    //Time and log time computation
    LoggerManager.Instance.Log("trial_end_time: " + System.DateTime.Now.ToString());
    LoggerManager.Instance.Log("system_time_end: " + Time.time.ToString());
    LoggerManager.Instance.Log("Total time spent on " + currentScene + ":"+ elapsedTime.ToString("F2") + " seconds");

    LoggerManager.Instance.Log("-------------------------------------------------");
}

/// <summary>
/// A second call before EndInfoTimer restarts the measurement from the new time.
/// </summary>
public void StartInfoTimer()
{
    infoStartTime = Time.time;  // Record the start time
    isInfoTimerRunning = true;  // Timer is now running

    LoggerManager.Instance.Log("Instruction Panel opened in " + currentScene);
}

public void EndInfoTimer()
{
    if (isInfoTimerRunning)
    {
        isInfoTimerRunning = false;
        float elapsedInfoTime = Time.time - infoStartTime;  // Calculate elapsed time

        LoggerManager.Instance.Log("Total time spent on information panel in " + currentScene + ":" + elapsedInfoTime.ToString("F2") + " seconds");

    }
    else
    {
        Debug.Log("No second timer is currently running.");
    }
}
    
    // Function for feedback and retry handling
    [SerializeField] private GameObject dialogueBox;
    [SerializeField] private TextMeshProUGUI dialogueText;
    [SerializeField] private UIAnimationController uiAnimationController1;
    [SerializeField] private UIAnimationController uiAnimationController2;
    [SerializeField] private UIAnimationController uiAnimationController3;
    [SerializeField] private GameObject nextButton;

    /// <summary>
    /// Shared by clickedWrongpart and clickedNochanges, so any mix of the two reaching three
    /// triggers the reveal. ShowNextObject resets it, and so does each reveal.
    /// </summary>
    int clickCount = 0;
    private string language_text;
    public void ShowDialog(string message)
    {
        if (dialogueBox != null && dialogueText != null)
        {
            dialogueText.text = message;
            dialogueBox.SetActive(true);
        }
    }

    public void clickedCorrect()
    {
        LoggerManager.Instance.Log($"Correct: Clicked for {currentObject.name} at {Time.time}");

        language_text = LocalizationManager.Instance.GetText(currentScene, "Correct");
        ShowDialog(language_text);

        // Animate feature
        if (currentObject == object1)
        {
            nextButton.SetActive(true);
            uiAnimationController1.PlayAnimation();
        }
        
        if(currentObject == object2)
        {
            nextButton.SetActive(true);
            uiAnimationController2.PlayAnimation();
        }
        if(currentObject == object3)
        {
            nextButton.SetActive(true);
            uiAnimationController3.PlayAnimation();
        }
    }
    /// <summary>
    /// For object3 this shows its own message and returns before the three-miss check, so this path
    /// never reveals next for object3. For object1 and object2, the third miss replaces the message
    /// with the 'Wrongpart_thrice' text, resets the count, and shows next with the animation.
    /// </summary>
    public void clickedWrongpart()
    {
        LoggerManager.Instance.Log($"Incorrect: Clicked for {currentObject.name} at {Time.time}");

        clickCount++;
        if(currentObject == object3)
        {
            language_text = LocalizationManager.Instance.GetText(currentScene, "Wrongpart3");
            ShowDialog(language_text);
            return;
        }
        else
        {
            language_text = LocalizationManager.Instance.GetText(currentScene, "Wrongpart");
            ShowDialog(language_text);
        }

        if (clickCount >= 3)
        {
            language_text = LocalizationManager.Instance.GetText(currentScene, "Wrongpart_thrice");
            ShowDialog(language_text);
            clickCount = 0;

            // Animate feature
            if (currentObject == object1)
            {
                nextButton.SetActive(true);
                uiAnimationController1.PlayAnimation();
            }
            if (currentObject == object2)
            {
                nextButton.SetActive(true);
                uiAnimationController2.PlayAnimation();
            }
        }
    }
    /// <summary>
    /// For object3, 'no changes' is logged as correct and enables next at once, with no animation.
    /// For object1 and object2 it is a miss toward the shared three-miss reveal; for example,
    /// Wrongpart, Wrongpart, then NoChanges reaches 3 and reveals.
    /// </summary>
    public void clickedNochanges()
    {
        clickCount++;
        
        if(currentObject == object3)
        {
            LoggerManager.Instance.Log($"Correct: Clicked for {currentObject.name} at {Time.time}");
            nextButton.SetActive(true);
                
            language_text = LocalizationManager.Instance.GetText(currentScene, "NoChanges3");
            ShowDialog(language_text);
        }
        else
        {
            LoggerManager.Instance.Log($"Incorrect: Clicked for {currentObject.name} at {Time.time}");

            language_text = LocalizationManager.Instance.GetText(currentScene, "NoChanges");
            ShowDialog(language_text);
        
        if (clickCount >= 3)
            {
                language_text = LocalizationManager.Instance.GetText(currentScene, "Wrongpart_thrice");
                ShowDialog(language_text);
                clickCount = 0;

                // Animate feature
                if (currentObject == object1)
                {
                    nextButton.SetActive(true);
                    uiAnimationController1.PlayAnimation();
                }
                if (currentObject == object2)
                {
                    nextButton.SetActive(true);
                    uiAnimationController2.PlayAnimation();
                }
            }
        }
        
    }
    
    /// <summary>
    /// After the third panel the queue is empty, so the ShowNextObject call below only logs. Hiding
    /// the next button and the dialog clears the feedback before the next answer.
    /// </summary>
    public void OnnextClicked()
    {
        // Load the next scene after the last object
        if(currentObject == object3)
        {
            LevelLoader.Instance.LoadLevel(sceneIndex + 1);
            StopTimer();
        }
        ShowNextObject();
        nextButton.SetActive(false);
        dialogueBox.SetActive(false);
    }
}
