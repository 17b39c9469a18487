/*
 * Shows a dialog for starting a new world from one of four preset characters. Start finds each
 * card's Image, Button and three Animation components, and wires each card button to the static
 * Selection field. Update polls Selection every frame; when it differs from _Selected_Item, it
 * rewinds all twelve animations and plays the three on the chosen card. Start_Button checks the
 * elixir requirement and builds a world from Characters[Selection - 1]. It then caches the city
 * images, stores the new world, ids and inventory in GameData, and preloads GameScene, holding
 * back activation until loading is nearly done.
 */
using System;
using System.Linq;
using RTLTMPro;
using API;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dialog_New_Random : MonoBehaviour
{
    /// <summary>
    /// Card number 1 to 4, or 0 when nothing is chosen. It is static, so it keeps its value after
    /// the dialog closes. CloseDialog clears only _Selected_Item, so when the dialog reopens,
    /// Update sees a mismatch and replays the highlight for the stored card.
    /// </summary>
    public static int Selection;
    public static Random_Character[] Characters;
    /// <summary>
    /// The Selection value that Update last turned into animations. Comparing against it makes the
    /// animation work happen once per change rather than every frame.
    /// </summary>
    private int _Selected_Item;
    /// <summary>
    /// One TopBar animation per card; the animw fields below hold each card's WhiteBack and
    /// WhiteTopBack animations.
    /// </summary>
    Animation anim1, anim2, anim3, anim4;
    Animation animw11, animw12, animw21, animw22, animw31, animw32, animw41, animw42;
    Image s1, s2, s3, s4;
    Color colSelected = new Color(1, 1, 1, 0.5f);
    Color colNotSelected = new Color(1, 1, 1, 0.0f);

    // Start is called before the first frame update
    void Start()
    {
        s1 = gameObject.transform.Find("Box/Character1").GetComponent<Image>();
        s2 = gameObject.transform.Find("Box/Character2").GetComponent<Image>();
        s3 = gameObject.transform.Find("Box/Character3").GetComponent<Image>();
        s4 = gameObject.transform.Find("Box/Character4").GetComponent<Image>();
        
        // The listeners only store the card number; the visual highlight follows on the next
        // Update.
        gameObject.transform.Find("Box/Character1").GetComponent<Button>().onClick.AddListener(() => Selection = 1);
        gameObject.transform.Find("Box/Character2").GetComponent<Button>().onClick.AddListener(() => Selection = 2);
        gameObject.transform.Find("Box/Character3").GetComponent<Button>().onClick.AddListener(() =>   
        {
            Selection = 3;
            // Choosing the third card also moves the tutorial to page 3.
            TutorialManager.Instance.NextPage(3);
        });
        gameObject.transform.Find("Box/Character4").GetComponent<Button>().onClick.AddListener(() => Selection = 4);

        gameObject.transform.Find("Box/Close Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
        gameObject.transform.Find("Box/Start Button").GetComponent<Button>().onClick.AddListener( Start_Button);

        // These hierarchy paths must exist, because GetComponent is called directly on each Find
        // result.
        anim1 = gameObject.transform.Find("Box/Character1/Rect/TopBar").GetComponent<Animation>();
        animw11 = gameObject.transform.Find("Box/Character1/Rect/WhiteBack").GetComponent<Animation>();
        animw12 = gameObject.transform.Find("Box/Character1/Rect/TopBar/WhiteTopBack").GetComponent<Animation>();

        anim2 = gameObject.transform.Find("Box/Character2/Rect/TopBar").GetComponent<Animation>();
        animw21 = gameObject.transform.Find("Box/Character2/Rect/WhiteBack").GetComponent<Animation>();
        animw22 = gameObject.transform.Find("Box/Character2/Rect/TopBar/WhiteTopBack").GetComponent<Animation>();

        anim3 = gameObject.transform.Find("Box/Character3/Rect/TopBar").GetComponent<Animation>();
        animw31 = gameObject.transform.Find("Box/Character3/Rect/WhiteBack").GetComponent<Animation>();
        animw32 = gameObject.transform.Find("Box/Character3/Rect/TopBar/WhiteTopBack").GetComponent<Animation>();

        anim4 = gameObject.transform.Find("Box/Character4/Rect/TopBar").GetComponent<Animation>();
        animw41 = gameObject.transform.Find("Box/Character4/Rect/WhiteBack").GetComponent<Animation>();
        animw42 = gameObject.transform.Find("Box/Character4/Rect/TopBar/WhiteTopBack").GetComponent<Animation>();

    }

    void CloseDialog()
    {
        // Clearing this without clearing Selection makes the next Update replay the stored card's
        // highlight.
        _Selected_Item = 0;

        StopAllAnimations();

        gameObject.SetActive(false);
    }

    public async void Start_Button()
    {
        // The player needs at least the server's required count of LifeElixir. Below that, a
        // not-enough dialog appears and the method returns before the loading screen is shown.
        if (GameData.Inventory.GetValue(InventoryItemType.LifeElixir) < GameData.ServerSettings.StartRandomGameElixirReq)
        {
            GameManager.Instance.ShowNotEnoughDialog(InventoryItemType.LifeElixir, true);
            return;
        }
        GameManager.Instance.ShowLoading();

        // Card numbers are 1-based and the array is 0-based, so Selection 1 reads element 0 and
        // Selection 4 reads element 3.
        var ch = Characters[Selection - 1];

        // The last argument is passed as false for this random-character flow.
        API_Response<ApiGenerateWorldResponse> apires = await Game.Generate_World(ch.First_Name, ch.Last_Name, ch.Gender, ch.City_ID, ch.Avatar_ID, ch.Race_ID, false);
        // On failure, only the loading screen and a toast are shown; GameData is left unchanged.
        if (!apires.Success)
        {
            GameManager.Instance.HideLoading();

            GameManager.Instance.ShowToast("متاسفانه امکان شروع دنیای جدید وجود ندارد!");
            return;
        }

        // Both city images are cached before the scene load starts.
        await Base.Cache_Resource(apires.Response.World.CityBackgroundImage);
        await Base.Cache_Resource(apires.Response.World.CitySymbolImage);

        GameManager.Instance.PlayGameMusic();

        GameData.world = apires.Response.World;
        // Changed is called right after the new world is assigned, before the ids and inventory
        // are copied over.
        GameData.world.Changed();

        GameData.Current_World_ID = apires.Response.Id;
        GameData.World_Name = apires.Response.WorldName;
        GameData.Inventory = apires.Response.Inventory;
        TutorialManager.Instance.NextPage(4);
        

        // With allowSceneActivation false, Unity stops reporting progress at 0.9 and isDone stays
        // false. The loop therefore waits until progress passes 0.89, then the analytics events
        // are sent and the scene is let through.
        AsyncOperation SceneAsyncOP = SceneManager.LoadSceneAsync("GameScene", LoadSceneMode.Single);
        SceneAsyncOP.allowSceneActivation = false;
        while (!SceneAsyncOP.isDone && SceneAsyncOP.progress <= 0.89f)
        {
            await UniTask.NextFrame();
        }

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RANDOM_GAME_START:" + GameData.Current_World_ID);
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "AGE", GameData.Current_World_ID, GameData.world.Age);

        SceneAsyncOP.allowSceneActivation = true;
        GameManager.Instance.HideLoading();
    }

    // Update is called once per frame
    void Update()
    {
        // Buttons only write Selection, so the animation switch happens here on the first frame
        // after a change.
        if(_Selected_Item != Selection)
        {
            _Selected_Item = Selection;

            // Everything is rewound first, so only the new card animates. A value outside 1 to 4
            // leaves all cards at rest.
            StopAllAnimations();
            switch (_Selected_Item)
            {
                case 1:
                   anim1.Play();
                   animw11.Play();
                   animw12.Play();
                   break;
                case 2:
                   anim2.Play();
                   animw21.Play();
                   animw22.Play();
                   break;
                case 3:
                   anim3.Play();
                   animw31.Play();
                   animw32.Play();
                   break;
                case 4:
                   anim4.Play();
                   animw41.Play();
                   animw42.Play();
                   break;
            }
        }
    }

    /// <summary>
    /// Setting the "SelectionAnimation" state to time 0 and calling Sample applies the clip's first
    /// frame before Stop. This returns the card to its starting look instead of freezing
    /// mid-animation. Each Animation must contain a state with that name.
    /// </summary>
    void StopAnimation(ref Animation anim)
    {
        anim["SelectionAnimation"].time = 0;
        anim.Sample();
        anim.Stop();
    }

    /// <summary>
    /// Resets all three animations on every one of the four cards.
    /// </summary>
    void StopAllAnimations()
    {
        StopAnimation(ref anim1);
        StopAnimation(ref anim2);
        StopAnimation(ref anim3);
        StopAnimation(ref anim4);
        StopAnimation(ref animw11);
        StopAnimation(ref animw21);
        StopAnimation(ref animw31);
        StopAnimation(ref animw41);
        StopAnimation(ref animw12);
        StopAnimation(ref animw22);
        StopAnimation(ref animw32);
        StopAnimation(ref animw42);
    }
}
