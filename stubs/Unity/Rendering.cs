// Stand-in for Unity: renderers, sprites, texts, lights and sorting. Nothing is drawn; the components hold their values.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // A blank placeholder asset: only its size matters (rect in pixels, pivot in pixels).
    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds((rect.size / 2 - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };

        // Stand-in factory: a named blank sprite of the given size in world units, pivot at its centre.
        public static Sprite Create(string name, float width = 1, float height = 1)
        {
            var s = Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingLayerID, m_SortingOrder;
        [SerializeField] Material m_Material;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
        public string sortingLayerName { get => SortingLayer.IDToName(m_SortingLayerID); set => m_SortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public Material material { get => m_Material; set => m_Material = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX, m_FlipY;
        [SerializeField] Vector2 m_Size = Vector2.one;
        [SerializeField] SpriteDrawMode m_DrawMode;

        // In Simple mode the size follows the sprite; Sliced and Tiled keep the size that was set.
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; if (m_DrawMode == SpriteDrawMode.Simple && value != null) m_Size = value.bounds.size; } }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public SpriteDrawMode drawMode { get => m_DrawMode; set => m_DrawMode = value; }

        // World box from the transform position and scale and the sprite (or, for Sliced/Tiled, the set size).
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null && m_DrawMode == SpriteDrawMode.Simple) return new Bounds(transform.position, Vector3.zero);
                Vector3 scale = transform.lossyScale, c = m_DrawMode == SpriteDrawMode.Simple ? m_Sprite.bounds.center : Vector3.zero;
                Vector3 s = Vector3.Scale(m_Size, scale);
                return new Bounds(transform.position + Vector3.Scale(c, scale), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
            }
        }
    }

    // Sorting layers in draw order; the value of a layer is its place in this list. Default has id 0 as in Unity.
    public struct SortingLayer
    {
        static readonly List<(string name, int id)> list = new List<(string, int)> { ("Background", 1), ("Default", 0), ("Foreground", 2), ("UI", 3) };
        public int id { get; private set; }
        public static int GetLayerValueFromID(int id) => list.FindIndex(l => l.id == id);
        public static int GetLayerValueFromName(string name) => list.FindIndex(l => l.name == name);
        public static int NameToID(string name) { int i = GetLayerValueFromName(name); return i < 0 ? 0 : list[i].id; }
        public static string IDToName(int id) { int i = GetLayerValueFromID(id); return i < 0 ? "" : list[i].name; }
    }

    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize;
        public string text { get => m_Text; set { if (value != m_Text) { m_Text = value; TextOutput.Print(this, value); } } }
        public Color color { get => m_Color; set => m_Color = value; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
    }

    // The stand-in "screen": a text that changes on an active object is printed. A text whose object becomes
    // active is printed at the end of the frame, unless it changed (and was printed) meanwhile or was shown
    // at the end of the last frame too (hidden and shown again within the frame, unchanged).
    internal static class TextOutput
    {
        static readonly Regex tags = new Regex("</?[a-z][a-z-]*(=[^>]*)?>");
        static readonly List<Component> shown = new List<Component>(), hidden = new List<Component>();
        public static string Strip(string text) => tags.Replace(text ?? "", "");
        public static void Print(Component c, string text)
        {
            shown.Remove(c);
            hidden.Remove(c);
            if (StandIn.Live(c.gameObject) && c.gameObject.activeInHierarchy) StandIn.Output?.Invoke($"[text] {c.gameObject.name}: {Strip(text)}");
        }
        public static void Show(Component c)
        {
            if ((c is TextMesh || c is TMPro.TMP_Text) && !hidden.Remove(c)) shown.Add(c);
        }
        public static void Hide(Component c)
        {
            if ((c is TextMesh || c is TMPro.TMP_Text) && !shown.Remove(c)) hidden.Add(c);
        }
        public static void EndFrame()
        {
            foreach (var c in shown.ToArray())
            {
                string text = (c as TextMesh)?.text ?? ((TMPro.TMP_Text)c).text;
                if (!string.IsNullOrEmpty(text)) Print(c, text);
            }
            shown.Clear();
            hidden.Clear();
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor = Color.black; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    // Immediate-mode labels are not drawn; the last one is kept.
    public class GUI
    {
        public static string lastLabel { get; private set; }
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        [SerializeField] int m_SortingLayerID, m_SortingOrder;
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
        public string sortingLayerName { get => SortingLayer.IDToName(m_SortingLayerID); set => m_SortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color = Color.white;
    }
}
