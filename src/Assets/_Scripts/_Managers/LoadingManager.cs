/*
 * Shows and removes one shared loading overlay and spawns stage loaders from prefabs loaded
 * through ResourceManager. startLoading creates the "LoadingScreen" prefab under the current
 * request tag, sets its timeout and text, and subscribes to its timeout event so the overlay
 * removes itself. stopLoading destroys it. The isLoadingScreenShown flag makes repeated start or
 * stop calls do nothing. setResourceRequestTag must run before startLoading for the tag to apply,
 * since the tag is read when the prefab loads.
 */
using UnityEngine;
using MelriRia;

public class LoadingManager
{

    /// <summary>
    /// Created lazily by sharedManager; the constructor is public, so separate instances can also
    /// exist.
    /// </summary>
    public static LoadingManager instance;

    private bool isLoadingScreenShown = false;

    // loading screen
    private MelriRia.LoadingScreen loadingScreen;
    private GameObject loadingObjectInstance;

    private IStageLoader stageLoader;

    private string resourceRequestTag = string.Empty;

    public LoadingManager() { }

    public static LoadingManager sharedManager()
    {
        if (instance == null)
        {
            instance = new LoadingManager();
        }
        return instance;
    }

    public void setResourceRequestTag(string resourceRequestTag)
    {
        this.resourceRequestTag = resourceRequestTag;
    }

    /// <summary>
    /// While an overlay is shown, further calls are ignored, even with a different timeout or text.
    /// </summary>
    public void startLoading(float timeout, string loadingText)
    {
        if (!isLoadingScreenShown)
        {
            GameObject loadingObject = ResourceManager.sharedManager.LoadPrefab("LoadingScreen", resourceRequestTag);
            loadingObjectInstance = Object.Instantiate(loadingObject);
            loadingScreen = loadingObjectInstance.GetComponent<MelriRia.LoadingScreen>();
            loadingScreen.timeout = timeout;
            loadingScreen.LoadingText = loadingText;
            // On timeout the overlay closes itself through stopLoading, just as an explicit call
            // would.
            loadingScreen.onTimeout += LoadingScreenTimeouted;

            isLoadingScreenShown = true;
        }
    }

    private IStageLoader instantiateStageLoader(string requestTag)
    {
        GameObject stageLoaderPrefab = ResourceManager.sharedManager.LoadPrefab("StageLoader", requestTag);
        GameObject stageLoaderObject = Object.Instantiate(stageLoaderPrefab);
        // GetComponent returns null when the prefab has no IStageLoader component, and the caller
        // then calls LoadStage on that null.
        return (IStageLoader)stageLoaderObject.GetComponent(typeof(IStageLoader));
    }

    public void LoadStage(string requestTag, string stageName, StageOpenTriggerType triggerType)
    {
        IStageLoader temp = instantiateStageLoader(requestTag);
        temp.LoadStage(stageName, triggerType);
        // Assigned only after LoadStage returns, and only the most recent loader is kept.
        stageLoader = temp;
    }

    public void stopLoading()
    {
        if (isLoadingScreenShown)
        {
            // DestroyImmediate removes the overlay within the current frame instead of at the end
            // of the frame.
            Object.DestroyImmediate(loadingObjectInstance);
            isLoadingScreenShown = false;
        }
    }

    private void LoadingScreenTimeouted()
    {
        stopLoading();
    }


}
