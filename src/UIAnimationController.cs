using UnityEngine;

// Highlights a part of the UI through the Animator on its object.
public class UIAnimationController : MonoBehaviour
{
    public void PlayAnimation()
    {
        GetComponent<Animator>().SetTrigger("Highlight");
    }
}
