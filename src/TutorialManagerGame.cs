/*
 * Shows one child page per tutorial step from 4 to 10, stored in Settings.Data.TutorialStep, and
 * places an animated character for steps 5 to 10. NextPage advances only when the caller's page
 * matches the stored step. Skip resets the step to 0 and hides every page. OnEnable sends any step
 * above 4 back to 5.
 */
using UnityEngine;

public class TutorialManagerGame : MonoBehaviour
{
    [SerializeField] ///step 5 : Animations M1-2-3 -W
    private Animator anim;
    [SerializeField]  ///step 5 : Animations M1-2-3 -W
    private RectTransform characterPos;

    public static TutorialManagerGame Instance;

    public void ShowTutorial()
    {
        var tutorialState = Settings.Data.TutorialStep;

        // Steps outside 4 to 10 leave the pages unchanged. Step 11, reached after page 10, is
        // ignored here.
        if (tutorialState < 4 || tutorialState > 10)
            return;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "TUTORIAL", tutorialState.ToString());

        // All children, the character included, are hidden first so that only the step's page and
        // the character end up active.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        gameObject.GetChild(tutorialState.ToString()).SetActive(true);
        gameObject.GetChild("Character").SetActive(true);
        // The test group selects the M or W clip set. Step 4 has no case, so the character keeps
        // whatever clip and placement it had.
        var male = GameData.GetTestGroup() == EnmFormGroup.Male;
        switch (tutorialState)
        {
            case 5:
                anim.Play(male ? "M1" : "W1");
                characterPos.anchoredPosition = new Vector2(-565, -370);
                characterPos.localScale = new Vector3(1, 1, 1);
                // Step 5 fills its bubble from GameData.world names, so world data must be loaded
                // before this page is shown.
                gameObject.GetChild("5/SceneMask/Bubble/Text").GetComponent<RTLTMPro.RTLTextMeshPro>().text = "'" + GameData.world.FirstName + "' آقای قصه‌ی ما، اهل شهر " + GameData.world.CurrentCityName + " توی استان زیبای " + GameData.world.ProvinceName + " هست. استانی به همین زیبایی که اینجا میبینی!";
                break;
            case 6:
                anim.Play(male ? "M3" : "W3");
                characterPos.anchoredPosition = new Vector2(2000, -346);
                characterPos.localScale = new Vector3(0.75f, 0.75f, 1);
                break;
            case 7:
                anim.Play(male ? "M3" : "W3");
                characterPos.anchoredPosition = new Vector2(2000, -346);
                characterPos.localScale = new Vector3(0.75f, 0.75f, 1);
                break;
            case 8:
                anim.Play(male ? "M1" : "W1");
                characterPos.anchoredPosition = new Vector2(-1411, -384);
                characterPos.localScale = new Vector3(1, 1, 1);
                break;
            case 9:
                anim.Play(male ? "M2" : "W2");
                characterPos.anchoredPosition = new Vector2(-1280, -357);
                characterPos.localScale = new Vector3(1, 1, 1);
                break;
            case 10:
                anim.Play(male ? "M3" : "W3");
                characterPos.anchoredPosition = new Vector2(1447, -346);
                characterPos.localScale = new Vector3(0.75f, 0.75f, 1);
                break;
            default:
                break;
        }
    }

    public void NextPage(int currentPage)
    {
        if (!gameObject.activeInHierarchy)
            return;
        // The page check makes repeated presses harmless. At step 6, the first call with page 6
        // moves to 7, and a second call with page 6 does nothing.
        if (Settings.Data.TutorialStep == currentPage)
        {
            Settings.Data.TutorialStep++;
            ShowTutorial();
        }
    }

    public void HomeClicked()
    {
        // A step of 0 means no tutorial is running, so nothing is reset or logged.
        if (Settings.Data.TutorialStep > 0)
            Skip();
    }

    public void Skip()
    {
        Settings.Data.TutorialStep = 0;
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "TUTORIAL");
        Settings.Save();
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        Instance = this;
        // Resuming always restarts at page 5, so a saved step of 8 becomes 5. Steps of 4 or below
        // are not shown from here.
        if (Settings.Data.TutorialStep > 4)
        {
            Settings.Data.TutorialStep = 5;
            Settings.Save();
            ShowTutorial();
        }
    }
}
