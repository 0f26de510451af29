// Tests of Edo Arena's jobs: the game's own scripts on the example's scenes, driven by its typed commands.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ArenaTests
{
	static string Do(params string[] commands) => commands.Select(Arena.Run).Last();

	static bool Shown(string path) => GameObject.Find("Canvas").transform.Find(path).gameObject.activeSelf;

	[Fact]
	public void PlayStartsTheArenaWithTheTutorial()
	{
		Arena.Start();
		string screen = Do("click Play");
		Assert.False(Shown("Shop Panel"));
		Assert.False(Shown("Pause Panel"));
		Assert.All(new[] { "Gate", "Armory", "Walls", "Watchtower" }, b => Assert.Null(GameObject.Find("PalaceMain/" + b)));
		Assert.Contains("Welcome to Edo Arena", screen);
	}
}
