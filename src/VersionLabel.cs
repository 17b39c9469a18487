using UnityEngine;
using TMPro;

public class VersionLabel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        TMP_Text label = this.gameObject.GetComponent<TMP_Text>();
        label.text = "نسخه " + CONFIGS.APP_VERSION.ToString() + " " + CONFIGS.APP_VERSION_NAME;
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
