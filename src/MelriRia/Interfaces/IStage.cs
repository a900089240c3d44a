using System;

namespace MelriRia {
    /// <summary>
    /// Stage contract. open and close report completion through their callback.
    /// </summary>
    public interface IStage {
        void open(Action onCompletion);
        void close(Action onCompletion);
        void setPlayer(Player player);
        string getStageName();
        void setOpenTriggerType(StageOpenTriggerType openTriggerType);
    }
}
