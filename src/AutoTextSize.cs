/*
 * Fits a text to a width range. It starts at MaxFontSize and shrinks one point at a time until the
 * preferred width plus 2 fits MaxWidth, then raises anything narrower to MinWidth.
 */
using UnityEngine;
using RTLTMPro;

public class AutoTextSize : MonoBehaviour
{
    public GameObject TextObject;
    public int MaxWidth;
    public int MinWidth;
    public float MaxFontSize;
    public void Set_Size()
    {
        var T = TextObject.GetComponent<RTLTextMeshPro>();
        T.fontSize = MaxFontSize;
        T.ForceMeshUpdate();
        float width = T.preferredWidth + 2;
        while (width > MaxWidth)
        {
            T.fontSize = T.fontSize - 1;
            T.ForceMeshUpdate();
            width = T.preferredWidth + 2;
        }
        if (width < MinWidth)
        {
            width = MinWidth;
        }
        var background = gameObject.GetComponent<RectTransform>();
        var tr = TextObject.GetComponent<RectTransform>();
        // The background gets the width minus twice the text's local x. For example, width 150
        // with the text at x = -10 gives 170.
        background.sizeDelta = new Vector2(width - 2 * tr.localPosition.x, background.sizeDelta.y);
        tr.sizeDelta = new Vector2(width, tr.sizeDelta.y);
    }
}
