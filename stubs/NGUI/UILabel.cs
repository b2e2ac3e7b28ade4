// Small replacement for NGUI 2's UILabel: text, password masking and the game's two extra colours
// (bColor/eColor). The host's screen printout shows the text, without NGUI colour codes like [e9e162]..[-].
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    string mText = "";
    public bool password;
    public Color bColor = Color.white;
    public Color eColor = Color.white;
    // The UIInput this label displays; the input describes itself, so the label stays quiet.
    internal UIInput input;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public override Vector2 relativeSize
    {
        get
        {
            // Roughly the printed size in font heights: CJK characters one wide, others half.
            string[] lines = Strip(mText).Split('\n');
            float w = 0f;
            foreach (string l in lines)
            {
                float lw = 0f;
                foreach (char c in l) lw += c > 0x2E80 ? 1f : 0.5f;
                w = Mathf.Max(w, lw);
            }
            return new Vector2(w, lines.Length);
        }
    }

    public static string Strip(string s)
    {
        return Regex.Replace(s, @"\[([0-9a-fA-F]{6}|-)\]", "");
    }

    public override string HostDescribe()
    {
        if (input != null || mText.Length == 0 || !isVisible) return null;
        return "label: " + (password ? new string('*', mText.Length) : Strip(mText));
    }
}
