/*
 * Extends the one-button popup with a second button and its TextMeshPro label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class PopupAppButtons : PopupOneButton
{
    public Button button2;
    public TextMeshProUGUI button2Text;
}
