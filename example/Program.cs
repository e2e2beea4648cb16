using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

/// <summary>
/// Plays the host's part: loads MainScene, then takes one command a line and prints what the engine
/// wrote and what changed in the scene.
/// </summary>
public static class Program
{
	const float frameSeconds = 0.02f;

	static Program ()
	{
		Engine.BuildScene = Scene.Build;
	}

	public static void Main ()
	{
		System.Console.Write (Run ("load MainScene"));
		string line;
		while ((line = System.Console.ReadLine ()) != null && line.Trim () != "quit")
		{
			System.Console.Write (Run (line));
		}
	}

	/// <summary>
	/// Carries out one command: prefs KEY N, load SCENE, wait SECONDS, key K, click METHOD,
	/// set FIELD VALUE. Returns what it prints.
	/// </summary>
	public static string Run (string command)
	{
		Dictionary<string, string> before = State ();
		StringBuilder output = new StringBuilder ();
		string[] words = command.Trim ().Split (' ');
		try
		{
			switch (words [0])
			{
			case "prefs":
				PlayerPrefs.SetInt (words [1], int.Parse (words [2]));
				break;
			case "load":
				Application.LoadLevel (words [1]);
				Engine.Frame (frameSeconds);
				break;
			case "wait":
				for (int frame = (int)System.Math.Round (float.Parse (words [1], CultureInfo.InvariantCulture) / frameSeconds); frame > 0; frame--)
				{
					Engine.Frame (frameSeconds);
				}
				break;
			case "key":
				Engine.Hold (System.Enum.Parse<KeyCode> (words [1]));
				Engine.Frame (frameSeconds);
				break;
			case "click":
				typeof (GameManager).GetMethod (words [1]).Invoke (Scene.manager, null);
				break;
			case "set":
				FieldInfo field = typeof (GameManager).GetField (words [1]);
				field.SetValue (Scene.manager, System.Convert.ChangeType (words [2], field.FieldType, CultureInfo.InvariantCulture));
				break;
			case "":
				break;
			default:
				output.AppendLine ("commands: prefs KEY N, load SCENE, wait SECONDS, key K, click METHOD, set FIELD VALUE, quit");
				break;
			}
		} catch (System.Exception error)
		{
			output.AppendLine ("cannot " + command + ": " + (error.InnerException ?? error).Message);
		}
		foreach (string line in Engine.Lines)
		{
			output.AppendLine ("  " + line);
		}
		Engine.Lines.Clear ();
		Dictionary<string, string> after = State ();
		foreach (KeyValuePair<string, string> entry in after)
		{
			if (!before.TryGetValue (entry.Key, out string old) || old != entry.Value)
			{
				output.AppendLine (entry.Key + ": " + entry.Value);
			}
		}
		foreach (string key in before.Keys)
		{
			if (!after.ContainsKey (key))
			{
				output.AppendLine (key + ": gone");
			}
		}
		return output.ToString ();
	}

	/// <summary>
	/// What the player can see of the scene, by name: objects on or off, texts, enabled flags, the
	/// joystick, what the camera follows, PlayerPrefs and timeScale.
	/// </summary>
	static Dictionary<string, string> State ()
	{
		Dictionary<string, string> state = new Dictionary<string, string> ();
		state ["timeScale"] = Time.timeScale.ToString (CultureInfo.InvariantCulture);
		foreach (string key in PlayerPrefs.Keys)
		{
			state ["prefs " + key] = PlayerPrefs.GetInt (key).ToString ();
		}
		foreach (GameObject shown in Engine.Objects)
		{
			state [shown.name] = (shown.activeSelf ? "on" : "off") + (shown.tag == "Untagged" ? "" : ", tag " + shown.tag);
			foreach (Behaviour behaviour in shown.GetComponents<Behaviour> ())
			{
				bool enabled = behaviour is EasyJoystick joystick ? joystick.enable : behaviour.enabled;
				string value = enabled ? "enabled" : "disabled";
				if (behaviour is VehicleCamera camera && camera.target != null)
				{
					value += ", on " + camera.target.gameObject.name;
				}
				if (behaviour is Text text)
				{
					state [shown.name + " text"] = text.text;
				} else
				{
					state [shown.name + " " + behaviour.GetType ().Name] = value;
				}
			}
		}
		return state;
	}
}
