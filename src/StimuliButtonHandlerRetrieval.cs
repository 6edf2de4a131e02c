using UnityEngine;

// Counts the objects dragged in a retrieval scene; the next button shows once every stimulus has been placed.
public class StimuliButtonHandlerRetrieval : MonoBehaviour
{
    /// <summary>
    /// Awake assigns Instance unconditionally, so the last instance to wake replaces any earlier
    /// one.
    /// </summary>
    public static StimuliButtonHandlerRetrieval Instance { get; private set; }

    [SerializeField] private int stimuliCount;
    [SerializeField] private GameObject nextButton;
    private int dragCount;

    void Awake()
    {
        Instance = this;
    }

    public void RegisterDrag()
    {
        dragCount++;
        // Using >= keeps the button on for drags past the count, and a stimuliCount of zero shows
        // it on the first drag.
        if (dragCount >= stimuliCount)
        {
            nextButton.SetActive(true);
        }
    }
}
