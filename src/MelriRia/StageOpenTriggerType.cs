namespace MelriRia {
    /// <summary>
    /// How a stage was opened: at application launch or by switching from another stage.
    /// </summary>
    public enum StageOpenTriggerType {
        OnApplicationLaunch,
        OpenedFromAnotherStage
    }
}
