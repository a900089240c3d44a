/*
 * Base stage with empty open, close and trigger-type hooks; setPlayer and getStageName throw
 * NotSupportedException unless a subclass overrides them.
 */
using UnityEngine;
using System;

namespace MelriRia {
    public abstract class AbstractStage : MonoBehaviour, IStage {
        /// <summary>
        /// The empty body never invokes onCompletion, so a caller waiting on it gets no call unless
        /// a subclass makes one.
        /// </summary>
        public virtual void open(Action onCompletion) {
            
        }
        
        public virtual void close(Action onCompletion) {
            
        }
        
        public virtual void setPlayer(Player player) {
            throw new System.NotSupportedException();
        }
        
        public virtual string getStageName() {
            throw new System.NotSupportedException();
        }

        public virtual void setOpenTriggerType(StageOpenTriggerType openTriggerType) {
            
        }
    }
}
