using UnityEngine;
using MelriRia;

public class StageLoader : MonoBehaviour, IStageLoader
{
    public void LoadStage(string stageName, StageOpenTriggerType triggerType)
    {
        LoadingManager.sharedManager().startLoading(MelriRia.LoadingScreen.DEFAULT_TIMEOUT, MelriRia.LoadingScreen.DEFAULT_LOADING_TEXT);
        AppEnvironment.instance.ReplaceStageAsync(stageName, triggerType, () =>
        {
            LoadingManager.sharedManager().stopLoading();
            Destroy(gameObject);
        });
    }
}
