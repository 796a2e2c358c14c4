/*
 * Holds references to two speaker-name images and a text field, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueBox : MonoBehaviour
{
    public Image speakerName1;
    public Image speakerName2;
    public Text displayText;
}
