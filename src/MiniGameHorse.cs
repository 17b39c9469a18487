/*
 * Places the orthographic camera at start and lets the space key toggle the shared mini-game State
 * between Opening and Running.
 */
using UnityEngine;

//Attach to Camera
//Responsible for Camera movements

public class MiniGameHorse : MonoBehaviour
{
    public static MiniGameHorseState State = MiniGameHorseState.Opening;

    [SerializeField] Transform ReferencePoint;

    void Start()
    {
        SetCameraPosition();
    }

    private void SetCameraPosition()
    {
        var halfHeight = GetComponent<Camera>().orthographicSize;
        // Half width is half height times the aspect ratio. With size 5 on 1920×1080 it is about
        // 8.89, which puts the view's bottom-left corner on ReferencePoint.
        var halfWidth = halfHeight * Screen.width / Screen.height;

        transform.position = new Vector3(ReferencePoint.position.x + halfWidth, ReferencePoint.position.y + halfHeight, transform.position.z);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            State = (State == MiniGameHorseState.Opening) ? MiniGameHorseState.Running : MiniGameHorseState.Opening;
        }
    }
}
