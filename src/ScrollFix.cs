/*
 * Unity component whose Start hook does nothing.
 */
using UnityEngine;

public class ScrollFix : MonoBehaviour
{
    void Start()
    {
    }
}
