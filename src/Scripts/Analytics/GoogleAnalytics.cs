/*
 * Provides an event-logging bridge whose constructor and logEvent do nothing.
 */
using UnityEngine;

namespace MelriRia {
public class GoogleAnalyticBridge 
{		
    public GoogleAnalyticBridge() {
        
    }

		public void logEvent(string eventID)
		{
		}
}
}
