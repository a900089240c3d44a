/*
 * Sends and cancels player notifications. The public calls hand title, message and delay to
 * ELANManager. The private server path builds a request with the fire time and text and logs the
 * reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
public class NotificationManager
{
    /// <summary>
    /// Cached after the first send, so every later request reuses the same response handler.
    /// </summary>
    private static ServerRequest.OnCompletion sendfbnotificationResponse;
	public NotificationManager ()
	{
	}
	public static void ClearRecivedNotifications(){
}
public static void CancelAllNotifications(Player player){
		ELANManager.CancelAllNotifications();
}
    private static void SendFBNotificationServer(Player player, String text, long delay, int notificationId)
    {
        // The fire time is local clock time plus delay seconds. For example, a delay of 3600 at
        // 10:00:00 gives 11:00:00, sent as "yyyy-MM-dd HH:mm:ss".
        DateTime now = DateTime.Now;
        DateTime fireDate = now.AddSeconds(delay);
        // The text has each typographic apostrophe replaced with a straight one before sending.
        Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {"notificationId", notificationId.ToString()},
                {"fbAccessToken", string.Empty},
                {"fbId", player.getFacebookID()}, 
                {"text", text.Replace("’", "'")},
                {"fireDate", fireDate.ToString("yyyy-MM-dd HH:mm:ss")}
            };
        ServerRequest serverRequest = Reporter.getStandardServerRequestWithParameters(player, parameters);

        // The ?? assigns the lambda to the static field on the first call only.
        serverRequest.sendRequest("sendfbnotification.php",
            NotificationManager.sendfbnotificationResponse ?? (sendfbnotificationResponse = www =>
                {
                    LogManager.sharedManager.Log("sendfbnotification:" + www.text);
                    JSONObject json = new JSONObject(www.text);
                    if (json)
                    {
                    }
                }));
    }
    public static void SendNotification(Player player, string title, String message, long delay, int notificationId)
    {
            ELANManager.SendNotification(title, message, delay);
    }
	
       
}
}
