/*
 * Runs a four-step tutorial whose progress lives in Settings.Data.TutorialStep and is saved on
 * every change. ShowTutorial hides the first five children, then shows the child named after the
 * step plus the guide character. The character's animation and position depend on the step and the
 * test group. NextPage advances the step, Skip sets it to 0, and any step outside 1 to 4 shows
 * nothing.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so it holds the most recently enabled instance.
    /// </summary>
    public static TutorialManager Instance;

    [SerializeField] Animator anim;
    [SerializeField] RectTransform characterPos;
    public void ShowTutorial()
    {
        for (int i = 0; i < 5; i++)
        {
            // GetChild throws if this object has fewer than five children.
            transform.GetChild(i).gameObject.SetActive(false);
        }

        int step = Settings.Data.TutorialStep;

        // 0 means skipped, and 5 (reached by NextPage(4)) means finished; both return with every
        // step hidden.
        if (step < 1 || step > 4)
            return;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "TUTORIAL", step);

        gameObject.GetChild(step.ToString()).SetActive(true);
        gameObject.GetChild("Character").SetActive(true);

        Debug.LogWarning("TestGroup: " + GameData.GetTestGroup(1));

        bool isMale = GameData.GetTestGroup(1) == EnmFormGroup.Male;

        Debug.LogWarning("Male: " + (isMale ? "Yes" : "No"));

        switch (step)
        {
            case 1:
                anim.Play(isMale ? "M1" : "W1");
                characterPos.anchoredPosition = new Vector2(3765f, 4600);
                characterPos.localScale = new Vector3(1, 1, 1);
                break;
            case 2:
                anim.Play(isMale ? "M2" : "W2");
                characterPos.anchoredPosition = new Vector2(3765f, 4600);
                characterPos.localScale = new Vector3(1, 1, 1);
                break;
            case 3:
                anim.Play(isMale ? "M1" : "W1");
                // Step 3 differs from the others only in the character's x position.
                characterPos.anchoredPosition = new Vector2(-10000f, 4600);
                characterPos.localScale = new Vector3(1, 1, 1);
                break;
            case 4:
                anim.Play(isMale ? "M2" : "W2");
                characterPos.anchoredPosition = new Vector2(3765f, 4600);
                characterPos.localScale = new Vector3(1, 1, 1);
                break;
            default: break;
        }
    }


    public void NextPage(int currentPage)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // Advances only when the reporting page matches the current step, so a stale or repeated
        // click does nothing; for example, step 2 with currentPage 2 becomes 3 and shows step 3.
        if (Settings.Data.TutorialStep == currentPage)
        {
            Settings.Data.TutorialStep++;
            Settings.Save();

            ShowTutorial();
        }
    }

    public void Skip()
    {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "TUTORIAL");
        Settings.Data.TutorialStep = 0;
        Settings.Save();

        for (int i = 0; i < 5; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        Instance = this;

        // Any saved progress restarts from step 1, while a saved 0 keeps the tutorial off.
        if (Settings.Data.TutorialStep > 0) // Show tutoria automatically
        {
            Settings.Data.TutorialStep = 1;
            Settings.Save();
            ShowTutorial();
        }
    }

    public void TutorialButtonClicked()
    {
        Settings.Data.TutorialStep = 1;
        Settings.Save();
        ShowTutorial();
    }
}
