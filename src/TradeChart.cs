/*
 * Every 0.2 s of fixed time, eases curPrice toward the current stock's last price, keeps the
 * latest 100 values in a queue and redraws them as a normalized line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class TradeChart : MonoBehaviour
{
    private void Start()
    {
        line = GetComponent<UILineRenderer>();
    }

    private void FixedUpdate()
    {
        dt += Time.fixedDeltaTime;
        if (dt < UPDATE_INTERVAL)
            return;
        dt = 0;
        var newPrice = TradeCenter.Instance.GetLastPrice(TradeCenter.Instance.currentStockId).price;
        // Moves 30% of the gap each tick. For example, 10 toward 20 gives 13, then 15.1.
        curPrice += (newPrice - curPrice) * 0.3f;
        if (lstPrices.Count >= CHART_POINTS)
            lstPrices.Dequeue();
        lstPrices.Enqueue(curPrice);
        UpdateChart();
    }

    void UpdateChart()
    {
        // A single point cannot form a line, so the chart is cleared.
        if (lstPrices.Count <= 1)
        {
            line.Points = new Vector2[0];
            return;
        }
        float[] arrPrices = new float[lstPrices.Count];
        float max=float.MinValue, min=float.MaxValue;
        int i = 0;
        foreach(var p in lstPrices)
        {
            arrPrices[i] = p;
            if(p>max)
                max=p;
            if(p<min)
                min=p;
            i++;
        }
        var denom = max - min;
        // A nearly flat series is cleared instead of dividing by a range close to zero.
        if(denom<0.001f)
        {
            line.Points = new Vector2[0];
            return;
        }
        var Points = new Vector2[lstPrices.Count];
        for(int j=0; j<lstPrices.Count; j++)
            Points[j] = new Vector2( j / (1.0f * CHART_POINTS), (arrPrices[j] - min) / denom);
        line.Points = Points;
    }

    public static float curPrice = 0;
    const int CHART_POINTS = 100;
    const float UPDATE_INTERVAL = 0.2f; //s, 5fps
    /// <summary>
    /// Static, so every TradeChart instance shares and feeds the same queue and price.
    /// </summary>
    public static Queue<float> lstPrices = new Queue<float>();
    UILineRenderer line;
    float dt;
}
