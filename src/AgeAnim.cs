/*
 * Slides an age label in from the right whenever the world's age changes, holds it, then slides it
 * back out. Update compares GameData.world.Age with a cached age and rewrites and resizes the
 * label when they differ. It then steps a four-stage state machine driven by one timer that is
 * reset at each stage change. x1 is the resting x and x0 is x1 shifted right by the panel's width.
 */
using UnityEngine;
using RTLTMPro;

public class AgeAnim : MonoBehaviour
{
    RTLTextMeshPro ageText;
    RectTransform rt;
    float x0, x1;
    enum AnimStage
    {
        Entering,
        WaitingToExit,
        Exiting,
        Hidden
    };
    int age = -1;
    AnimStage nAnimStage = AnimStage.Hidden;
    float tAnimTimer = 0;
    /// <summary>
    /// x1 is captured only on the first enable, while the panel still sits at rest. Later enables
    /// may find it parked at x0. Resetting age to -1 makes the next Update treat any world age as
    /// new and replay the slide.
    /// </summary>
    void OnEnable()
    {
        if (ageText == null)
        {
            ageText = gameObject.GetComponentInChildren<RTLTextMeshPro>();
            rt = gameObject.transform as RectTransform;
            x1 = rt.localPosition.x;
        }
        nAnimStage = AnimStage.Hidden;
        Debug.LogWarning(x1);
        x0 = x1 + rt.sizeDelta.x;
        rt.localPosition = new Vector2(x0, rt.localPosition.y);
        age = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameData.world != null && GameData.world.Age != age)
        {
            age = GameData.world.Age;
            ageText.text = (age == 0 ? "صفر" : (object)age) + " سالگی";
            nAnimStage = AnimStage.Entering;
            tAnimTimer = 0;
            // Resizing must come before x0 is recomputed, because Set_Size changes sizeDelta and
            // so the off-screen offset.
            gameObject.GetComponent<AutoTextSize>().Set_Size();
            x0 = x1 + rt.sizeDelta.x;
            rt.localPosition = new Vector2(x0, rt.localPosition.y);
        }
        switch (nAnimStage)
        {
            case AnimStage.Entering:
                tAnimTimer += Time.deltaTime;
                if (tAnimTimer > 1)
                {
                    tAnimTimer = 1;
                }
                // The timer is clamped to exactly 1 so the equality test below holds. For example,
                // x1 = 100 and width 200 give x0 = 300, and after half a second the panel is at
                // 200.
                rt.localPosition = new Vector2(x0 + (x1 - x0) * tAnimTimer, rt.localPosition.y);
                if (tAnimTimer == 1)
                {
                    tAnimTimer = 0;
                    nAnimStage = AnimStage.WaitingToExit;
                }
                break;
            case AnimStage.WaitingToExit:
                tAnimTimer += Time.deltaTime;
                if (tAnimTimer >= 3)
                {
                    tAnimTimer = 0;
                    nAnimStage = AnimStage.Exiting;
                }
                break;
            case AnimStage.Exiting:
                tAnimTimer += Time.deltaTime;
                if (tAnimTimer > 1)
                {
                    tAnimTimer = 1;
                }
                rt.localPosition = new Vector2(x1 + (x0 - x1) * tAnimTimer, rt.localPosition.y);
                if (tAnimTimer == 1)
                {
                    tAnimTimer = 0;
                    nAnimStage = AnimStage.Hidden;
                }
                break;
        }
    }
}
