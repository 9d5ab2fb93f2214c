/*
 * Shows a nickname in a color; deactivating recolors it but leaves the last nickname text in
 * place.
 */
using TMPro;
using UnityEngine;

public class NicknamePlace : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _nickname;

    public void Activate(string nickname, Color color)
    {
        _nickname.text = nickname;
        _nickname.color = color;
    }

    public void Deactivate(Color color)
    {
        _nickname.color = color;
    }
}
