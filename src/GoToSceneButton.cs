/*
 * Hooks a click handler onto the required UI Button on the same object that switches to the
 * serialized target scene through SceneLoader.
 */
#region Using Directives

using Prototype;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

/// <summary>
/// Button that loads a specified scene
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Button))]
public class GoToSceneButton : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Scene to load
    /// </summary>
    [SerializeField]
    private Scenes _targetScene;

    protected UnityEngine.UI.Button _button;

    #endregion

    #region Unity lifecycle

    protected void Awake()
    {
        _button = GetComponent<UnityEngine.UI.Button>();
    }

    protected virtual void Start()
    {
        // Start runs after Awake has cached the button; an override of this virtual Start that
        // skips the base call leaves the button without its listener.
        _button.onClick.AddListener(LoadScene);
    }

    #endregion

    #region Private methods

    private void LoadScene()
    {
        SceneLoader.SwitchToScene(_targetScene);
    }

    #endregion
}
