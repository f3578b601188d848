// Stand-ins for Unity's UI packages: UnityEngine.UI, UnityEngine.EventSystems, TMPro, Cinemachine.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Scrollbar : MonoBehaviour { public float value; }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        void OnEnable() => current = this;
        /// <summary>
        /// Selects nothing here, unlike Unity's EventSystem, which makes the object selected.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour { public string text = ""; public Color32 color; }

    public class TMP_InputField : MonoBehaviour { public string text = ""; }
}

namespace Cinemachine
{
    public class CinemachineFreeLook : MonoBehaviour { public int Priority = 10; }
}
