/*
 * A panel that starts hidden and flips its visibility on each ShowHide call, resetting Content's
 * position to the origin every time.
 */
using UnityEngine;

public class ExamplesList : MonoBehaviour
{

    public RectTransform Content;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void ShowHide()
    {
        gameObject.SetActive(!gameObject.activeSelf);
        Content.localPosition = Vector3.zero;
    }
}
