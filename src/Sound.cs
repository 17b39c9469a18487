/*
 * Keeps a button icon in step with the mute state: Start shows the music source's current mute,
 * and ToggleSound flips it through GameManager and shows the state that call returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sound : MonoBehaviour
{
    public Sprite MuteImage, UnmuteImage;
    public Image ImageToggle;
    public void ToggleSound()
    {
        Debug.Log("Toggled");

        var isMuted = GameManager.Instance.ToggleSound();

        if (ImageToggle != null)
        {
            ImageToggle.sprite = isMuted ? MuteImage : UnmuteImage;
        }
    }

    void Start()
    {
        if (ImageToggle != null)
        {
            ImageToggle.sprite = GameManager.Instance.MusicSource.mute ? MuteImage : UnmuteImage;
        }
    }
}
