using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds the scenes the engine is asked for, as their editor files would hold them. MainScene has
/// one named object for each object GameManager's public fields name, with the components that
/// GameManager and its partners look up. Loading leads on to MainScene; MainMenu is not in this
/// code.
/// </summary>
public static class Scene
{
	public static GameManager manager;

	static readonly Dictionary<string, int> arraySizes = new Dictionary<string, int> {
		{ "levels", 10 }, { "LevelPositions", 10 }, { "Robots", 3 }, { "playerCar", 1 }, { "busPos", 1 }
	};

	static readonly HashSet<string> hidden = new HashSet<string> {
		"levels", "Robots", "playerCar", "ManPlayer", "MainCamera", "CutScenePannel", "DialogueBox",
		"tutorialObjects", "broom1", "broom2", "lvl4broom1", "lvl4broom2", "lvl4panrobo1", "lvl4panrobo2",
		"panrobo1", "panrobo2", "robo3broom", "robo3pan"
	};

	static readonly HashSet<string> choosableRobots = new HashSet<string> {
		"lvl3robo1", "lvl3robo2", "lvl4robo1", "lvl4robo2"
	};

	public static void Build (string scene)
	{
		manager = null;
		if (scene == "Loading")
		{
			Application.LoadLevel ("MainScene");
		} else if (scene != "MainScene")
		{
			Debug.Log (scene + " is not in this code: type load and a scene");
		} else
		{
			BuildMainScene ();
		}
	}

	static void BuildMainScene ()
	{
		GameObject holder = new GameObject ("GameManager");
		holder.AddComponent<CLProgress> ();
		holder.AddComponent<watchvideo> ();
		holder.AddComponent<AudioSource> ();
		GameManager gameManager = holder.AddComponent<GameManager> ();
		foreach (FieldInfo field in typeof (GameManager).GetFields (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			System.Type type = field.FieldType;
			if (type.IsArray)
			{
				arraySizes.TryGetValue (field.Name, out int size);
				System.Array array = System.Array.CreateInstance (type.GetElementType (), size);
				for (int index = 0; index < size; index++)
				{
					array.SetValue (Make (field.Name, field.Name + "[" + index + "]", type.GetElementType ()), index);
				}
				field.SetValue (gameManager, array);
			} else if (type == typeof (AudioClip))
			{
				field.SetValue (gameManager, new AudioClip { name = field.Name });
			} else if (!type.IsValueType)
			{
				field.SetValue (gameManager, Make (field.Name, field.Name, type));
			}
		}
		for (int index = 0; index < 10; index++)
		{
			for (int child = 1; child <= 2; child++)
			{
				GameObject levelChild = new GameObject ("level " + (index + 1) + " child " + child);
				levelChild.transform.SetParent (gameManager.levels [index].transform);
				levelChild.SetActive (child == 1);
			}
		}
		gameManager.cutscneObject.gameManager = gameManager;
		gameManager.cutscneObject.tutorialObjects = (GameObject)Make ("tutorialObjects", "tutorialObjects", typeof (GameObject));
		manager = gameManager;
	}

	/// <summary>
	/// One object of the scene, named, placed apart from the others, shown unless it starts hidden,
	/// with the components its field's type and role ask for; returns what the field holds.
	/// </summary>
	static object Make (string field, string name, System.Type type)
	{
		GameObject made = new GameObject (name);
		made.transform.position = new Vector3 (Engine.Objects.Count, 0, 0);
		made.SetActive (!hidden.Contains (field));
		if (field == "Character" || field == "ManPlayer" || field == "Robots" || choosableRobots.Contains (field))
		{
			made.AddComponent<Person> ().anim = made.AddComponent<Animator> ();
		}
		if (choosableRobots.Contains (field))
		{
			made.GetComponent<Person> ().enabled = false;
			made.AddComponent<JoystickEvent> ().enabled = false;
			made.AddComponent<AI> ();
			made.AddComponent<NavMeshAgent> ().enabled = false;
		}
		if (field == "MainCamera")
		{
			made.AddComponent<VehicleCamera> ();
			made.AddComponent<SuccessCamera> ();
		} else if (field == "JoyStick")
		{
			made.AddComponent<EasyJoystick> ();
		} else if (field == "map")
		{
			made.AddComponent<MapCanvasController> ();
		} else if (field == "playerCar")
		{
			made.AddComponent<RCC_CarControllerV3> ();
		} else if (field == "f_image")
		{
			made.AddComponent<CanvasGroup> ();
		}
		if (type == typeof (Transform))
		{
			return made.transform;
		} else if (type == typeof (GameObject))
		{
			return made;
		}
		MethodInfo addComponent = typeof (GameObject).GetMethod ("AddComponent").MakeGenericMethod (type);
		return addComponent.Invoke (made, null);
	}
}
