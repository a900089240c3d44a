/*
 * Sends a single HTTP POST to the game server and reports the outcome through delegates.
 * createRequest places each request on its own new GameObject; fields are added to a form,
 * sendRequest or sendSessionRequest starts the getResult coroutine, and the GameObject destroys
 * itself once the callback has run. Since the delegates are stored per instance, each instance is
 * meant for one request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;


	public class ServerRequest : MonoBehaviour
	{
        public delegate void OnCompletion(WWW completedRequest);

        public delegate void OnFailure(WWW completedRequest);
        
        OnCompletion completionDelegate;

        OnFailure failureDelegate;

        /// <summary>
        /// Read once from the environment variable, with a fallback host when the variable is
        /// unset.
        /// </summary>
        public static readonly string HOST_MELRIRIA = System.Environment.GetEnvironmentVariable("MELRIRIA_SERVER_HOST") ?? "game-server.example";

		WWWForm form = new WWWForm();
		
		public static ServerRequest createRequest()
		{
			
			GameObject requestHost = new GameObject("ServerRequest");
			
			return requestHost.AddComponent<ServerRequest>(); 
		}
		
		public void addField(string fieldName, int val)
		{
			form.AddField(fieldName, val);
		}
		
		/// <summary>
		/// Null keys or values are skipped with a warning instead of being added to the form.
		/// </summary>
		public void addField(string fieldName, string val)
		{
			if(fieldName == null || val == null)
			{
				LogManager.sharedManager.LogWarnning( string.Format("ServerRequest field key or value is null key:{0} value:{1}", fieldName, val));
			}
			else
			{
				form.AddField(fieldName, val);
			}
		}

        public void addFields(Dictionary<string,string> parameters)
        {
            foreach(KeyValuePair<string,string> parameter in parameters)
            {
                addField(parameter.Key,parameter.Value);
            }
        }
		
		//request
		public void sendRequest(string requestUrl)
		{
			sendRequest(requestUrl, null, null);
		}

        public void sendRequest(string requestUrl, OnCompletion onCompletion)
        {
            sendRequest(requestUrl, onCompletion, null);
        }
		
		/// <summary>
		/// Builds an http URL from the host and the given path, then stores the callbacks that
		/// getResult calls when the response arrives.
		/// </summary>
		public void sendRequest(string requestUrl, OnCompletion onCompletion, OnFailure onFailure)
		{
			
			string url = string.Format("http://{0}/{1}",HOST_MELRIRIA,requestUrl);
			
			WWW www = new WWW(url,form); 
			
			completionDelegate= onCompletion;

			failureDelegate = onFailure;

			StartCoroutine(getResult(www));  
		}
		
		/// <summary>
		/// Sends the form data with a PHPSESSID cookie added to the form's headers; no failure
		/// delegate is set here.
		/// </summary>
		public void sendSessionRequest(string requestUrl,string sessionId, OnCompletion onCompletion)
		{
			
			string url = string.Format("http://{0}/{1}",HOST_MELRIRIA,requestUrl);
			
			Dictionary<string,string> headers = form.headers;
			headers["Cookie"] = "PHPSESSID=" + sessionId;
			WWW www = new WWW(url,form.data,headers); 
			
			completionDelegate = onCompletion;
			
			StartCoroutine(getResult(www));  
		}
		
		IEnumerator getResult(WWW www)
		{
			
			yield return www;  
			
			// An empty error string counts as success, just as a null error does.
			if (www.error == null || www.error == string.Empty)
			{
				if(completionDelegate!=null)
				{
					completionDelegate(www);
				}
			}
			else
			{
				if(failureDelegate!=null)
				{
					failureDelegate(www);
				}

				Debug.LogError("error www: " + www.error + " --- " + www.url );
			}
			
			www.Dispose();
			
			yield return null;

			// Removes the host GameObject, and with it this component, one frame after the
			// callback.
			GameObject.Destroy(this.gameObject);  
		}
    }
