/*
 * Zooms and pans a RectTransform with a TouchScript transform gesture. Each gesture event is
 * treated as a zoom in, a zoom out or a pan. Zooming rescales around the touch point. Both paths
 * clamp the position against fixed bounds of ±1600 horizontally and ±800 vertically. The handler
 * is hooked on enable and unhooked on disable, and Start must run first to set the minimum scale.
 */
using TouchScript.Gestures.TransformGestures;
using UnityEngine;

public class ZoomAndMove : MonoBehaviour
{
    private float MAX_SCALE = 2;
    private float MIN_SCALE;

    private float SCALING_RATE = 0.1f;

    private float _currentScale;
    private float MOVE_RATING = 2f;

    private void Start()
    {
        // The starting scale becomes the minimum, so the view cannot be zoomed out past how it
        // started.
        _currentScale = MIN_SCALE = transform.localScale.x;
    }

    public TransformGesture gesture;

    private void OnEnable()
    {
        gesture.Transformed += GestureTransformed;
    }

    private void GestureTransformed(object sender, System.EventArgs e)
    {
        // Scale changes within 0.5% of 1 count as no zoom, so small jitter during a drag pans
        // instead.
        if (gesture.DeltaScale > 1.005)
            ZoomIn(gesture.DeltaScale, gesture.NormalizedScreenPosition);

        else if (gesture.DeltaScale < 0.995)
            ZoomOut(1f / gesture.DeltaScale, gesture.NormalizedScreenPosition);

        else if ((gesture.LocalDeltaPosition.x != 0) || (gesture.LocalDeltaPosition.y != 0))
            MoveDirection(gesture.LocalDeltaPosition);
    }

    private void MoveDirection(Vector3 deltaPosition)
    {
        var newPosition = transform.localPosition + (deltaPosition * MOVE_RATING);

        var _width = ((RectTransform)transform).rect.width * transform.localScale.x;
        var _height = ((RectTransform)transform).rect.height * transform.localScale.y;

        // Holds the left edge at or below -1600 and the left edge plus the scaled width at or
        // above 1600: a 4000-wide rect at scale 1 may sit between -2400 and -1600.
        if (newPosition.x > -1600)
            newPosition.x = -1600;
        else if (newPosition.x + _width < 1600)
            newPosition.x = 1600 - _width;

        if (newPosition.y > -800)
            newPosition.y = -800;
        else if (newPosition.y + _height < 800)
            newPosition.y = 800 - _height;

        transform.localPosition = newPosition;
    }

    private void ZoomIn(float value, Vector2 pos)
    {
        // Each zoom step adds about a tenth, whatever the gesture strength: scale 1 with
        // DeltaScale 1.02 becomes 1.102.
        var newScale = _currentScale + (value * SCALING_RATE);

        if (newScale > MAX_SCALE)
            newScale = MAX_SCALE;
        else if (newScale < MIN_SCALE)
            newScale = MIN_SCALE;

        if (newScale != _currentScale)
            Set_Scale(newScale, pos);
    }

    private void Set_Scale(float newScale, Vector2 pivot)
    {
        // The position is scaled about the touch point, mapped from normalized screen coordinates
        // into the -1600..1600 by -800..800 space, so that point stays under the finger. With
        // ratio 1.1, pivot (0,0) and position (-2000,-1000), the result is (-2200,-1100) before
        // clamping.
        var ratio = newScale / _currentScale;
        _currentScale = newScale;

        transform.localScale = new Vector3(_currentScale, _currentScale, transform.localScale.z);

        var _width = ((RectTransform)transform).rect.width * newScale;
        var _height = ((RectTransform)transform).rect.height * newScale;

        var newPivot = new Vector3(pivot.x * 3200 - 1600, pivot.y * 1600 - 800, transform.localPosition.z);

        var newPosition = newPivot + (transform.localPosition - newPivot) * ratio;

        if (newPosition.x > -1600)
            newPosition.x = -1600;
        else if (newPosition.x + _width < 1600)
            newPosition.x = 1600 - _width;

        if (newPosition.y > -800)
            newPosition.y = -800;
        else if (newPosition.y + _height < 800)
            newPosition.y = 800 - _height;

        transform.localPosition = newPosition;
    }

    private void ZoomOut(float value, Vector2 pos)
    {
        // The value is the inverted DeltaScale: 0.98 gives about 1.02, so the scale drops by about
        // 0.102.
        var newScale = _currentScale - (value * SCALING_RATE);

        if (newScale > MAX_SCALE)
            newScale = MAX_SCALE;
        else if (newScale < MIN_SCALE)
            newScale = MIN_SCALE;

        if (newScale != _currentScale)
            Set_Scale(newScale, pos);
    }

    private void OnDisable()
    {
        gesture.Transformed -= GestureTransformed;
    }
}
