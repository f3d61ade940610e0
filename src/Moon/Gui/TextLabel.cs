using UnityEngine;

namespace Moon.Gui
{
    /// <summary>
    /// Reads and writes the text of the TextMesh on its object.
    /// </summary>
    [RequireComponent(typeof(TextMesh))]
    public class TextLabel : MonoBehaviour
    {
        public string Text
        {
            get { return GetComponent<TextMesh>().text; }
            set { GetComponent<TextMesh>().text = value; }
        }
    }
}
