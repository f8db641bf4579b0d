// Stand-in for Unity's TextMeshPro package: texts hold their values; a changed text is printed.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public struct TMP_LinkInfo
    {
        internal string id;
        public string GetLinkID() => id;
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public int linkCount;
    }

    public abstract class TMP_Text : Behaviour
    {
        [SerializeField] string m_text = "";
        [SerializeField] TMP_FontAsset m_fontAsset;
        [SerializeField] Material m_sharedMaterial;
        [SerializeField] Color m_fontColor = Color.white;
        [SerializeField] float m_fontSize = 36;
        [System.NonSerialized] TMP_TextInfo info;
        [System.NonSerialized] bool dirty = true;

        public string text { get => m_text; set { if (value != m_text) { m_text = value; dirty = true; TextOutput.Print(this, value); } } }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public Material fontSharedMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
        public Color color { get => m_fontColor; set => m_fontColor = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }

        // The mesh is rebuilt when the text has changed, as a render would.
        public TMP_TextInfo textInfo { get { if (dirty) ForceMeshUpdate(); return info; } }

        // Local box of the laid-out text (rich-text tags removed): a character is fontSize/20 wide, a line fontSize/10 high.
        public Bounds bounds
        {
            get
            {
                string[] lines = TextOutput.Strip(m_text).Split('\n');
                int longest = 0;
                foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
                return new Bounds(Vector3.zero, new Vector3(longest * m_fontSize / 20, m_text.Length == 0 ? 0 : lines.Length * m_fontSize / 10, 0));
            }
        }

        static readonly Regex links = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Singleline);

        // Fills textInfo.linkInfo from the <link="id">...</link> tags of the text.
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            var found = new List<TMP_LinkInfo>();
            foreach (Match m in links.Matches(m_text ?? ""))
                found.Add(new TMP_LinkInfo { id = m.Groups[1].Value });
            info = new TMP_TextInfo { linkInfo = found.ToArray(), linkCount = found.Count };
            dirty = false;
        }
    }

    public class TextMeshPro : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // The first link of the text when the position is inside the text's box (in the plane of the text), else -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            Bounds local = text.bounds;
            Vector3 scale = text.transform.lossyScale;
            var box = new Bounds(text.transform.position + Vector3.Scale(local.center, scale), Vector3.Scale(local.size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), 1)));
            position.z = box.center.z;
            return box.Contains(position) && text.textInfo.linkCount > 0 ? 0 : -1;
        }
    }
}
