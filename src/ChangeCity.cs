/*
 * Swaps the game scene's background and symbol sprites for the world's current city behind a black
 * overlay. The overlay reference and the last applied city name are static, shared by all
 * instances and the static methods. Check(true) fades to black only when the city name changed.
 * Check(false) starts fully black and always reloads. Both finish by fading back in.
 */
using API;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class ChangeCity : MonoBehaviour
{
    public static string curCity = "";
    static GameObject FadeObject;
    void Start()
    {
        FadeObject = gameObject.GetChild("Fade");

        Check(false);
    }

    void Awake()
    {
        FadeObject = gameObject.GetChild("Fade");

        Check(false);
    }

    /// <summary>
    /// Does nothing until some instance has found its Fade child and a world is loaded.
    /// </summary>
    public async static void Check(bool showFadeOut = true)
    {
        if (FadeObject == null) {
            return;
        }
        if (GameData.world == null){return;}
        if (curCity == GameData.world.CurrentCityName && showFadeOut)
        {
            return;
        }

        if (showFadeOut)
        {
            await FadeOut();
        }
        else
        {
            FadeObject.GetComponent<Image>().color = new Color(0, 0, 0, 1f);
            FadeObject.SetActive(true);
        }
        await ChangeCityImages();
        await FadeIn();
        return;
    }

    static async UniTask FadeOut()
    {
        if (FadeObject == null) {
            return;
        }
        float t = 0;
        var image = FadeObject.GetComponent<Image>();
        image.color = new Color(0, 0, 0, 0);
        FadeObject.SetActive(true);
        // Ten steps of 0.1, one per frame, take the overlay from clear to opaque.
        while (t < 1)
        {
            t += 0.1f;
            if (t > 1)
            {
                t = 1;
            }
            image.color = new Color(0, 0, 0, t);
            await UniTask.NextFrame();
        }
    }

    static async UniTask FadeIn()
    {
        if (FadeObject == null) {
            return;
        }
        float t = 1;
        var image = FadeObject.GetComponent<Image>();
        image.color = new Color(0, 0, 0, 1);
        FadeObject.SetActive(true);
        while (t > 0)
        {
            // Steps of 0.07 clamp to 0 on the fifteenth frame, after which the overlay is hidden.
            t -= 0.07f;
            if (t < 0) {
                t = 0;
            }
            image.color = new Color(0, 0, 0, t);
            await UniTask.NextFrame();
        }

        FadeObject.SetActive(false);
    }

    public static async UniTask ChangeCityImages()
    {
        var bkg_Img = GameObject.Find("Canvas/Mask/Game/Background").GetComponent<Image>();
        var res = await Base.Load_Resource(GameData.world.CityBackgroundImage);
        bkg_Img.sprite = res;

        // A null or empty symbol name falls back to the bundled "symbol" sprite.
        if (GameData.world.CitySymbolImage != null && GameData.world.CitySymbolImage.Length > 0)
        {
            var symbol_Img = GameObject.Find("Canvas/Mask/Game/Symbol").GetComponent<Image>();
            res = await Base.Load_Resource(GameData.world.CitySymbolImage);
            symbol_Img.sprite = res;
        }
        else
        {
            GameObject.Find("Canvas/Mask/Game/Symbol").GetComponent<Image>().sprite = Resources.Load<Sprite>("symbol");
        }
        // curCity is set only after both sprites are applied, so the comparison in Check matches
        // what is shown.
        curCity = GameData.world.CurrentCityName;
    }
}
