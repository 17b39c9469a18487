using UnityEngine;
using System.Collections;

public class Share : MonoBehaviour
{
    bool isFocus = false;
    bool isProcessing = false;

    public void OnClick()
    {
        if (!isProcessing)
            StartCoroutine(ShareTextInAnroid());
    }

    public IEnumerator ShareTextInAnroid()
    {
        var text = "سلام. بازی \"زندگی دیگران\" رو نصب کن و حسابی توی زندگی بقیه فوضولی کن! راستی یادت نره کد معرف من رو که " + GameData.OwnRefCode + " هست بزنی توش";
        isProcessing = true;
        if (!Application.isEditor)
        {
            //create object of Intent Class
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            //create object of intent
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            //set action on object.
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            //set type of shared data on object
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            //put subject in the intent
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "");
            //put User message in intend
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
            //call current activity.
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            //start activity passing with method all intend data.
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your text");
            currentActivity.Call("startActivity", chooser);
        }
        yield return new WaitUntil(() => isFocus);
        isProcessing = false;
    }

    void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }
}
