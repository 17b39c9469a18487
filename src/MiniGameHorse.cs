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
        var r = GetComponent<Camera>().orthographicSize;
        var x = r * Screen.width / Screen.height;

        transform.position = new Vector3(ReferencePoint.position.x + x, ReferencePoint.position.y + r, transform.position.z);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            State = (State == MiniGameHorseState.Opening) ? MiniGameHorseState.Running : MiniGameHorseState.Opening;
        }
    }
}
