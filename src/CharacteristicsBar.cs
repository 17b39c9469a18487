/*
 * Shows one of four world stats as a percent label and a fill bar. Each frame it eases the
 * displayed number toward the stat and colours the bar green, yellow or pulsing red as the value
 * falls. The stat is picked once in Start from the GameObject's name.
 */
using UnityEngine;
using RTLTMPro;
using UnityEngine.UI;
using System;

public class CharacteristicsBar : MonoBehaviour
{
    private RTLTextMeshPro text;
    private Image bar;
    /// <summary>
    /// Starting at -1, which no byte stat can equal, forces the first Update to draw the bar, even
    /// for a stat of 0.
    /// </summary>
    private float current_Value = -1;
    private enum Characteristic {
       Health, Happiness, Look, Smartness
    }
    Characteristic characteristic;

    // Start is called before the first frame update
    void Start()
    {
        bar = transform.Find("Progress Bar/Bar/Fill").GetComponent<Image>();
        text = transform.Find("Percent").GetComponent<RTLTextMeshPro>();
        // Names match case-insensitively, and any other name falls back to Health.
        characteristic = this.gameObject.name.ToLower() switch
        {
            "health" => Characteristic.Health,
            "happiness" => Characteristic.Happiness,
            "look" => Characteristic.Look,
            "smartness" => Characteristic.Smartness,
            _ => Characteristic.Health
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (GameData.world != null)
        {
            float new_Value = Get_Value();
            if (new_Value != current_Value)
            {
                // Each frame moves a tenth of the gap, rounded away from zero so the step is at
                // least 1. From -1 toward 75 the step is ceil(7.6) = 8. From 50 toward 45 it is
                // floor(-0.5) = -1.
                double s = current_Value > new_Value ? Math.Floor((new_Value - current_Value) * 0.1) : Math.Ceiling((new_Value - current_Value) * 0.1);
                current_Value += (float)(s);
                if (Math.Abs(current_Value - new_Value) < 1)
                {
                    current_Value = new_Value;
                }
                text.text = current_Value.ToString("N0") + "%";
                bar.fillAmount = current_Value / 100;
                bar.color = GetColor(current_Value / 100);
            }
            // Low values are recoloured every frame, even when unchanged, because the red pulse
            // only advances when GetColor runs.
            if (current_Value <= 20) {
                bar.color = GetColor(current_Value / 100);
            } 
        }
    }
    static Color colGreen = new Color(0.004449993f, 0.9433962f, 0.1728062f);
    static Color colYellow = new Color(1, 0.9433962f, 0.1728062f);
    static Color colRedDark = new Color(0.7f, 0, 0);
    static Color colRedLight = new Color(1, 0, 0);
    float redT = 0;
    /// <summary>
    /// v is a 0 to 1 fraction, and colours are blended between the bands. For example, 0.65 gives
    /// halfway from yellow to green, and 0.25 gives halfway from light red to yellow.
    /// </summary>
    UnityEngine.Color GetColor(float v) {
        if (v >= 0.7) {
            return colGreen;
        } else if (v > 0.6) {
            return UnityEngine.Color.Lerp(colYellow, colGreen, (v - 0.6f)*10f);
        }
         else if (v > 0.3) {
            return colYellow;
        } else if (v > 0.2) {
            return UnityEngine.Color.Lerp(colRedLight, colYellow, (v - 0.2f)*10f);
        } else {
            // At 0.2 or below, redT cycles over two seconds: dark to light red in the first, back
            // to dark in the second. redT belongs to this instance.
            redT += UnityEngine.Time.deltaTime;
            if (redT > 2) {
                redT = 0;
            }
            if (redT < 1) {
                return UnityEngine.Color.Lerp(colRedDark, colRedLight, redT);
            } else {
                return UnityEngine.Color.Lerp(colRedLight, colRedDark, redT - 1);
            }
            
        }
    }

    private byte Get_Value()
    {
        byte output = 0;
        switch (characteristic)
        {
            case Characteristic.Health:
                output = GameData.world.Health;
                break;
            case Characteristic.Happiness:
                output = GameData.world.Happiness;
                break;
            case Characteristic.Look:
                output = GameData.world.Look;
                break;
            case Characteristic.Smartness:
                output = GameData.world.Smartness;
                break;
        }
        return output;
    }
}
