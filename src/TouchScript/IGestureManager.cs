using TouchScript.Gestures;
using TouchScript.Pointers;

namespace TouchScript
{
    /// <summary>
    /// Delegate which can denies gestures recognition.
    /// </summary>
    public interface IGestureManager
    {
        /// <summary>
        /// Sets global gesture delegate.
        /// </summary>
        IGestureDelegate GlobalGestureDelegate { get; set; }

    }
}
