/*
 * Gives static access to the shared gesture manager that Core.GestureManagerInstance holds.
 */
using UnityEngine;

namespace TouchScript {

    public sealed class GestureManager : MonoBehaviour
    {
        public static IGestureManager Instance
        {
            get { return Core.GestureManagerInstance.Instance; }
        }
    }
}
