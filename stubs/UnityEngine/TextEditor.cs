// Stand-in for the Unity engine: TextEditor and the system clipboard (a plain string held in memory).
namespace UnityEngine
{
    public class GUIUtility
    {
        /// <summary>The stand-in clipboard.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public string text = "";
        int selectStart, selectEnd;

        public void SelectAll() { selectStart = 0; selectEnd = (text ?? "").Length; }

        /// <summary>Puts the selected part of the text on the clipboard (nothing if nothing is selected).</summary>
        public void Copy()
        {
            string t = text ?? "";
            int a = Mathf.Clamp(Mathf.Min(selectStart, selectEnd), 0, t.Length), b = Mathf.Clamp(Mathf.Max(selectStart, selectEnd), 0, t.Length);
            if (b > a) GUIUtility.systemCopyBuffer = t.Substring(a, b - a);
        }
    }
}
