/*
 * Displays one player stat, chosen by the serialized PlayerIndicator value, in a TextMeshPro text
 * on the same object, using either the UI or the world-space variant. Awake picks the text
 * component, and Start and OnEnable fill it in. While enabled, the component subscribes to the
 * player model's level, XP or coin change event that matches its stat, and OnDisable unsubscribes.
 * NickName has no event, so it is refreshed only on enable and Start.
 */
#region Using Directives

using Assets.Scripts.Data.Model;
using Assets._Scripts.Tools.Base;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

/// <summary>
/// Player stat indicator
/// </summary>
public class PlayerStatIndicator : MonoBehaviour
{
    [SerializeField] private PlayerIndicator _playerIndicator;

    private TextMeshProUGUI _indicatorTextUGUI;
    private TextMeshPro _indicatorText;

    #region Unity lifecycle

    private void Awake()
    {
        // The UI text is preferred, and the world-space TextMeshPro is the fallback;
        // UpdateIndicator needs one of them to be present.
        if (GetComponent<TextMeshProUGUI>())
        {
            _indicatorTextUGUI = GetComponent<TextMeshProUGUI>();
        }
        else
        {
            _indicatorText = GetComponent<TextMeshPro>();
        }
    }

    private void Start()
    {
        UpdateIndicator();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so the text is written twice then;
        // refreshing here also picks up changes made while the object was disabled.
        UpdateIndicator();

        switch (_playerIndicator)
        {
            case PlayerIndicator.Level:
                UserData.PlayerModel.OnLevelChanged += UpdateIndicator;
                break;
            case PlayerIndicator.Exp:
                UserData.PlayerModel.OnXpChanged += UpdateIndicator;
                break;
            case PlayerIndicator.CoinsAmount:
                UserData.PlayerModel.OnCoinChanged += UpdateIndicator;
                break;
            case PlayerIndicator.ExpToLevel:
                UserData.PlayerModel.OnXpChanged += UpdateIndicator;
                break;
            default:
                break;
        }
    }

    private void OnDisable()
    {
        // Each case must mirror the subscriptions in OnEnable, or a handler stays attached to the
        // model after this object is disabled.
        switch (_playerIndicator)
        {
            case PlayerIndicator.Level:
                UserData.PlayerModel.OnLevelChanged -= UpdateIndicator;
                break;
            case PlayerIndicator.Exp:
                UserData.PlayerModel.OnXpChanged -= UpdateIndicator;
                break;
            case PlayerIndicator.CoinsAmount:
                UserData.PlayerModel.OnCoinChanged -= UpdateIndicator;
                break;
            case PlayerIndicator.ExpToLevel:
                UserData.PlayerModel.OnXpChanged -= UpdateIndicator;
                break;
            default:
                break;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The int parameter lets this method serve as the change-event handler; its value is ignored,
    /// and every stat is read again from UserData.PlayerModel.
    /// </summary>
    private void UpdateIndicator(int value = 0)
    {
        var strValue = string.Empty;

        switch (_playerIndicator)
        {
            case PlayerIndicator.NickName:
                strValue = UserData.PlayerModel.NickName;
                break;
            case PlayerIndicator.Level:
                strValue = UserData.PlayerModel.Level.ToString();
                break;
            case PlayerIndicator.Exp:
                strValue = UserData.PlayerModel.Exp.ToString();
                break;
            case PlayerIndicator.ExpToLevel:
                // Shows progress within the current level: with GetLevelXp(lev) = 100,
                // GetLevelXp(lev + 1) = 250 and Exp = 160, the text is "60/150".
                var lev = UserData.PlayerModel.Level;
                var expOnStartLevel = SingletonMonoBehaviour<LevelSettings>.Instance.GetLevelXp(lev);
                var xpAmount = UserData.PlayerModel.Exp - expOnStartLevel;
                var xpToLevelUp = SingletonMonoBehaviour<LevelSettings>.Instance.GetLevelXp(lev + 1) - expOnStartLevel;
                strValue = string.Format("{0}/{1}", xpAmount, xpToLevelUp);
                break;
            case PlayerIndicator.CoinsAmount:
                strValue = UserData.PlayerModel.CoinsAmount.ToString();
                break;
            default:
                break;
        }

        // Unity's bool conversion of the UGUI reference decides which text component receives the
        // string.
        if (_indicatorTextUGUI)
        {
            _indicatorTextUGUI.text = strValue;
        }
        else
        {
            _indicatorText.text = strValue;
        }
    }
    #endregion
}
