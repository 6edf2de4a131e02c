/*
 * Drives a two-step confirm flow for a stimulus choice: the participant ticks one of five toggles
 * and confirms, the choice is logged, the toggles are cleared and a localized message is shown,
 * then the animator trigger fires and the view moves on. The first confirmation replaces SceneMD
 * with StimuliSelectionMenu, and each later one reveals the image of the next stimulus button
 * whose text object still exists. Whether StimuliSelectionMenu is active is the only state that
 * tells the two steps apart, so the message is chosen before ObjectViewHandler changes it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ObjectView : MonoBehaviour
{
    [SerializeField] private GameObject targetButton;
    [SerializeField] private GameObject SceneMD;
    [SerializeField] private Animator animator;

    //Display stimlis animation on object PD
    [Space]
    [SerializeField] private GameObject stimuliButton1Img;
    [Space]
    [SerializeField] private GameObject stimuliButton2Img;
    [Space]
    [SerializeField] private GameObject stimuliButton3Img;
    [Space]
    [SerializeField] private GameObject stimuliButton1Txt;
    [Space]
    [SerializeField] private GameObject stimuliButton2Txt;
    [Space]
    [SerializeField] private GameObject stimuliButton3Txt;
    [SerializeField] private GameObject infoMessage;
    [SerializeField] private GameObject dialogueBox; 
    [SerializeField] private GameObject StimuliSelectionMenu;
    [SerializeField] private TextMeshProUGUI dialogueText;

    private string currentScene;
    public Toggle Toggle1;
    public Toggle Toggle2;
    public Toggle Toggle3;
    public Toggle Toggle4;
    public Toggle Toggle5;
    [SerializeField] private GameObject errorMessage;
    private string language_text;

    void Start()
    {
        // Cached once, then compared with "Room2Encoding" on each confirmation and used as the
        // localization table key.
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        Image buttonImage = SceneMD.GetComponent<Image>();
        // Logs the sprite name of SceneMD's Image, or a placeholder text when SceneMD has no Image
        // component.
        string targetStimulusFilename = buttonImage != null ? buttonImage.sprite.name : "No image on button";
        LoggerManager.Instance.Log($"Target stimulus filename: {targetStimulusFilename}");
    }
    /// <summary>
    /// Swaps a stimulus button's text object for its image. Once the text object is destroyed,
    /// Unity's null check treats the reference as null, so ObjectViewHandler moves on to the next
    /// button.
    /// </summary>
    private static void ButtonHandler(GameObject stimuliTxt, GameObject stimuliImg){
        Destroy(stimuliTxt);
        stimuliImg.SetActive(true);
    }
    public void OnConfirmClicked()
    {
        bool anyToggleIsOn = false;
        // The else-if chain logs only the lowest-numbered toggle that is on; for example, with
        // toggles 2 and 4 both on, only "2 clicked" is written.
        if (Toggle1.isOn)
        {
            LoggerManager.Instance.Log("1 clicked");
            anyToggleIsOn = true;
        }
        else if (Toggle2.isOn)
        {
            LoggerManager.Instance.Log("2 clicked");
            anyToggleIsOn = true;
        }
        else if (Toggle3.isOn)
        {
            LoggerManager.Instance.Log("3 clicked");
            anyToggleIsOn = true;
        }
        else if (Toggle4.isOn)
        {
            LoggerManager.Instance.Log("4 clicked");
            anyToggleIsOn = true;
        }
        else if (Toggle5.isOn)
        {
            LoggerManager.Instance.Log("5 clicked");
            anyToggleIsOn = true;
        }
        
        if (anyToggleIsOn){
            ResetAllToggles();
            // Only the Room2Encoding scene also opens the dialogue box; infoMessage below gets the
            // same key in every scene.
            if (currentScene == "Room2Encoding"){
                if(!StimuliSelectionMenu.activeSelf){
                    language_text = LocalizationManager.Instance.GetText(currentScene,"Encoding_info1");
                    ShowDialog(language_text);
                } else{
                    language_text = LocalizationManager.Instance.GetText(currentScene,"Encoding_info4");
                    ShowDialog(language_text);
                }
                
            }
            // This is read before ObjectViewHandler runs: an inactive menu means the first
            // confirmation (Encoding_info1), and an active one means a later confirmation
            // (Encoding_info4).
            if(!StimuliSelectionMenu.activeSelf){
                infoMessage.GetComponent<TMPro.TMP_Text>().text = LocalizationManager.Instance.GetText(currentScene, "Encoding_info1");
            } else {
                infoMessage.GetComponent<TMPro.TMP_Text>().text = LocalizationManager.Instance.GetText(currentScene, "Encoding_info4");
            }
            //triger ObjectPD animation
            ObjectViewHandler();
        }
        else
        {
            errorMessage.SetActive(true); // Show error message
        }
    }

    public void ResetAllToggles()
    {
        // Reset all toggles to off
        Toggle1.isOn = false;
        Toggle2.isOn = false;
        Toggle3.isOn = false;
        Toggle4.isOn = false;
        Toggle5.isOn = false;

        // Hide error message
        errorMessage.SetActive(false);
    }


    /// <summary>
    /// The trigger is set on every call. On the first call this shows StimuliSelectionMenu and
    /// hides SceneMD. On later calls only the first text object still present is checked, and it is
    /// swapped for its image only if its Button is interactable; if it is not, nothing is revealed
    /// and the other buttons are not tried.
    /// </summary>
    public void ObjectViewHandler(){
        animator.SetTrigger("ObjectPDShow");
        if (!StimuliSelectionMenu.activeSelf){
            StimuliSelectionMenu.SetActive(true);
            SceneMD.SetActive(false);
        }
        else {
            if (stimuliButton1Txt != null){
                if (stimuliButton1Txt.GetComponent<Button>().IsInteractable())
                {
                    ButtonHandler(stimuliButton1Txt, stimuliButton1Img);
                }
            } else if (stimuliButton2Txt != null){
                if (stimuliButton2Txt.GetComponent<Button>().IsInteractable())
                {
                    ButtonHandler(stimuliButton2Txt, stimuliButton2Img);
                }
            } else if (stimuliButton3Txt != null){
                if (stimuliButton3Txt.GetComponent<Button>().IsInteractable())
                {
                    ButtonHandler(stimuliButton3Txt, stimuliButton3Img);
                }
            }
        }
    }

    public void ShowDialog(string message)
    {
        // Does nothing when either reference is unassigned.
        if (dialogueBox != null && dialogueText != null)
        {
            dialogueText.text = message;
            dialogueBox.SetActive(true);
        }
    }

}
