/*
 * Turns this object one full circle around its up axis while the gameplay UI is hidden. It then
 * shows the UI and, in Room2Encoding, a localized first message and a UI animation.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class RotateCamera : MonoBehaviour
{
    public GameObject gameplayUI;    // Assign in Unity Inspector
    private float rotationSpeed = 12f;  // Adjust speed as needed
    private float totalRotation = 360f; // Full rotation
    private float rotatedAmount = 0f;
    private bool isRotating = true;

    [SerializeField] private GameObject dialogueBox; 
    [SerializeField] private TextMeshProUGUI dialogueText;

    [SerializeField] private UIAnimationController uiAnimationController; // Assign in Unity Inspector
    /// <summary>
    /// Runs on every enable, so re-enabling the component restarts the full turn from the current
    /// heading with the count at zero; only pitch and roll are reset.
    /// </summary>
    void OnEnable()
    {
        // Ensure the Y-axis rotation starts from 0
        Vector3 startRotation = transform.eulerAngles;
        transform.rotation = Quaternion.Euler(0, startRotation.y, 0);
        rotatedAmount = 0;
        isRotating = true;

        // Disable gameplay content at the start
        if (gameplayUI != null)
        {
            gameplayUI.SetActive(false);
        }
    }

    void Update()
    {
        if (isRotating)
        {
            float rotationStep = rotationSpeed * Time.deltaTime;
            transform.Rotate(Vector3.up, rotationStep);
            rotatedAmount += rotationStep;

            // At 12 degrees per second the turn takes 30 seconds. The last frame's step can carry
            // the total slightly past 360, and that extra is not undone.
            if (rotatedAmount >= totalRotation)
            {
                isRotating = false;
                EnableGameplay();
            }
        }
    }

    void EnableGameplay()
    {
        string currentScene = SceneManager.GetActiveScene().name;
        Debug.Log(currentScene);
        // Enable all gameplay content
        gameplayUI.SetActive(true);
        if(currentScene == "Room2Encoding")
        {
            if (dialogueBox != null && dialogueText != null)
            {
                dialogueText.text = LocalizationManager.Instance.GetText(currentScene, "first_msg");
                dialogueBox.SetActive(true);
            }
            uiAnimationController.PlayAnimation();
        }
       
    }
}
