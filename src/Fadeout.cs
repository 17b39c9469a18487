/*
 * Fades a black overlay in over about one second once LoadingScene.Main_Menu is raised, then loads
 * and activates MainMenuScene once.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Fadeout : MonoBehaviour
{
    private Image image;
    private float value;
    private bool loaded;

    private void Start()
    {
        image = GetComponent<Image>();
        value = 0f;
        loaded = false;
    }

    private async void Update()
    {
        if (value > 0f)
        {
            // Update keeps running every frame while the load is awaited, so the loaded flag stops
            // a second load from starting.
            if (value >= 100f && !loaded)
            {
                loaded = true;
                await SceneManager.LoadSceneAsync("MainMenuScene");
                SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainMenuScene"));
            }
            if (value < 100f)
            {
                // Adds 100 per second, so starting from 1 the alpha reaches 1 after about 0.99 s.
                value += Time.deltaTime * 100;
                image.color = new Color(0f, 0f, 0f, value / 100);
            }
        }
        else
        {
            if (LoadingScene.Main_Menu)
            {
                LoadingScene.Main_Menu = false;
                value = 1f;
            }
        }
    }
}
