/*
 * Base stage settings whose four asset-name lists all throw NotSupportedException, so a subclass
 * must override every list its users read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    public abstract class AbstractStageSetting : MonoBehaviour, IStageSettings {
        /// <summary>
        /// Lobby and machine settings override these getters, but the machine settings leave
        /// extraPrefabs to this throwing default.
        /// </summary>
        public virtual List<string> requiredPrefabs
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
        
        public virtual List<string> requiredSounds
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
        
        public virtual List<string> requiredTextAssets
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
        
        public virtual List<string> extraPrefabs
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
