/*
 * Static access point for the layer manager: the component holds no state, and Instance returns
 * the object kept by Core.LayerManagerInstance.
 */
using UnityEngine;

namespace TouchScript
{
    /// <summary>
    /// MonoBehaviour representing an <see cref="ILayerManager"/> API.
    /// </summary>
    [HelpURL("http://touchscript.github.io/docs/html/T_TouchScript_LayerManager.htm")]
    public sealed class LayerManager : MonoBehaviour
    {
        /// <summary>
        /// Instance of the <see cref="ILayerManager"/> class.
        /// </summary>
        public static ILayerManager Instance
        {
            get { return Core.LayerManagerInstance.Instance; }
        }
    }
}
