using System.Collections.Generic;

namespace MelriRia {
    /// <summary>
    /// Asset name lists a stage declares as required or extra.
    /// </summary>
    public interface IStageSettings {
        List<string> requiredPrefabs { get; }
        List<string> requiredSounds { get; }
        List<string> requiredTextAssets { get; }
        List<string> extraPrefabs { get; }
    }
}
