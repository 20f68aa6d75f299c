/*
 * Holds references to a speed display's frame, fill image, rank, and texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedNode : MonoBehaviour
{
    public Image frame;
    public Image fillter;

    public Text rank;
    public Text[] text = new Text[4];
}
