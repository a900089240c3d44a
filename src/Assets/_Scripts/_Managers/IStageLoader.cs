using MelriRia;

public interface IStageLoader
{
    void LoadStage(string stageName, StageOpenTriggerType triggerType);
}
