// Stand-in for TextMesh Pro: labels that keep their text, colour and font.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
        public TMP_FontAsset font { get; set; }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
