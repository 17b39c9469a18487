/*
 * Drives one horse sprite in the horse mini game. Start tints named child sprites and starts the
 * idle clip. Each physics step derives Running or Idle from the shared MiniGameHorse.State, and
 * the next Update switches the animation only when that state has changed, so clips are not
 * restarted every frame. A separate timer advances the horse's position by a random step every ten
 * seconds.
 */
using UnityEngine;

public class MG1Horse : MonoBehaviour
{
    public Color HairColor;
    public Color BodyColor;
    public Color SaddleColor;

    MG1HorseState currentState;
    MG1HorseState animState;

    short currentPosition = 0;

    public void SetColors()
    {
        transform.Find("Zin").GetComponent<SpriteRenderer>().color = SaddleColor;

        // Chained assignment is evaluated from the right, so every listed part receives BodyColor.
        transform.Find("LeftEar").GetComponent<SpriteRenderer>().color =
        transform.Find("LeftHand").GetComponent<SpriteRenderer>().color =
        transform.Find("LeftLeg").GetComponent<SpriteRenderer>().color =
        transform.Find("Hip").GetComponent<SpriteRenderer>().color =
        transform.Find("Head").GetComponent<SpriteRenderer>().color =
        transform.Find("RightEar").GetComponent<SpriteRenderer>().color =
        transform.Find("RightHand").GetComponent<SpriteRenderer>().color =
        transform.Find("Body").GetComponent<SpriteRenderer>().color =
        transform.Find("RightLeg").GetComponent<SpriteRenderer>().color = BodyColor;

        transform.Find("Tale").GetComponent<SpriteRenderer>().color =
        transform.Find("Yal").GetComponent<SpriteRenderer>().color = HairColor;
    }

    void Start()
    {
        SetColors();

        currentPosition = 0;
        currentState = animState = MG1HorseState.Idle;

        GetComponent<Animation>().Play("IdleHorse");
    }

    void Update()
    {
        if (animState != currentState)
        {
            animState = currentState;
            var anim = GetComponent<Animation>();

            anim.Play(
                animState == MG1HorseState.Idle ? "IdleHorse" :
                animState == MG1HorseState.Running ? "Running" :
                animState == MG1HorseState.Finished ? "idleHorse" :
                "Running"
                );
        }
    }

    void FixedUpdate()
    {
        Simulate(Time.fixedDeltaTime);

        currentState = (
            MiniGameHorse.State == MiniGameHorseState.Running
            ) ?
            MG1HorseState.Running :
            MG1HorseState.Idle;
    }

    float dtTemp = 0;

    /// <summary>
    /// Accumulates physics time and acts only once 10 seconds have built up, then resets. The step
    /// is Random.value scaled into 2 to 13 and truncated to a short.
    /// </summary>
    private void Simulate(float deltaTime)
    {
        dtTemp += deltaTime;
        if (dtTemp < 10)
            return;
        dtTemp = 0;

        currentPosition += (short)(Random.value * 11f + 2f);
    }
}
