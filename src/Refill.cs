/*
 * Shows a countdown to the next free life-elixir refill and requests the refill when it is due.
 * Once per second of physics time, it hides the timer when elixir is at the server maximum, starts
 * a refill once the due time has passed, or otherwise displays the remaining time. The refilling
 * flag keeps one request in flight at a time and pauses these checks meanwhile.
 */
using UnityEngine;
using RTLTMPro;
using Cysharp.Threading.Tasks;
using System;

public class Refill : MonoBehaviour
{
    private RTLTextMeshPro Text;
    private RTLTextMeshPro Shadow;
    private RTLTextMeshPro CurrentValue;

    private GameObject objRefill;

    float dT = 0;

    void Start()
    {
        objRefill = gameObject.GetChild("Refill");
        Text = objRefill.transform.Find("Title").GetComponent<RTLTextMeshPro>();
        Shadow = objRefill.transform.Find("Shadow").GetComponent<RTLTextMeshPro>();
    }

    void FixedUpdate()
    {
        dT += Time.fixedDeltaTime;
        if (dT < 1)
            return;
        dT = 0f;

        if (refilling)
            return;

        if (GameData.Inventory.GetValue(API.InventoryItemType.LifeElixir) >= GameData.ServerSettings.ElixirMaxRefill)
        {
            Set(false);
            return;
        }

        if (GameData.Next_Elxir_Refill.ToUniversalTime() < DateTime.UtcNow) //It's TIME!
        {
            Debug.LogWarning("Refill because: " + DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss") + " > " + GameData.Next_Elxir_Refill.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss"));
            Set(false);
            DoRefill();
        }
        else
        {
            var timeLeft = GameData.Next_Elxir_Refill.ToUniversalTime().Subtract(DateTime.UtcNow);
            Set(true, timeLeft.ToString("hh\\:mm\\:ss"));
        }
    }

    bool refilling = false;

    /// <summary>
    /// After a failed request the flag stays set for five more seconds, so the next attempt waits
    /// at least that long. On success, the next refill time restarts from now plus the server
    /// interval, and the new elixir count is written to this object's Title and Title Shadow
    /// labels.
    /// </summary>
    private async void DoRefill()
    {
        if (refilling)
            return;
        refilling = true;

        var res = await API.Game.Refill_Elixir();
        if (!res.Success)
        {
            await UniTask.Delay(5 * 1000);
            refilling = false;
            return;
        }

        GameData.Next_Elxir_Refill = DateTime.UtcNow.Add(TimeSpan.FromMinutes(GameData.ServerSettings.ElixirRefillIntervalMinute));
        GameData.Inventory = res.Response.Inventory;

        var elixirCount = GameData.Inventory.GetValue(API.InventoryItemType.LifeElixir);
        transform.Find("Title").GetComponent<RTLTextMeshPro>().text =
        transform.Find("Title Shadow").GetComponent<RTLTextMeshPro>().text = elixirCount.ToString();

        refilling = false;
    }

    bool currentState = false;
    string currentText = "";

    /// <summary>
    /// Toggles the panel only when visibility changes, and rewrites both labels only while shown
    /// and only when the text differs.
    /// </summary>
    private void Set(bool state, string text = "")
    {
        if (state != currentState)
        {
            objRefill.SetActive(state);
            currentState = state;
        }

        if (!currentState)
            return;

        if (currentText.Equals(text))
            return;
        currentText = text;

        Text.text = text;
        Shadow.text = text;
    }
}
