/*
 * Shows or hides the Outline component on this same object: it is hidden at Start, shown by
 * OnClick and hidden again by DisableOutline.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OutlineDisplay : MonoBehaviour
{
    private Outline outline;

    void Start()
    {
        outline = GetComponent<Outline>();
        outline.enabled = false;
    }

    public void OnClick()
    {
        outline.enabled = true; // Enable outline on click
    }
    public void DisableOutline()
    {
        outline.enabled = false; // Disable outline manually
    }
}
