using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// To click transparent pixels but limit hit area with a custom sprite
/// </summary>
public class Clickable_Area_For_Buttons : MonoBehaviour
{

    private void Start()
    {
        this.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
    }

}
