using TouchScript.Gestures;
using TouchScript.Pointers;

namespace TouchScript
{
	/// <summary>
	/// Interface for objects, which can adjust gestures.
	/// </summary>
	public interface IGestureDelegate
    {
        /// <summary>
        /// Asks the delegate if the gesture should receive a pointer. If a gesture doesn't receive a pointer, it ignoring it.
        /// </summary>
        /// <param name="gesture">The gesture.</param>
        /// <param name="pointer">The pointer.</param>
        /// <returns><c>true</c> if the gesture should receive a pointer; otherwise, <c>false</c>.</returns>
        bool ShouldReceivePointer(Gesture gesture, Pointer pointer);

        /// <summary>
        /// Asks the delegate if a gesture should be allowed to transition from <see cref="Gesture.GestureState.Possible"/> to <see cref="Gesture.GestureState.Began"/>.
        /// </summary>
        /// <param name="gesture">The gesture.</param>
        /// <returns><c>true</c> if the gesture should move from Possible to Began; otherwise, <c>false</c>.</returns>
        bool ShouldBegin(Gesture gesture);
        
        /// <summary>
        /// Asks the delegate if two gestures should be allowed to recognize simultaneously.
        /// </summary>
        /// <param name="first">The first gesture.</param>
        /// <param name="second">The second gesture.</param>
        /// <returns><c>true</c> if the gestures should recognize simultaneously; otherwise, <c>false</c> and the second gesture goes to <see cref="Gesture.GestureState.Failed"/>.</returns>
        bool ShouldRecognizeSimultaneously(Gesture first, Gesture second);
    }
}
