using UnityEngine;

// Counts the objects dragged in a retrieval scene; the next button shows once every stimulus has been placed.
public class StimuliButtonHandlerRetrieval : MonoBehaviour
{
    public static StimuliButtonHandlerRetrieval Instance { get; private set; }

    [SerializeField] private int stimuliCount;
    [SerializeField] private GameObject nextButton;
    private int draggCount;

    void Awake()
    {
        Instance = this;
    }

    public void RegisterDrag()
    {
        draggCount++;
        if (draggCount >= stimuliCount)
        {
            nextButton.SetActive(true);
        }
    }
}
