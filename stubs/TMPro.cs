// Stand-in for the TextMesh Pro text package (TMPro); not the package itself.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text = "";
    }

    /// <summary>Setting value raises onValueChanged when the value differs, as the package's dropdown does.</summary>
    public class TMP_Dropdown : Component
    {
        int current;
        public UnityEvent onValueChanged = new UnityEvent();

        public int value
        {
            get { return current; }
            set { onValueChanged.Change(ref current, value); }
        }
    }
}
