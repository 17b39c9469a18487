/*
 * Raises the fill by one percent per frame until it meets LoadingScene.ProgressValue. At 100 it
 * waits 500 ms, then sets Main_Menu, which starts Fadeout.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using API;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    private int Currentvalue;
    private Image imgProgressbar;

    // Start is called before the first frame update
    void Start()
    {
        imgProgressbar = this.gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    async void Update()
    {
        
        if (LoadingScene.ProgressValue > Currentvalue)
        {
            Currentvalue++;
            imgProgressbar.fillAmount = Currentvalue / 100f;
            // Currentvalue only grows while below the target, so it equals 100 just once.
            if(Currentvalue == 100)
            {
                await UniTask.Delay(500);
                LoadingScene.Main_Menu = true;
            }
        } 
        
    }    
}
