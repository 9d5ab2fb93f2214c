/*
 * Opens a web page chosen by the serialized URL value when the required Button is clicked. Pages
 * in the login list are opened through the site's auto-login page, which is given the player's
 * escaped email and the target address as the redirect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class LinkButton : MonoBehaviour
{
    [SerializeField]
    private URL _targetUrl;

    private string _defaultUrl;
    private string _currentUrl;

    private UnityEngine.UI.Button _button;

    private Dictionary<URL, string> _gameURLs = new Dictionary<URL, string>()
    {
        { URL.Site, "http://game-site.example/" },
        { URL.SiteRules, "http://game-site.example/game-rules/" },
        { URL.Community, "http://game-site.example/forums/forum/game/" },
        { URL.GooglePlay, string.Empty }
    };

    private List<URL> _urlsWhichNeedSiteLogin = new List<URL>()
    {
        URL.Site,
        URL.SiteRules,
        URL.Community
    };

    #region Unity lifecycle

    private void Awake()
    {
        _button = GetComponent<UnityEngine.UI.Button>();
    }

    private void Start()
    {
        // The Site address is the base for the auto-login page.
        _defaultUrl = _gameURLs[URL.Site];
        // A _targetUrl with no dictionary entry throws KeyNotFoundException here, and GooglePlay
        // maps to an empty string.
        _currentUrl = _gameURLs[_targetUrl];

        _button.onClick.AddListener(LoadURL);
    }

    #endregion Unity lifecycle

    #region Private methods

    private void LoadURL()
    {
        // Site, SiteRules and Community go through auto-login; any other value, such as
        // GooglePlay, opens its mapped address directly.
        if (_urlsWhichNeedSiteLogin.Contains(_targetUrl))
        {
            var url = _defaultUrl + "auto-login.php?u=" + WWW.EscapeURL(ServerHelper.userEmail) 
                                  + "&reDir=" + _currentUrl;

            Debug.Log(url);

            Application.OpenURL(url);
        }
        else
        {
            Application.OpenURL(_currentUrl);
        }
    }
    #endregion Private methods
}
