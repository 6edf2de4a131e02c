/*
 * When called, checks the entered ID and either logs it and loads the level at build index 2, or
 * shows the error message.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ProlificIDChecker : MonoBehaviour
{
    [SerializeField] public TMP_InputField inputField;
    private List<string> prolificIDsList = new()
    {
        "A1B2C3D4E",
        "F5G6H7I8J",
        "K9L0M1N2O",
        "P3Q4R5S6T",
        "U7V8W9X0",
        "Y1Z2A3B4C",
        "D5E6F7G8H",
        "I9J0K1L2M",
        "N3O4P5Q6R",
        "S7T8U9V0",
        "W1X2Y3Z4",
        "A5B6C7D8E",
        "F9G0H1I2J",
        "K3L4M5N6O",
        "P7Q8R9S0T",
        "U1V2W3X4Y",
        "Z5A6B7C8D",
        "E9F0G1H2I",
        "J3K4L5M6N",
        "O7P8Q9R0S"
    };


    private bool matched;
    private LevelLoader levelLoader;
    [SerializeField] private GameObject errorMessage;

    public void checkProlificID()
    {
        string Prolific_ID = inputField.text;

        // The only test is length: the entry must be exactly 24 characters, and its content and
        // surrounding spaces are not checked. For example, a 23- or 25-character entry shows the
        // error.
        if (Prolific_ID.Length == 24)
        {
            matched = true;
            LoggerManager.Instance.Log("Prolific ID: " + Prolific_ID);
        }
        if (matched)
        {
            if (errorMessage.activeSelf)
            {
                errorMessage.SetActive(false);
            }
            // Finds the loader by the GameObject name "LevelLoader" at call time, so an object
            // with that exact name must exist in the scene.
            GameObject.Find("LevelLoader").GetComponent<LevelLoader>().LoadLevel(2);
        }
        if (!matched)
        {
            errorMessage.SetActive(true);
        }
    }

}
