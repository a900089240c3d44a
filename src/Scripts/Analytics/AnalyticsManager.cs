/*
 * Collects error reports and analytics events and forwards them to Flurry, the Google bridge and
 * the game server. A single instance, created lazily by sharedManager, subscribes in its
 * constructor to unhandled AppDomain exceptions and to LogManager logs. Both handlers turn errors
 * into ERROR_EVENT entries that go to Flurry and, through reportEvent, to reportevent.php. Every
 * outgoing path is skipped while mIsSimulator is true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class AnalyticsManager
	{
		// Events
		private readonly string ERROR_EVENT = "ERROR_EVENT";

		FlurryAgent flurryAgent;

		/// <summary>
		/// Shared instance. sharedManager creates it on the first call, and that call also installs
		/// the global handlers.
		/// </summary>
		public static AnalyticsManager instance = null;

		GoogleAnalyticBridge googleAnalyticBridge = new GoogleAnalyticBridge ();

		bool	mIsSimulator;

		public AnalyticsManager ()
		{
			Debug.Log ("AnalyticsManager Register to System logs");
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler (GlobalExceptionHandler);
			LogManager.sharedManager.RegisterForLogs(GlobalLogHandler);

			if (!mIsSimulator) {
				flurryAgent = new FlurryAgent ();
			}
		}
			
		public static AnalyticsManager sharedManager()
		{
			if (instance != null)
				return instance;
			else
				instance = new AnalyticsManager ();
			return instance;
		}

		/// <summary>
		/// Added to every server report through Reporter; reports made before setPlayer runs pass a
		/// null player.
		/// </summary>
		IPlayer player;
		public void setPlayer(IPlayer player)
		{
			this.player = player;
		}

		void GlobalExceptionHandler(System.Object sender, UnhandledExceptionEventArgs eventArgs) {
			// Non-Exception throwables are ignored, and a failure while reporting is only logged
			// so that the handler itself does not throw.
			if (eventArgs != null && eventArgs.ExceptionObject != null && eventArgs.ExceptionObject is System.Exception) {
				try {
					Exception ex = (Exception)eventArgs.ExceptionObject;
					reportError (ex, eventArgs.IsTerminating);
				} catch (Exception ex) {
					Debug.Log (ex.Message);
				}
			}


		}

		void GlobalLogHandler(string condition, string stackTrace, LogType type) {
			// Only asserts and exceptions count as errors; ordinary logs, warnings and
			// LogType.Error entries are not reported.
			if (type == LogType.Assert || type == LogType.Exception) {
				try {
					reportError (condition, stackTrace);
				} catch (Exception ex) {
					Debug.Log (ex.Message);
				}
			}
		}
			
		void reportError(string condition, string stackTrace)
		{
			if (!mIsSimulator) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>() { 
					{ "StackTrace", stackTrace },
					{ "Message", condition }
				};

				flurryAgent.logEvent(ERROR_EVENT, dictionary);

				reportEvent(ERROR_EVENT, Reporter.makeStandardReportWithParameters(player, dictionary));
			}
		}
		void reportError(Exception ex, bool isTerminating)
		{
			if (!mIsSimulator) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>() { 
					{ "StackTrace", ex.StackTrace },
					{ "isTerminating", isTerminating.ToString() },
					{ "Message",  ex.Message },
					{ "Source",  ex.Source }
				};

				flurryAgent.logEvent(ERROR_EVENT, dictionary);

				reportEvent (ERROR_EVENT, Reporter.makeStandardReportWithParameters (player, dictionary));
			}
		}

		public void startSession()
		{
			// For local file debugging
			if (mIsSimulator)
				return;

			flurryAgent.onStartSession (GameConfig.data.FLURRY_API_KEY);
		}

		public void endSession()
		{
			// For local file debugging
			if (mIsSimulator)
				return;

			flurryAgent.onEndSession ();
		}
				
		public void reportEventWithParameters(string event_tag, Dictionary<string, string> parameters)
		{
			// Adds the standard player fields before posting.
			Dictionary<string, string> minimalReport = Reporter.makeStandardReportWithParameters (player, parameters);
			reportEvent (event_tag, minimalReport);
		}

		public void reportEvent(string event_tag, Dictionary<string, string> parameters)
		{
			try {
				if (!mIsSimulator) {
					ServerRequest r = ServerRequest.createRequest ();
					r.addField ("event_tag", event_tag);

					// Each parameter becomes its own form field next to event_tag, and the
					// response is ignored.
					foreach (string key in parameters.Keys) {
						r.addField (key, parameters [key]);
					}

					r.sendRequest ("reportevent.php", delegate(WWW a) {

					});
				}
			} catch (Exception ex) {
				// Treat anything that crashes the try block
				Dictionary<string, string> dictionary = new Dictionary<string, string>() { { "message",  ex.Message } };
				flurryAgent.logEvent ("reportEvent crash AnalyticsManager", dictionary);
				Debug.LogException (ex);
				// If the send throws, the error is logged locally and to Flurry, then reported
				// again with isTerminating set to false.
				reportError (ex, false);
			}
		}

		public void logEvent(string log)
		{
			LogManager.sharedManager.Log (log);
			if (!mIsSimulator) {
				googleAnalyticBridge.logEvent(log);
				flurryAgent.logEvent(log);
			}
		}


		/// <summary>
		/// Unlike the single-argument overload, this skips LogManager and sends only the event name
		/// to the Google bridge; the parameters go to Flurry alone.
		/// </summary>
		public void logEvent(string log, Dictionary<string, string> parameters)
		{
			if (!mIsSimulator) {
				googleAnalyticBridge.logEvent(log);
				flurryAgent.logEvent(log, parameters);
			}
		}
	}
}
