/*
 * Shows the game-over panel once the current world reports that its character is no longer alive.
 * The panel is filled with the avatar, full name, father's name and age at death, and offers a
 * button that returns to the main menu. OnEnable and OnDisable add and remove the button listener
 * as a pair.
 */
using Cysharp.Threading.Tasks;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    private Button btnMainMenu;
    private GameObject GameOverObject;
    void OnEnable()
    {
        GameOverObject = gameObject.GetChild("Gameover");
        this.btnMainMenu = GameOverObject.transform.Find("MainMenuButton").GetComponent<Button>();
        this.btnMainMenu.onClick.AddListener(BackToMainMenu);
    }

    /// <summary>
    /// The loading indicator covers the awaited reload of user data. The selected world id and name
    /// are cleared before MainMenuScene loads.
    /// </summary>
    async void BackToMainMenu()
    {
        GameManager.Instance.ShowLoading();
        await GameManager.Instance.ReloadUserData();
        GameManager.Instance.HideLoading();
        GameData.Current_World_ID = null;
        GameData.World_Name = "";
        SceneManager.LoadScene("MainMenuScene");
    }

    void OnDisable()
    {
        this.btnMainMenu.onClick.RemoveListener(BackToMainMenu);
    }

    private async void FixedUpdate()
    {
        // Runs on each physics step. An inactive panel shows that it has not been filled yet.
        if (GameData.world != null && !GameData.world.IsAlive && !GameOverObject.activeInHierarchy)
        {
            Image avatar = GameOverObject.GetChild("Ground/Avatar").GetComponent<Image>();
            avatar.sprite = await API.Base.Load_Resource(GameData.world.Avatar);
            // Each label and its Inner child receive the same text.
            GameOverObject.GetChild("Ground/Texts/Fullname").GetComponent<RTLTextMeshPro>().text = GameOverObject.GetChild("Ground/Texts/Fullname/Inner").GetComponent<RTLTextMeshPro>().text = GameData.world.Fullname;
            GameOverObject.GetChild("Ground/Texts/Father").GetComponent<RTLTextMeshPro>().text = GameOverObject.GetChild("Ground/Texts/Father/Inner").GetComponent<RTLTextMeshPro>().text = "فرزند " + GameData.world.FatherName;
            GameOverObject.GetChild("Ground/Texts/Age").GetComponent<RTLTextMeshPro>().text = GameOverObject.GetChild("Ground/Texts/Age/Inner").GetComponent<RTLTextMeshPro>().text = "وفات: " + GameData.world.Age.ToString() + " سالگی";
            GameOverObject.SetActive(!GameData.world.IsAlive);
        }
    }

}
