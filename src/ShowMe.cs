/*
 * Hides this object's Canvas on start and enables it again after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowMe : MonoBehaviour
{
    IEnumerator Start()
    {
        var canvas = GetComponent<Canvas>();
        canvas.enabled = false;

        yield return new WaitForSeconds(.5f);

        canvas.enabled = true;
    }
}
