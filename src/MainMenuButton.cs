/*
 * Loads MainMenuScene and starts the start music when the attached button is clicked. The listener
 * is added on enable and removed on disable.
 */
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    void Start()
    {
        if (!GameData.Loaded)
        {
            // Without loaded game data, the first scene in the build is loaded instead.
            SceneManager.LoadScene(0);
            return;
        }
    }
    void OnEnable()
    {
        this.GetComponent<Button>().onClick.AddListener(Show_Main_menu);         
    }

    private void Show_Main_menu()
    {
        GameManager.Instance.PlayStartMusic();        
        SceneManager.LoadScene("MainMenuScene");
    }
    void OnDisable()
    {
        this.GetComponent<Button>().onClick.RemoveListener(Show_Main_menu);
    }
}
