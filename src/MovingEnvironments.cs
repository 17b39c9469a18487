/*
 * Scrolls a background sprite left while the mini game runs and loops it by one sprite width.
 */
using UnityEngine;

public class MovingEnvironments : MonoBehaviour
{
    [SerializeField] float RelativeSpeed = 0;
    float curSpeed = 0;

    float actualSpeed = 0;

    float textureLength;
    float startingPos;

    void Start()
    {
        textureLength = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        startingPos = transform.position.x;
    }

    void Update()
    {
        if (actualSpeed <= 0)
            return;

        var newPos = new Vector3(transform.position.x - (RelativeSpeed * 0.75f * actualSpeed), transform.position.y, transform.position.z);
        // Once the sprite is more than one width left of its start, it jumps right by that width:
        // with width 10 and start 0, a position of -10.2 becomes -0.2.
        if (startingPos - newPos.x > textureLength)
            newPos.x += textureLength;
        transform.position = newPos;
    }

    void FixedUpdate()
    {
        var state = MiniGameHorse.State;
        if (state == MiniGameHorseState.Opening || state == MiniGameHorseState.CountingDown || state == MiniGameHorseState.Finishing || state == MiniGameHorseState.Checkpoint)
            curSpeed = 0;
        else if (state == MiniGameHorseState.Running)
            curSpeed = 1;

        // Eases toward the target speed by 2% of the gap per physics step (0, 0.02, 0.0396...) and
        // snaps to it once within 0.01. States not listed keep the previous target.
        var t = curSpeed - actualSpeed;

        if (t < 0.01 && t > -0.01)
            actualSpeed = curSpeed;
        else
            actualSpeed = actualSpeed + t * 0.02f;
    }
}
