/*
 * Opens the app's review page in an Android store app through an ACTION_VIEW intent launched from
 * the current Unity activity, then hides the dialog.
 */
using UnityEngine;

public class RateUsDialog : MonoBehaviour
{
    public void OpenRateUs()
    {
        try
        {
            var intentClass = new AndroidJavaClass("android.content.Intent");
            var intentObject = new AndroidJavaObject("android.content.Intent");
            var uriClass = new AndroidJavaClass("android.net.Uri");

            var uriString = "myket://comment?id=com.bramevio.theotherslife";

            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
            intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", uriString));

            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
            gameObject.SetActive(false);
        }
        catch (System.Exception e)
        {
            // Any exception is only logged with its message, and the dialog is hidden here just as
            // on success.
            Debug.Log("Error Openning Store:" + e.Message);
            gameObject.SetActive(false);
        }
    }
}
