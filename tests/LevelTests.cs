using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class LevelTests
{
	static GameManager Play (int quest, params string[] commands)
	{
		PlayerPrefs.DeleteAll ();
		GameManager.failCounter = 1;
		GameManager.tutorialSeen = true;
		Program.Run ("prefs Quest " + quest);
		Program.Run ("load MainScene");
		foreach (string command in commands)
		{
			Program.Run (command);
		}
		return Scene.manager;
	}

	[Fact]
	public void LoadPlaysTheLevelAfterTheSavedQuest ()
	{
		GameManager game = Play (3);
		Assert.Equal (4, game.Level);
		Assert.True (game.levels [3].activeSelf);
		Assert.Same (game.ManPlayer, game.Character);
		Assert.Equal (game.LevelPositions [3].transform.position, game.ManPlayer.transform.position);
		Assert.InRange (game.timer, 199.9f, 200f);
	}
}
