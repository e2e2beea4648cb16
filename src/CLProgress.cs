using UnityEngine;

/// <summary>
/// Saves progress: given the index of the level just won, it saves the next level's index, so the
/// next MainScene load plays the level after it.
/// </summary>
public class CLProgress : MonoBehaviour
{
	public void updateLevel (string key, int level)
	{
		PlayerPrefs.SetInt (key, level + 1);
	}
}
