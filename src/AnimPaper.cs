/*
 * Animates a diary panel open and closed by stepping through a sprite sequence over a fixed
 * duration, then shows the player's diary text once it is fully open. Clicked starts a transition
 * only from a resting state and Update advances the frame each tick. OnEnable must run first,
 * because it locates the panel and the text component that both of them use.
 */
using RTLTMPro;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AnimPaper : MonoBehaviour
{
    /// <summary>
    /// Clicks act only in Closed and Open; a transition already in progress runs to its end in
    /// Update first.
    /// </summary>
    enum AnimState
    {
        Closed = 0,
        Opening = 1,
        Open = 2,
        Closing = 3
    }

    private AnimState state = AnimState.Closed;

    public Sprite[] Sprites;
    const float Animation_Time = 0.25f;
    float t = 0;

    private RTLTextMeshPro text;
    private GameObject go;

    void OnEnable()
    {
        // The panel is found once and cached, its text component is looked up again on each
        // enable, and the panel starts hidden.
        if (go == null)
            go = GetGO();

        text = go.transform.Find("Scroll View/Viewport/Content/Text")
            .GetComponent<RTLTextMeshPro>();

        go.SetActive(false);
    }

    GameObject GetGO()
    {
        // FindObjectsOfTypeAll also returns inactive objects, which is needed because the panel is
        // kept deactivated; the first object named Diary (any case) whose parent is named Canvas
        // is returned, otherwise null.
        foreach (var o in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            if (o.name.Equals("Diary", System.StringComparison.InvariantCultureIgnoreCase) &&
                o.transform.parent.gameObject.name.Equals("Canvas", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return o;
            }
        }

        return null;
    }

    public void Clicked()
    {
        if (state == AnimState.Closed)
        {
            t = 0;
            go.SetActive(true);
            state = AnimState.Opening;
        }
        else if (state == AnimState.Open)
        {
            t = 0;
            state = AnimState.Closing;
        }
    }

    private Color colVisible = new Color(1, 1, 1, 1);
    private Color colInvisible = new Color(1, 1, 1, 0);
    private Color colTextVisible = new Color(0, 0, 0, 1);

    void Update()
    {
        if (state == AnimState.Opening)
        {
            t += Time.deltaTime;
            // Clamping keeps the index in range and makes the equality test below reachable. With
            // 5 sprites, t = 0.125 gives 0.125*4/0.25 = 2 and t = 0.25 gives 4, the last frame.
            if (t > Animation_Time) t = Animation_Time;
            int index = (int)(t * (Sprites.Length - 1) / Animation_Time);
            go.GetComponent<Image>().color = colVisible;
            go.GetComponent<Image>().sprite = Sprites[index];
            if (t == Animation_Time)
            {
                state = AnimState.Open;
                text.text = GetText();
                text.color = colTextVisible;
            }
        }
        else if (state == AnimState.Closing)
        {
            text.color = colInvisible;
            t += Time.deltaTime;
            if (t > Animation_Time) t = Animation_Time;
            // The same mapping reversed: with 5 sprites the index runs from 4 down to 0 as t
            // reaches the duration.
            int index = Sprites.Length - 1 - (int)(t * (Sprites.Length - 1) / Animation_Time);
            go.GetComponent<Image>().sprite = Sprites[index];
            go.GetComponent<Image>().color = colVisible;
            if (t == Animation_Time)
            {
                state = AnimState.Closed;
                go.GetComponent<Image>().color = colInvisible;
                text.color = colInvisible;
                go.SetActive(false);
            }
        }
    }

    private string GetText()
    {
        StringBuilder sb = new StringBuilder();
        // Each age with a non-empty entry gets a bold heading followed by its text; age zero is
        // written as a word and other ages as their number.
        for (int age = 0; age < GameData.world.Diary.Length; age++)
        {
            if (GameData.world.Diary[age].Length >= 1)
            {
                sb.Append("\r\n\r\n<b>");
                sb.Append(age == 0 ? "صفر" : (object)age);
                sb.Append(" سالگی:</b>\r\n");
                sb.Append(GameData.world.Diary[age]);
                sb.Append("</b>");
            }
        }

        return sb.ToString();
    }
}
