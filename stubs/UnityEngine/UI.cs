// Stand-in for Unity's UI, event system and TextMeshPro: a plain replacement written from the scripts' calls. Not Unity.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// Setting isOn here raises no onValueChanged, unlike Unity's Toggle.
        /// </summary>
        public bool isOn;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public bool IsInteractable() => interactable && enabled;
    }

    public class Outline : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    // Does no UI raycasting: no pointer is ever over UI.
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => false;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text;
    }
}
