/*
 * Once a second, shows the promotion time left: the duration received at the last refresh minus
 * the time elapsed since then. At zero or below, the label keeps its last text.
 */
using UnityEngine;
using System;

public class PromotionTimer : MonoBehaviour
{
    float dTime;

    void FixedUpdate()
    {
        dTime += Time.fixedDeltaTime;
        if (dTime < 1)
            return;
        dTime = 0f;

        if (GameData.Promotion == null)
            return;

        var x = GameData.Promotion.ExpireTill.Subtract(DateTime.UtcNow.Subtract(GameData.LastRefreshTime.ToUniversalTime()));
        if (x.TotalSeconds <= 0)
            return;

        GetComponent<RTLTMPro.RTLTextMeshPro>().text = x.ToString("hh\\:mm\\:ss");
    }
}
