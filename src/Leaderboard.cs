/*
 * Shows the player's rank on a title label and its shadow, updating it every three seconds. It
 * also fills a leaderboard dialog with the player's own row and up to ten ranked rows, all read
 * from GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using Cysharp.Threading.Tasks;

public class Leaderboard : MonoBehaviour
{
    RTLTextMeshPro txtTitle, txtShadow;
    public GameObject dlgLeaderboard;
    void Start()
    {
        txtTitle = transform.Find("Title").GetComponent<RTLTextMeshPro>();
        txtShadow = transform.Find("Title Shadow").GetComponent<RTLTextMeshPro>();

        // A score of 0 shows "-" instead of a rank.
        txtTitle.text = txtShadow.text = GameData.Score == 0 ? "-" : GameData.Rank.ToString();
    }
    public async void ShowDialog()
    {
        GameManager.Instance.ShowLoading();

        dlgLeaderboard.transform.Find("Border/BG/UserPlace/Rank").GetComponent<RTLTextMeshPro>().text = GameData.Score == 0 ? "-" : GameData.Rank.ToString();
        dlgLeaderboard.transform.Find("Border/BG/UserPlace/Avatar/BG").GetComponent<UnityEngine.UI.Image>().color = GameData.Avatar_Background_Color;
        dlgLeaderboard.transform.Find("Border/BG/UserPlace/Avatar/Avatar").GetComponent<UnityEngine.UI.Image>().sprite = await API.Base.Load_Resource(GameData.Avatar);
        dlgLeaderboard.transform.Find("Border/BG/UserPlace/Username").GetComponent<RTLTextMeshPro>().text = GameData.Username;
        dlgLeaderboard.transform.Find("Border/BG/UserPlace/Score/Value").GetComponent<RTLTextMeshPro>().text = GameData.Score == 0 ? "-" : GameData.Score.ToString();

        Transform content = dlgLeaderboard.transform.Find("Border/BG/Scroll View/Viewport/Content");

        // Rows are named UP1 to UP10. Row i is shown only when the leaderboard has at least i
        // entries; for example, with 4 entries, UP1 to UP4 are filled and UP5 to UP10 are hidden.
        for(int i = 1; i <= 10; i++)
        {
            Transform row = content.Find("UP" + i.ToString());
            row.gameObject.SetActive(GameData.Leaderboard.Length >= i);
            if (GameData.Leaderboard.Length >= i)
            {
                // Rows are matched by each entry's Rank field, not its array position, so the
                // ranks 1 to Length must all be present.
                var user = GetRow(i);

                row.Find("Avatar/BG").GetComponent<UnityEngine.UI.Image>().color = GameData.IntToColor(user.AvatarColor);
                // Avatars load one after another, so the dialog appears only once every row's
                // image has loaded.
                row.Find("Avatar/Avatar").GetComponent<UnityEngine.UI.Image>().sprite = await API.Base.Load_Resource(user.Avatar);
                row.Find("Username").GetComponent<RTLTextMeshPro>().text = user.UserName;
                row.Find("Score/Value").GetComponent<RTLTextMeshPro>().text = user.Score.ToString();
            }
        }

        dlgLeaderboard.SetActive(true);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DIALOG:OPEN:LEADERBOARD");
        GameManager.Instance.HideLoading();
    }
    /// <summary>
    /// Linear search that returns the first entry with the given rank, or null if none has it.
    /// </summary>
    API.LeaderboardRow GetRow(int rank)
    {
        for(int i = 0; i < GameData.Leaderboard.Length; i++)
        {
            if (GameData.Leaderboard[i].Rank == rank)
                return GameData.Leaderboard[i];
        }
        return null;
    }
    float dt;
    void FixedUpdate()
    {
        // Accumulates the fixed timestep and refreshes the title once it reaches 3 seconds. With a
        // 0.02 step, that is every 150 fixed updates.
        dt += Time.fixedDeltaTime;
        if (dt < 3)
            return;

        dt = 0;
        txtTitle.text = txtShadow.text = GameData.Score == 0 ? "-" : GameData.Rank.ToString();
    }
}
