/*
 * Shows the newest line of the world's diary as a notification panel that fades in, pauses with a
 * blinking cursor, types the line out one character at a time, waits, and then fades out. Each
 * frame, Update polls NewDiaries, passes any new line to Write, advances the stage held in
 * Current_Stage, and then calls UpdateItems. The stages set target values (cHeight, cvisibility,
 * cMessage). UpdateItems steps the applied values (aHeight, avisibility, aMessage) toward those
 * targets and pushes them to the mask size, the colours and the text. Start must run first,
 * because it finds the panel that the other methods use.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RTLTMPro;
using System;

public class DiariesNotification : MonoBehaviour
{
    /// <summary>
    /// Mask heights. The panel starts at MIN_HEIGHT and grows once to MAX_HEIGHT when the typed
    /// text no longer fits.
    /// </summary>
    private const float MIN_HEIGHT = 60f;
    private const float MAX_HEIGHT = 110f;
    /// <summary>
    /// Durations in seconds, measured by adding up Time.deltaTime in Update.
    /// </summary>
    private const float FADEIN_TIME = 1f;
    private const float FADEOUT_TIME = 1f;
    private const float CURSOR_BLINKING_TIME = 0.2f;
    private const float WAIT_BEFORE_START_TIME = 2f;
    /// <summary>
    /// Seconds between typed characters. UpdateItems also uses this value as the per-frame step of
    /// the colour fade.
    /// </summary>
    private const float TYPEING_SPEED = 0.1f;
    private const float WAIT_BEFORE_FINISH_TIME = 3f;
    /// <summary>
    /// The full message being typed. cMessage holds the part typed so far, and aMessage holds the
    /// part last pushed to the text component.
    /// </summary>
    private StringBuilder _Message = new StringBuilder();
    private Color Hidden = new Color(0f, 0f, 0f, 0f);
    private Color colBg = new Color(0f, 0f, 0f, 0.5f);
    private Color colText = new Color(0.2877358f, 1f, 0.90247f, 1f);
    private Image bg;
    private RTLTextMeshPro text;
    /// <summary>
    /// A copy of the mask's sizeDelta. Vector2 is a value type, so edits take effect only after the
    /// copy is assigned back to the RectTransform.
    /// </summary>
    private Vector2 rect;
    /// <summary>
    /// Target (c) and applied (a) height and visibility. UpdateItems moves each applied value
    /// toward its target.
    /// </summary>
    private float cHeight = 0;
    private float aHeight = 0;
    private float cvisibility = 0f;
    private float avisibility = 0f;
    private float tFadeIn = 0;
    private float tFadeout = 0;
    private float tStart = 0;
    private float tFinish = 0;
    private float tTyping = 0;
    private StringBuilder aMessage = new StringBuilder();
    private StringBuilder cMessage = new StringBuilder();
    private GameObject go;
    private float tBilinking = 0;
    private bool showCursor = false;
    /// <summary>
    /// Static, so every instance of this component reads and writes the same stage.
    /// </summary>
    private static Anim_Stages Current_Stage;
    /// <summary>
    /// The last line passed to Write, kept with its leading newline, so NewDiaries can skip an
    /// entry it has already shown.
    /// </summary>
    private string lastDiary = "";

    void Start()
    {
        // GetGO searches all loaded objects, including inactive ones, so the panel can be found
        // while it is hidden.
        go = GetGO();
        bg = go.GetComponent<Image>();
        this.text = go.transform.Find("Mask/Text").GetComponent<RTLTextMeshPro>();
        rect = go.transform.Find("Mask").GetComponent<RectTransform>().sizeDelta;

        //Hide Notification
        this.text.text = "";
        _Message.Clear();
        bg.color = Hidden;
        cHeight = MIN_HEIGHT;
        rect.y = MIN_HEIGHT;
        aHeight = 0f;
        avisibility = 0f;
        // The edited copy is written back so the mask starts at MIN_HEIGHT.
        go.transform.Find("Mask").GetComponent<RectTransform>().sizeDelta = rect;

        Current_Stage = Anim_Stages.Hidden;
    }

    /// <summary>
    /// Returns the first GameObject named "Notifications", or null if there is none. Start depends
    /// on it being found.
    /// </summary>
    private GameObject GetGO()
    {
        GameObject[] Objects = Resources.FindObjectsOfTypeAll<GameObject>();
        GameObject result = null;
        foreach (GameObject x in Objects)
        {
            if (x.name=="Notifications")
            {
                result = x;
                break; 
            }
        }
        return result;
    }

    public void Write(string msg)
    {
        // Drops a message that is longer than 200 characters and also has more than 10 characters
        // from its first newline to the end. With no newline, IndexOf gives -1, so a 250-character
        // message scores 251 and is dropped. A 205-character message whose first newline is at
        // index 200 scores 5 and is kept. The & operator evaluates both sides.
        if (msg.Length>200 & (msg.Length- msg.IndexOf("\n"))>10)
        {
            return;
        }
        // Clearing cMessage makes typing restart from the first character, whatever the current
        // stage.
        this.cMessage.Clear();
        _Message.Clear();
        _Message.Append(msg);

        // The Hidden and Fade_Out stages in Update deactivate the panel again.
        go.SetActive(true);

        switch (Current_Stage)
        {
            case Anim_Stages.Hidden:
                // From Hidden, the applied height and visibility restart at zero. While the fade
                // runs, UpdateItems grows the mask from 0 to MIN_HEIGHT in steps of 5, which takes
                // 12 frames.
                aHeight = 0;
                avisibility = 0;
                Current_Stage = Anim_Stages.Fade_In;
                tFadeIn = 0;
                break;
            case Anim_Stages.Fade_Out:
                // A panel that is fading out fades in again from the start of the fade timer.
                Current_Stage = Anim_Stages.Fade_In;
                this.tFadeIn = 0;
                break;
            case Anim_Stages.Wait_To_Hide:
                // A panel that is already visible skips the fade and the pause, and types the new
                // message straight away.
                Current_Stage = Anim_Stages.Typing;
                break;
            case Anim_Stages.Fade_In:
            // In these stages only the message is swapped. A running Typing stage continues with
            // the new text from its first character.
            case Anim_Stages.Start_Waiting:
            case Anim_Stages.Typing:
            case Anim_Stages.Resizing:
                break;
            default:
                break;
        }
    }

    private void OnEnable()
    {
        // Forgetting the last line makes the newest diary entry count as new again after the
        // component is re-enabled.
        lastDiary = "";
    }    

    /// <summary>
    /// Returns the last line of the newest diary entry, or "" when there is none or it was already
    /// returned. For example, the entry "A\nHello\n\n" is trimmed to "A\nHello". Its last newline
    /// is at index 1, so "\nHello" is stored in lastDiary and returned. On the next frame the
    /// trimmed entry ends with "\nHello", so "" is returned.
    /// </summary>
    private string NewDiaries()
    {
        if (GameData.world.Diary == null || GameData.world.Diary.Length == 0)
            return "";
        string result = GameData.world.Diary[GameData.world.Diary.Length - 1];
        // Entries that are empty, or that are only one or two newlines, are ignored.
        if (result == null || result.Length < 1 || result=="\n" || result=="\n\n")
        {
            return "";
        }
        // A repeat is detected only when lastDiary is longer than two characters.
        if (lastDiary.Length > 2 && result.TrimEnd('\n').EndsWith(lastDiary, StringComparison.InvariantCulture) )
        {
            return "";
        }
            try
        {
            // Trailing newlines are removed, but the loop stops at one character, so the string
            // never becomes empty.
            while (result.Length>1 && result[result.Length-1]=='\n')
            {
                result = result.Substring(0, result.Length - 1);
            }
            if (result.Length<2)
            {
                return "";
            }
            int index = result.LastIndexOf("\n");
            // Substring(index) keeps the newline. When the only newline is at index 0, the whole
            // string is kept.
            if (index>0)
            {
                lastDiary = result.Substring(index);
            }
            else
            {
                lastDiary = result;
            }
            return lastDiary;
        }
        catch
        {
            // An exception while trimming makes this frame report nothing new.
            return "";
        }
    }     

    void Update()
    {
        // A new line restarts the animation through Write before the stage switch below runs.
        string message = NewDiaries();
        if (message.Length > 0)
        {
            Write(message);
        }
        switch (Current_Stage)
        {
            case Anim_Stages.Hidden:
                // While hidden, both heights are held at MIN_HEIGHT and the panel is kept
                // inactive.
                this.cHeight = this.aHeight = MIN_HEIGHT;
                cvisibility = 0f;
                if (this.go.activeInHierarchy)
                {
                    this.go.SetActive(false);
                }
                _Message.Clear();
                break;
            case Anim_Stages.Fade_In:
                tFadeIn += Time.deltaTime;
                // Clamping makes the ratio exactly 1, so the equality test below can end the fade.
                // At 60 frames per second this takes about 60 frames.
                if (tFadeIn > FADEIN_TIME)
                {
                    this.tFadeIn = FADEIN_TIME;
                }
                cvisibility = tFadeIn / FADEIN_TIME;
                // The text stays empty while the panel fades in, so typing begins on a clean line.
                this.text.text = "";
                cMessage.Clear();
                cHeight = MIN_HEIGHT;
                if (cvisibility == 1f)
                {
                    Current_Stage = Anim_Stages.Start_Waiting;
                    tStart = 0;
                }
                break;
            case Anim_Stages.Fade_Out:
                tFadeout += Time.deltaTime;

                if (this.tFadeout > FADEOUT_TIME)
                {
                    tFadeout = FADEOUT_TIME;
                }
                this.cvisibility = 1f - (tFadeout / FADEOUT_TIME);
                // Because of the clamp, the value reaches 0, which is below this threshold, so the
                // panel resets and returns to Hidden.
                if (cvisibility <= 0.01)
                {
                    Current_Stage = Anim_Stages.Hidden;
                    go.SetActive(false);
                    _Message.Clear();
                    this.text.text = "";
                    cMessage.Clear();
                    aMessage.Clear();
                    cHeight = MIN_HEIGHT;
                    cvisibility = 0f;
                }
                break;
            case Anim_Stages.Start_Waiting:
                Blink();
                this.tStart += Time.deltaTime;
                // After 2 seconds of the blinking cursor, typing starts from an empty line.
                if (this.tStart >= WAIT_BEFORE_START_TIME)
                {
                    cMessage.Clear();
                    Current_Stage = Anim_Stages.Typing;
                    tTyping = 0;
                }
                break;
            case Anim_Stages.Typing:
                Blink();
                this.tTyping += Time.deltaTime;
                // At most one character is added per tick, and the timer resets to zero, so
                // leftover time is dropped. A 20-character line takes at least 2 seconds, plus one
                // more tick to notice that it is complete.
                if (tTyping >= TYPEING_SPEED)
                {
                    tTyping = 0;
                    if (cMessage.Length >= _Message.Length)
                    {
                        Current_Stage = Anim_Stages.Wait_To_Hide;
                        this.tFinish = 0;
                    }
                    else
                    {
                        // The next character is the one whose index equals the typed length.
                        cMessage.Append(_Message[cMessage.Length]);
                    }
                }
                break;
            case Anim_Stages.Resizing:
                // Waits until the applied height catches up with the target, then returns to
                // typing.
                if (this.aHeight >= cHeight)
                {
                    Current_Stage = Anim_Stages.Typing;
                }
                break;
            case Anim_Stages.Wait_To_Hide:
                Blink();
                this.tFinish += Time.deltaTime;
                // After 3 seconds, the fade-out starts with its timer reset.
                if (this.tFinish >= WAIT_BEFORE_FINISH_TIME)
                {
                    tFinish = 0;
                    tFadeout = 0;
                    Current_Stage = Anim_Stages.Fade_Out;
                }
                break;
            default:
                break;
        }
        UpdateItems();
    }

    private void Blink()
    {
        // The cursor toggles every 0.2 seconds. This timer carries over between stages.
        this.tBilinking += Time.deltaTime;
        if (tBilinking >= CURSOR_BLINKING_TIME)
        {
            this.showCursor = !this.showCursor;
            tBilinking = 0;
        }
    }

    private void UpdateItems()
    {
        // Height only grows here, by 5 per frame, and snaps to the target once within 5. Going
        // from 60 to 110 takes 10 frames. The mask is resized and the panel's layout is rebuilt
        // immediately.
        if (cHeight > aHeight)
        {
            this.aHeight += 5;
            if (Math.Abs(aHeight - cHeight) < 5f)
            {
                this.aHeight = cHeight;
            }
            rect.y = aHeight;
            go.transform.Find("Mask").GetComponent<RectTransform>().sizeDelta = rect;
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(go.GetComponent<RectTransform>());
        }
        if (cvisibility != avisibility)
        {
            // Visibility moves by 0.1 per frame whatever the frame time, so a full colour fade
            // takes 10 frames even though cvisibility follows a 1-second timer. The value snaps to
            // the target once within 0.1.
            avisibility += (cvisibility > avisibility ? TYPEING_SPEED : -TYPEING_SPEED);
            if (Math.Abs(avisibility - cvisibility) < TYPEING_SPEED)
            {
                this.avisibility = cvisibility;
            }
            bg.color = Color.Lerp(Hidden, colBg, this.avisibility);
            text.color = Color.Lerp(Hidden, colText, this.avisibility);
        }
        // Runs only when the typed length has changed. preferredHeight reflects the text last
        // assigned, which is the previous frame's string. cHeight jumps to MAX_HEIGHT once, and
        // only the stage resets lower it again.
        if (aMessage.Length != cMessage.Length)
        {
            aMessage.Clear();
            aMessage.Append(cMessage);
            if (text.preferredHeight > cHeight && cHeight < MAX_HEIGHT)
            {
                cHeight = MAX_HEIGHT;
            }
        }
        // The hidden cursor is an underscore with zero alpha, so it keeps its width and the line
        // does not shift as the cursor blinks.
        string shownText = aMessage.ToString() + " " + ((showCursor) ? "_" : "<color=#00000000>_</color>");
        // The text is assigned only when the string differs from what is already shown.
        if (!text.text.Equals(shownText))
        {
            this.text.text = shownText;
        }
    }

    private void OnDisable()
    {
        lastDiary = "";
    }
    /// <summary>
    /// Stages of the notification, listed in the order Update moves through them, from Hidden to
    /// Fade_Out.
    /// </summary>
    private enum Anim_Stages
    {
        Hidden = 0,
        Fade_In = 1,
        Start_Waiting = 2,
        Typing = 3,
        Resizing = 4,
        Wait_To_Hide = 5,
        Fade_Out = 6
    }
}
