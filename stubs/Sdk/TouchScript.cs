// Stand-in for the parts of the TouchScript input library that the game's TouchScript folder and
// ZoomAndMove use: the manager instances, the layer manager interface, Gesture, Pointer and
// TransformGesture. No touch is read: the host raises a transform gesture with Raise.
using System;
using UnityEngine;

namespace TouchScript
{
	public interface ILayerManager { }
}

namespace TouchScript.Core
{
	public sealed class GestureManagerInstance : IGestureManager
	{
		private static GestureManagerInstance instance;
		public static IGestureManager Instance => instance ??= new GestureManagerInstance();
		public IGestureDelegate GlobalGestureDelegate { get; set; }
	}

	public sealed class LayerManagerInstance : ILayerManager
	{
		private static LayerManagerInstance instance;
		public static ILayerManager Instance => instance ??= new LayerManagerInstance();
	}
}

namespace TouchScript.Pointers
{
	public class Pointer { }
}

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour { }
}

namespace TouchScript.Gestures.TransformGestures
{
	public class TransformGesture : Gesture
	{
		public event EventHandler<EventArgs> Transformed;

		/// <summary>Movement in the target's local space during the last change.</summary>
		public Vector3 LocalDeltaPosition { get; private set; }
		/// <summary>Scale factor of the last change; 1 is no zoom.</summary>
		public float DeltaScale { get; private set; } = 1f;
		/// <summary>Where the gesture is, as a fraction of the screen.</summary>
		public Vector2 NormalizedScreenPosition { get; private set; }

		/// <summary>Recognizes a change of the gesture, as touches moving on the screen would.</summary>
		public void Raise(Vector3 localDeltaPosition, float deltaScale, Vector2 normalizedScreenPosition)
		{
			if (!isActiveAndEnabled) return;
			LocalDeltaPosition = localDeltaPosition;
			DeltaScale = deltaScale;
			NormalizedScreenPosition = normalizedScreenPosition;
			Transformed?.Invoke(this, EventArgs.Empty);
		}
	}
}
