/*
 * Holds a one-button popup's button and caption for other code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupOneButton : MonoBehaviour
{
    public Button button1;
    public TextMeshProUGUI button1Text;
}
