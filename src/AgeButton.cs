/*
 * Handles a button press that ages the current world on the server. It then swaps in the returned
 * world and inventory, plays a black flash and pre-caches the new world's action icons. The
 * listener is added on enable and removed on disable, so it is registered once while active.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using API;

public class AgeButton : MonoBehaviour
{
    [SerializeField] GameObject FadeObject;
    void OnEnable()
    {
        this.GetComponent<Button>().onClick.AddListener(Clicked);
    }

    private async void Clicked() {
        GameManager.Instance.ShowLoading();
        var res = await Game.Age_World(GameData.Current_World_ID);
        await Resources.UnloadUnusedAssets();
        GameManager.Instance.HideLoading();
        if (!res.Success) {
            return;
        }
            // These events go out before GameData.world is replaced, so Age is still the old age:
            // one completes it and the other starts the next.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "AGE", GameData.Current_World_ID, GameData.world.Age);
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "AGE", GameData.Current_World_ID, GameData.world.Age + 1);
            // Not awaited, so the flash runs over the following frames while the world below is
            // swapped and Changed fires.
            PlayFadeing();
            GameData.world = res.Response.World;
            GameData.Inventory = res.Response.Inventory;
            GameData.world.Changed();
            await StartCacheIcons();
    }
    private async void PlayFadeing()
    {
        Color c = new Color(0,0,0,0);
        bool increase = true;
        var img = FadeObject.GetComponent<Image>();
        FadeObject.SetActive(true);
        img.color = c;
        float t = 0;
        do {
            // Alpha climbs 0.1 per frame to 1, then drops 0.07 per frame until it reaches 0 or
            // below.
            t += increase ? 0.1f : -0.07f;
            if (t >= 1 & increase) {
                t = 1;
                increase = false;
            }
            else if (t <= 0 && !increase) {
                break;
            }
            img.color = new Color(0,0,0, t);
            await UniTask.NextFrame();
        }while(true);
        

        FadeObject.SetActive(false);
    }

    private bool caching = false;
    private async UniTask StartCacheIcons(){
        // A call made while an earlier run is still loading returns at once. Icons are fetched one
        // after another.
        if (caching) {
            return;
        }
        caching = true;
        for(int i = 0; i < GameData.world.Actions.Length; i ++) {
            await Base.Cache_Resource(GameData.world.Actions[i].Icon);
        }
        caching = false;
    }

    void OnDisable()
    {
        this.GetComponent<Button>().onClick.RemoveListener(Clicked);
    }
}
