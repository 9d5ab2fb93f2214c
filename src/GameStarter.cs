/*
 * Drives the boot sequence as a chain of ServerHelper events: sign-in, then card data, then
 * pictures, then the scene switch. Each step is started from the handler of the one before, and
 * both download stages report progress to the same slider. Handlers are attached in OnEnable and
 * removed in OnDisable, since the events are static and would otherwise keep pointing at this
 * object after it is gone.
 */
using Prototype;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The Boot scene's start: signs in, fills the pool, loads the cards and their pictures with the
/// progress on the loading slider, then switches to the next scene.
/// </summary>
public class GameStarter : MonoBehaviour
{
    [SerializeField] private LoadingSlider _loadingSlider;
    [SerializeField] private Scenes _nextScene = Scenes.Menu;
    [SerializeField] private int _poolSize = 100;

    #region Unity lifecycle

    private void OnEnable()
    {
        ServerHelper.OnPlayerInited += OnPlayerInited;
        ServerHelper.OnCardsDataLoading += ShowProgress;
        ServerHelper.OnCardsDataLoaded += OnCardsDataLoaded;
        ServerHelper.OnCardsImagesLoading += ShowProgress;
        ServerHelper.OnAllDataLoaded += OnAllDataLoaded;
    }

    private void OnDisable()
    {
        ServerHelper.OnPlayerInited -= OnPlayerInited;
        ServerHelper.OnCardsDataLoading -= ShowProgress;
        ServerHelper.OnCardsDataLoaded -= OnCardsDataLoaded;
        ServerHelper.OnCardsImagesLoading -= ShowProgress;
        ServerHelper.OnAllDataLoaded -= OnAllDataLoaded;
    }

    private void Start()
    {
        _loadingSlider.SetLoadingLabel("Signing in");
        // Everything after this waits on OnPlayerInited.
        ServerHelper.Instance.CheckPlayerStats(ServerHelper.userEmail);
    }

    #endregion Unity lifecycle

    #region Private methods

    private void OnPlayerInited()
    {
        GameObjectPool.Init(_poolSize);
        _loadingSlider.SetLoadingLabel("Loading cards");
        ServerHelper.Instance.LoadCardsData();
    }

    private void OnCardsDataLoaded()
    {
        _loadingSlider.SetLoadingLabel("Loading pictures");
        ServerHelper.Instance.LoadCardsImages();
    }

    private void ShowProgress(UnityWebRequest request)
    {
        // downloadProgress runs from 0 to 1 and the cast truncates, so 0.456 shows as 45.
        _loadingSlider.SetPercent((int)(request.downloadProgress * 100));
    }

    private void OnAllDataLoaded()
    {
        SceneLoader.SwitchToScene(_nextScene);
    }

    #endregion Private methods
}
