/*
 * Holds a reference to a UI Image used as a black screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour
{
    public Image blackscreen;
}
