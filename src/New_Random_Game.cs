/*
 * Opens the random-character dialog. Start_New fetches characters from Game.Get_Random_Characters,
 * caches all their avatar images, and fills four character slots with name, gender label, city and
 * avatar. It then sets the start-button title and hands the characters to Dialog_New_Random with
 * Selection set to 1. A failure during fetching or caching hides the loader and shows a network
 * error before the dialog opens.
 */
using API;
using GameAnalyticsSDK;
using RTLTMPro;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class New_Random_Game : MonoBehaviour
{
    private GameObject dlgNewRandom;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(Start_New);

        // GameObject.Find skips inactive objects, so the hidden dialog is found by scanning all
        // loaded Transforms.
        dlgNewRandom = FindInActiveObjectByName("dlgNewRandom");
    }

    /// <summary>
    /// A fixed label, a dash and StartRandomGameElixirReq; for example, a requirement of 5 gives
    /// text ending in "-5".
    /// </summary>
    public string GetStartButtonTitle()
    {
        return "شروع زندگی -" + GameData.ServerSettings.StartRandomGameElixirReq.ToString();
    }

    public async void Start_New()
    {
        GameManager.Instance.ShowLoading();

        var res = await Game.Get_Random_Characters();
        if (!res.Success)
        {
            GameManager.Instance.HideLoading();
            GameManager.Instance.ShowNetworkError();
            return;
        }

        // Every character's avatar must cache successfully; the first failure aborts.
        for (int i = 0; i < res.Response.Characters.Length; i++)
            if (!await Base.Cache_Resource(res.Response.Characters[i].Avatar))
            {
                GameManager.Instance.HideLoading();
                GameManager.Instance.ShowNetworkError();
                return;
            }

        // Only the first four characters fill slots, so the response needs at least four.
        var c1 = res.Response.Characters[0];
        var c2 = res.Response.Characters[1];
        var c3 = res.Response.Characters[2];
        var c4 = res.Response.Characters[3];

        // Three lines joined by "\r\n": the full name, one gender label for Female and the other
        // for any other value, then the city name.
        dlgNewRandom.transform.Find("Box/Character1/Name").GetComponent<RTLTextMeshPro>().text = c1.First_Name + " " + c1.Last_Name + "\r\n" + ((c1.Gender == Gender.Female) ? "زن" : "مرد") + "\r\n" + c1.CityName;
        dlgNewRandom.transform.Find("Box/Character2/Name").GetComponent<RTLTextMeshPro>().text = c2.First_Name + " " + c2.Last_Name + "\r\n" + ((c2.Gender == Gender.Female) ? "زن" : "مرد") + "\r\n" + c2.CityName;
        dlgNewRandom.transform.Find("Box/Character3/Name").GetComponent<RTLTextMeshPro>().text = c3.First_Name + " " + c3.Last_Name + "\r\n" + ((c3.Gender == Gender.Female) ? "زن" : "مرد") + "\r\n" + c3.CityName;
        dlgNewRandom.transform.Find("Box/Character4/Name").GetComponent<RTLTextMeshPro>().text = c4.First_Name + " " + c4.Last_Name + "\r\n" + ((c4.Gender == Gender.Female) ? "زن" : "مرد") + "\r\n" + c4.CityName;
        // Sprites load one after another after the text is set.
        dlgNewRandom.transform.Find("Box/Character1/Avatar").GetComponent<Image>().sprite = await Base.Load_Resource(c1.Avatar);
        dlgNewRandom.transform.Find("Box/Character2/Avatar").GetComponent<Image>().sprite = await Base.Load_Resource(c2.Avatar);
        dlgNewRandom.transform.Find("Box/Character3/Avatar").GetComponent<Image>().sprite = await Base.Load_Resource(c3.Avatar);
        dlgNewRandom.transform.Find("Box/Character4/Avatar").GetComponent<Image>().sprite = await Base.Load_Resource(c4.Avatar);

        dlgNewRandom.transform.Find("Box/Start Button/Title").GetComponent<RTLTextMeshPro>().text = GetStartButtonTitle();
        dlgNewRandom.transform.Find("Box/Start Button/TitleShadow").GetComponent<RTLTextMeshPro>().text = GetStartButtonTitle();

        dlgNewRandom.SetActive(true);
        GameAnalytics.NewDesignEvent("DIALOG:OPEN:RANDOM_GAME");

        // Static state read elsewhere; it is set after the dialog becomes active, with Selection
        // starting at 1.
        Dialog_New_Random.Selection = 1;
        Dialog_New_Random.Characters = res.Response.Characters;


        GameManager.Instance.HideLoading();

        // Moves the tutorial to page 2 once the loader is hidden.
        TutorialManager.Instance.NextPage(2);
    }

    GameObject FindInActiveObjectByName(string name)
    {
        // Inactive objects are included; only those with no hide flags are compared. Names are
        // matched ignoring case, the first match is returned, and the result is null if nothing
        // matches.
        Transform[] objs = Resources.FindObjectsOfTypeAll<Transform>();
        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i].hideFlags == HideFlags.None && objs[i].name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return objs[i].gameObject;
            }
        }
        return null;
    }
    void Update()
    {
        
    }
}
