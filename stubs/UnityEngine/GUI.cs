// Stand-in for the Unity engine's immediate-mode GUI (Unity engine API, not available here): GUI,
// GUILayout, GUIStyle, GUISkin, GUIContent, GUIUtility, Event, GUIText and GUITexture. Controls
// answer the frame's mouse and touch events (Host.Input.cs) through GUI.matrix and the groups, and
// what the Repaint pass draws is recorded in Host.Drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's event types exist here, and they keep Unity's numeric values; key,
    /// mouse-move and drag-update events have no member.
    /// </summary>
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, ScrollWheel = 6, Repaint = 7, Layout = 8, DragPerform = 10, Ignore = 11, Used = 12 }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Font : Object { }

    // The event being processed by OnGUI; mousePosition has its origin at the top left.
    public class Event
    {
        internal int m_button;
        public Event() { }
        public Event(Event other)
        {
            type = other.type; mousePosition = other.mousePosition; delta = other.delta; m_button = other.m_button;
        }
        public static Event current { get; internal set; }
        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }
        public void Use() { type = EventType.Used; }
    }

    public class GUIContent
    {
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
        public Texture image { get; set; }
    }

    // Text is measured with a plain rule: a line is the font size (13 when 0) times 1.2 high, a
    // character 0.55 times the font size wide; wrapped to the width when wordWrap is on.
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; fontSize = other.fontSize; wordWrap = other.wordWrap; m_fixedHeight = other.m_fixedHeight;
            padding = Copy(other.padding); margin = Copy(other.margin); border = Copy(other.border); overflow = Copy(other.overflow);
        }
        static RectOffset Copy(RectOffset o) { return new RectOffset(o.left, o.right, o.top, o.bottom); }

        /// <summary>
        /// Each read builds a fresh style, so changes made to it are lost, whereas Unity returns
        /// one shared instance.
        /// </summary>
        public static GUIStyle none { get { return new GUIStyle(); } }
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        internal float m_fixedHeight;

        internal float LineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.2f; } }

        public float CalcHeight(GUIContent content, float width)
        {
            if (m_fixedHeight > 0f) return m_fixedHeight;
            return Lines(content == null ? "" : content.text, width - padding.horizontal) * LineHeight + padding.vertical;
        }

        int Lines(string text, float width)
        {
            string[] paragraphs = (text ?? "").Replace("\r\n", "\n").Split('\n');
            if (!wordWrap) return paragraphs.Length;
            int perLine = Math.Max(1, (int)Math.Floor(width / (0.55f * (fontSize > 0 ? fontSize : 13))));
            int lines = 0;
            foreach (string p in paragraphs)
            {
                int used = 0;
                lines++;
                foreach (string word in p.Split(' '))
                {
                    int len = word.Length;
                    if (used > 0 && used + 1 + len <= perLine) { used += 1 + len; continue; }
                    if (used > 0) { lines++; used = 0; }
                    while (len > perLine) { lines++; len -= perLine; }
                    used = len;
                }
            }
            return lines;
        }
    }

    public class GUISkin : Object
    {
        /// <summary>
        /// This skin has only these four built-in styles. Unity's skin also has toggle, textField,
        /// window, the scrollbars and others, so FindStyle returns null for those names here.
        /// </summary>
        public GUIStyle box { get; set; } = Style("box", true, new RectOffset(4, 4, 4, 4), new RectOffset(6, 6, 6, 6));
        public GUIStyle label { get; set; } = Style("label", true, new RectOffset(2, 2, 1, 2), new RectOffset());
        public GUIStyle button { get; set; } = Style("button", false, new RectOffset(6, 6, 3, 3), new RectOffset(6, 6, 6, 4));
        public GUIStyle horizontalSlider { get; set; } = new GUIStyle { name = "horizontalslider", m_fixedHeight = 12f, margin = new RectOffset(4, 4, 4, 4) };
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

        static GUIStyle Style(string name, bool wrap, RectOffset padding, RectOffset border)
        {
            return new GUIStyle { name = name, wordWrap = wrap, padding = padding, border = border, margin = new RectOffset(4, 4, 4, 4) };
        }

        // A built-in style by its name, else a custom style; null when none has that name.
        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle s in new[] { box, label, button, horizontalSlider })
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            if (customStyles != null)
                foreach (GUIStyle s in customStyles)
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    public static class GUI
    {
        internal static GUISkin s_builtinSkin = new GUISkin { name = "BuiltinSkin" };
        static GUISkin s_skin;

        public static GUISkin skin { get { return s_skin ?? s_builtinSkin; } set { s_skin = value; } }
        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        // ---- the pass: the script being called, its control ids, groups and layout ----
        internal static MonoBehaviour s_owner;
        static int s_nextId;
        static MonoBehaviour s_hotOwner;
        static int s_hotId;
        static readonly List<Rect> s_clips = new List<Rect>();
        static readonly List<Vector2> s_offsets = new List<Vector2>();
        static Vector2 s_offset;
        internal static string s_nextControlName;

        // Before each script's OnGUI call, as Unity does.
        internal static void BeginCall(MonoBehaviour owner, Event e)
        {
            s_owner = owner; s_nextId = 0;
            s_skin = null; depth = 0; color = Color.white; matrix = Matrix4x4.identity;
            s_clips.Clear(); s_offsets.Clear(); s_offset = Vector2.zero; s_nextControlName = null;
            GUILayout.Clear();
            Event.current = e;
        }
        internal static void EndPass(bool releaseHot)
        {
            if (releaseHot) s_hotOwner = null;
            s_owner = null; Event.current = null;
        }
        internal static void Reset()
        {
            s_builtinSkin = new GUISkin { name = "BuiltinSkin" };
            EndPass(true);
            s_skin = null; depth = 0; color = Color.white; matrix = Matrix4x4.identity;
        }

        internal static Vector2 Offset { get { return s_offset; } }

        // The rect on the screen (top-left origin) after the groups and the matrix.
        internal static Rect ToScreen(Rect r)
        {
            float x0 = r.xMin + s_offset.x, y0 = r.yMin + s_offset.y, x1 = r.xMax + s_offset.x, y1 = r.yMax + s_offset.y;
            Matrix4x4 m = matrix;
            Vector3 a = m.MultiplyPoint3x4(new Vector3(x0, y0, 0f)), b = m.MultiplyPoint3x4(new Vector3(x1, y0, 0f));
            Vector3 c = m.MultiplyPoint3x4(new Vector3(x0, y1, 0f)), d = m.MultiplyPoint3x4(new Vector3(x1, y1, 0f));
            return Rect.MinMaxRect(Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)),
                Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x)), Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y)));
        }

        // The event's position mapped back through the matrix, in the current group's coordinates.
        internal static Vector2 ToLocal(Vector2 screen)
        {
            Vector2 p = matrix.inverse.MultiplyPoint3x4(screen);
            return p - s_offset;
        }

        internal static bool Hit(Rect r, Vector2 screen)
        {
            Vector2 p = matrix.inverse.MultiplyPoint3x4(screen);
            foreach (Rect clip in s_clips) if (!clip.Contains(p)) return false;
            return r.Contains(p - s_offset);
        }

        internal static void Record(string kind, Rect r, string text, Texture texture, GUIStyle style, ScaleMode scaleMode = ScaleMode.StretchToFill)
        {
            Event e = Event.current;
            if (e == null || e.type != EventType.Repaint) return;
            Host.Drawn.Add(new Host.DrawnItem(kind, ToScreen(r), text, texture, style, color, depth, scaleMode, s_owner));
        }

        internal static int NextId() { return ++s_nextId; }
        internal static bool IsHot(int id) { return s_hotOwner == s_owner && s_hotOwner != null && s_hotId == id; }
        internal static void SetHot(int id) { s_hotOwner = s_owner; s_hotId = id; }
        internal static void ClearHot() { s_hotOwner = null; }

        // Pressed at MouseDown inside, answers true at the MouseUp that lands inside.
        internal static bool DoButton(Rect position, string text, Texture image, GUIStyle style)
        {
            int id = NextId();
            Record("Button", position, text, image, style);
            Event e = Event.current;
            if (e == null || e.m_button != 0) return false;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (Hit(position, e.mousePosition)) { SetHot(id); e.Use(); }
                    break;
                case EventType.MouseDrag:
                    if (IsHot(id)) e.Use();
                    break;
                case EventType.MouseUp:
                    if (IsHot(id)) { ClearHot(); e.Use(); return Hit(position, e.mousePosition); }
                    break;
            }
            return false;
        }

        internal static float DoSlider(Rect position, float value, float leftValue, float rightValue)
        {
            int id = NextId();
            value = leftValue < rightValue ? Mathf.Clamp(value, leftValue, rightValue) : Mathf.Clamp(value, rightValue, leftValue);
            Event e = Event.current;
            if (e != null && e.m_button == 0)
            {
                bool down = e.type == EventType.MouseDown && Hit(position, e.mousePosition);
                if (down) SetHot(id);
                if (down || (e.type == EventType.MouseDrag && IsHot(id)))
                {
                    float t = position.width > 0f ? Mathf.Clamp01((ToLocal(e.mousePosition).x - position.x) / position.width) : 0f;
                    value = leftValue + t * (rightValue - leftValue);
                    e.Use();
                }
                else if (e.type == EventType.MouseUp && IsHot(id)) { ClearHot(); e.Use(); }
            }
            Record("Slider", position, value.ToString(System.Globalization.CultureInfo.InvariantCulture), null, skin.horizontalSlider);
            return value;
        }

        public static void SetNextControlName(string name) { s_nextControlName = name; }

        public static void Label(Rect position, string text) { Label(position, text, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null, style); }
        public static void Box(Rect position, string text) { Record("Box", position, text, null, skin.box); }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

        public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text, null, style); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return DoButton(position, content == null ? "" : content.text, content == null ? null : content.image, style);
        }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true); }
        /// <summary>
        /// alphaBlend is ignored here and the recorded item carries no blend flag, while in Unity
        /// it chooses whether the texture's alpha is blended.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            if (Event.current == null || Event.current.type != EventType.Repaint) return;
            if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
            Record("Texture", position, null, image, null, scaleMode);
        }

        /// <summary>
        /// The clip rect only limits Hit. Record does not cut drawn items to the group as Unity
        /// clips what it renders, so a recorded rect can reach past its group.
        /// </summary>
        public static void BeginGroup(Rect position)
        {
            s_clips.Add(new Rect(position.x + s_offset.x, position.y + s_offset.y, position.width, position.height));
            s_offsets.Add(s_offset);
            s_offset += position.position;
        }
        public static void EndGroup()
        {
            if (s_offsets.Count == 0) { Debug.LogError("GUI Error: You are popping more GUIClips than you pushed."); return; }
            s_offset = s_offsets[s_offsets.Count - 1];
            s_offsets.RemoveAt(s_offsets.Count - 1);
            s_clips.RemoveAt(s_clips.Count - 1);
        }

        // The contents are drawn at position minus the scroll, kept within the view's extent.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            // No scrollbars are drawn or given room here, and no wheel or drag input moves the
            // view. Unlike Unity, the clamp leaves no space for scrollbars, and only the caller
            // changes scrollPosition.
            scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.xMax - position.width));
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.yMax - position.height));
            BeginGroup(position);
            s_offset -= scrollPosition;
            return scrollPosition;
        }
        public static void EndScrollView() { EndGroup(); }
    }

    // Lays controls out top to bottom in the current area (the screen unless BeginArea gave one).
    public static class GUILayout
    {
        class Group { public float x, y, width, startY; public GUIStyle style; public int drawIndex; public bool area; }
        static readonly List<Group> s_groups = new List<Group>();

        internal static void Clear() { s_groups.Clear(); }

        static Group Current
        {
            get
            {
                if (s_groups.Count == 0) s_groups.Add(new Group { width = Screen.width, area = true });
                return s_groups[s_groups.Count - 1];
            }
        }

        /// <summary>
        /// Each control's rect is fixed in the same pass, from the running y and the group's full
        /// width. Unity measures in a separate Layout event and places controls in later events,
        /// and there is no horizontal grouping here.
        /// </summary>
        static Rect Next(GUIStyle style, Func<float, float> height)
        {
            Group g = Current;
            float w = g.width - style.margin.horizontal;
            var r = new Rect(g.x + style.margin.left, g.y + style.margin.top, w, height(w));
            g.y = r.yMax + style.margin.bottom;
            return r;
        }

        public static void BeginArea(Rect screenRect)
        {
            GUI.BeginGroup(screenRect);
            s_groups.Add(new Group { width = screenRect.width, area = true });
        }
        public static void EndArea()
        {
            if (s_groups.Count > 0 && s_groups[s_groups.Count - 1].area) s_groups.RemoveAt(s_groups.Count - 1);
            GUI.EndGroup();
        }

        public static void BeginVertical() { BeginVertical(GUIStyle.none); }
        public static void BeginVertical(GUIStyle style)
        {
            Group parent = Current;
            s_groups.Add(new Group
            {
                x = parent.x + style.margin.left + style.padding.left, y = parent.y + style.margin.top + style.padding.top,
                startY = parent.y, width = parent.width - style.margin.horizontal - style.padding.horizontal, style = style, drawIndex = Host.Drawn.Count
            });
        }
        // The group's box is drawn behind its contents.
        public static void EndVertical()
        {
            if (s_groups.Count < 2 || s_groups[s_groups.Count - 1].area) { Debug.LogError("GUILayout: Mismatched LayoutGroup.EndVertical"); return; }
            Group g = s_groups[s_groups.Count - 1];
            s_groups.RemoveAt(s_groups.Count - 1);
            Group parent = Current;
            GUIStyle s = g.style;
            var r = new Rect(parent.x + s.margin.left, g.startY + s.margin.top, parent.width - s.margin.horizontal, g.y - g.startY - s.margin.top + s.padding.bottom);
            parent.y = r.yMax + s.margin.bottom;
            Event e = Event.current;
            if (e != null && e.type == EventType.Repaint && !string.IsNullOrEmpty(s.name))
            {
                int count = Host.Drawn.Count;
                GUI.Record("Box", r, null, null, s);
                if (Host.Drawn.Count > count)
                {
                    Host.DrawnItem box = Host.Drawn[count];
                    Host.Drawn.RemoveAt(count);
                    Host.Drawn.Insert(Math.Min(g.drawIndex, count), box);
                }
            }
        }

        public static void Space(float pixels) { Current.y += pixels; }

        public static void Label(string text)
        {
            GUIStyle style = GUI.skin.label;
            var content = new GUIContent(text);
            GUI.Label(Next(style, w => style.CalcHeight(content, w)), text, style);
        }

        public static bool Button(string text)
        {
            GUIStyle style = GUI.skin.button;
            var content = new GUIContent(text);
            return GUI.Button(Next(style, w => style.CalcHeight(content, w)), text, style);
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            GUIStyle style = GUI.skin.horizontalSlider;
            return GUI.DoSlider(Next(style, w => style.CalcHeight(null, w)), value, leftValue, rightValue);
        }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }

    // Placed by its transform: position in viewport coordinates, scale as a fraction of the
    // screen around it, then grown by pixelInset.
    public class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }

        internal Rect ScreenRect
        {
            get
            {
                Vector3 p = transform.position, s = transform.localScale;
                float w = s.x * Screen.width, h = s.y * Screen.height;
                Rect inset = pixelInset;
                return new Rect(p.x * Screen.width - w * 0.5f + inset.x, p.y * Screen.height - h * 0.5f + inset.y, w + inset.width, h + inset.height);
            }
        }

        public bool HitTest(Vector3 screenPosition) { return ScreenRect.Contains(screenPosition); }
    }
}
