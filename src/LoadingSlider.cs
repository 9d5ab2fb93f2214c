/*
 * Shows loading progress with the Slider on the same object and two text labels; SetPercent writes
 * one value to both the slider and the percent text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingSlider : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI _loadingLabel;
    [SerializeField] TextMeshProUGUI _loadingPercent;

    private Slider _slider;

    #region Unity lifecycle

    private void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    #endregion Unity lifecycle

    #region Public methods

    public void SetPercent(int value)
    {
        // Unity clamps this to the slider's min and max, so the range should match the percent
        // scale, such as 0 to 100.
        _slider.value = value;
        _loadingPercent.text = value.ToString() + "%";
    }

    public void SetLoadingLabel(string label)
    {
        _loadingLabel.text = label;
    }
    #endregion Public methods
}
