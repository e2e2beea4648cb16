using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the opening of a level: the cut scene panel for 5 s, then hands on to the GameManager's
/// StartLevel and Instructions.
/// </summary>
public class AllCutScens : MonoBehaviour
{
	public GameManager gameManager;
	public GameObject tutorialObjects;

	public void CutScene1 ()
	{
		StartCoroutine (cutScene ());
	}

	IEnumerator cutScene ()
	{
		tutorialObjects.SetActive (false);
		gameManager.CutScenePannel.SetActive (true);
		yield return new WaitForSeconds (5f);
		gameManager.CutScenePannel.SetActive (false);
		gameManager.StartLevel ();
		gameManager.Instructions ();
	}
}
