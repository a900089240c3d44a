// The host's commands on the running game: taps on buttons, application pause, and a listing of what is on screen.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace MelriRiaHost
{
	public static class Commands
	{
		// Taps the active object at a path or with a name (`name#i`: the i-th active match, as `show` lists them): its tk2d button, or its toggle; false when there is none or it ignores the tap (an exception in the game's handler is logged, as Unity does).
		public static bool Tap(string pathOrName)
		{
			// Without a '#', the whole text goes to GameObject.Find as a path or name; with one,
			// the part after '#' is the match index.
			string[] at = pathOrName.Split('#');
			int index;
			// Matches come in Engine.Objects order, the same order Show lists them in. An index
			// that does not parse becomes -1, so ElementAtOrDefault gives null and the tap reports
			// false.
			GameObject go = at.Length < 2 ? GameObject.Find(pathOrName) : Engine.Objects.Where(g => g.activeInHierarchy && (g.name == at[0] || Engine.PathOf(g).EndsWith("/" + at[0]))).ElementAtOrDefault(int.TryParse(at[1], out index) ? index : -1);
			tk2dUIItem item = go == null ? null : go.GetComponent<tk2dUIItem>();
			if (item == null)
				return false;
			try
			{
				// A false result from the item is passed back as "ignores the tap".
				return item.SimulateClick();
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
			// Reached only after a logged exception; the tap was still delivered, so it counts.
			return true;
		}

		// Types a text into the active text input at a path or with a name.
		public static bool Type(string pathOrName, string text)
		{
			GameObject go = GameObject.Find(pathOrName);
			tk2dUITextInput input = go == null ? null : go.GetComponent<tk2dUITextInput>();
			if (input == null)
				return false;
			input.Text = text;
			return true;
		}

		// Sends OnApplicationPause to every behaviour, as Unity does when the app goes to the background and back.
		public static void Pause(bool paused)
		{
			foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
				go.SendMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
		}

		// The active objects that show a text or a named sprite (whose renderer is on) or can be tapped, with their paths.
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
			{
				string texts = string.Join(" | ", go.GetComponents<ITextComponent>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)));
				bool button = go.GetComponent<tk2dUIItem>() != null && go.GetComponent<tk2dUIItem>().enabled;
				string sprite = go.GetComponent<tk2dBaseSprite>() == null || (go.GetComponent<Renderer>() != null && !go.GetComponent<Renderer>().enabled) ? null : go.GetComponent<tk2dBaseSprite>().spriteName;
				if (texts.Length > 0 || button || !string.IsNullOrEmpty(sprite))
					sb.AppendLine(Engine.PathOf(go) + (button ? " [tap]" : "") + (string.IsNullOrEmpty(sprite) ? "" : " <" + sprite + ">") + (texts.Length > 0 ? ": " + texts : ""));
			}
			return sb.ToString();
		}
	}
}
