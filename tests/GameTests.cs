/*
 * Plays the game the way a person would. Each test taps buttons and drags blocks by cell through
 * Player.Run, which returns the screen as text, and then checks that text, the board rows or the
 * block objects. SceneTests gives every test a new scene and its own settings file, so records and
 * toggles from one test never reach another. Tests run one at a time because the game's state is
 * static (the singletons and Host), and the assembly attribute turns off xUnit's parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// A fresh game scene, as the start loads it, and fresh saved settings for each test.
/// </summary>
public abstract class SceneTests : IDisposable
{
	/// <summary>
	/// A unique temp path for each test instance. Passing the same path to Player.Start again
	/// restarts the game on the values saved there.
	/// </summary>
	protected readonly string prefs = Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".prefs");

	protected SceneTests ()
	{
		Player.Start (prefs);
	}

	public void Dispose ()
	{
		// Removes the settings file so it does not outlive the test.
		File.Delete (prefs);
	}

	protected static GameplayManager Game => Singleton<GameplayManager>.Instance;

	/// <summary>
	/// Keeps only the board lines of a screen (those indented by two spaces), trims them and joins
	/// them with '|', so a board reads like Level1: one six-character string per row.
	/// </summary>
	protected static string Rows (string screen) => string.Join ("|", screen.Split ('\n').Where (l => l.StartsWith ("  ")).Select (l => l.Trim ()));

	/// <summary>Drags the block that the hint arrow is on to its place on the solution's next board.</summary>
	protected static string FollowHint ()
	{
		// Relies on index 0 being the starting board, so index totalMove + 1 is the board after
		// the next move.
		Board next = Game.boardSolution.BoardsStack.ToArray () [Game.totalMove + 1];
		// A move changes one block, so the first block that differs between the two boards is the
		// one to move.
		int i = Enumerable.Range (0, next.blocks.Length).First (b => !next.blocks [b].Equals (Game.gameBoard.blocks [b]));
		// The hint arrow must hang under that block's object, meaning the hint points at the same
		// block.
		Assert.Same (Game.gameObjs [i].transform, Game.hintArrow.transform.parent);
		Block from = Game.gameBoard.blocks [i];
		// Drags from the block's current cell by the column and row difference. For example, a
		// block at column 3 that sits at column 0 on the next board gives "drag 3 r -3 0".
		return Player.Run ($"drag {from.Column} {from.Row} {next.blocks [i].Column - from.Column} {next.blocks [i].Row - from.Row}");
	}
}

/// <summary>
/// The jobs, played through the game's scene.
/// </summary>
public class GameTests : SceneTests
{

	/// <summary>
	/// Level 1 in Rows form. A on row 2 is the key block, the one that leaves through the exit.
	/// </summary>
	const string Level1 = "BB..C.|...DC.|AA.D..|...D.E|.FF..E|...GGE";

	static string SolveLevel1 ()
	{
		// Slides G from columns 3-4 of the bottom row to columns 0-1, which clears the cell under
		// D.
		Player.Run ("drag 3 5 -3 0");
		// Moves D down two rows to rows 3-5, which frees row 2 to the right of A.
		Player.Run ("drag 3 1 0 2");
		// Slides A four columns right to the exit. That makes three moves in all, the best the
		// finish test expects.
		return Player.Run ("drag 0 2 4 0");
	}

	[Fact]
	public void ChoosingALevelFromTheListShowsItsBoard ()
	{
		Assert.Contains ("Levels: [Lvl. 1]  [Lvl. 2]  [Lvl. 3]  [Lvl. 4]", Player.Screen ());
		string screen = Player.Run ("tap Lvl. 2");
		Assert.Contains ("Level: Level  2", screen);
		Assert.DoesNotContain ("Levels:", screen);
		Assert.Equal ("BB..C.|DD..C.|AAE.C.|..EFFF|..GG..|HH.II.", Rows (screen));
	}

	[Fact]
	public void ADragMovesABlockAndCountsAMoveAndStopsAtAnotherBlock ()
	{
		Player.Run ("tap Lvl. 1");
		// Asks for D to go down three rows, but G on row 5 stops it after one, so D ends on rows
		// 2-4.
		string screen = Player.Run ("drag 3 1 0 3");
		Assert.Equal ("BB..C.|....C.|AA.D..|...D.E|.FFD.E|...GGE", Rows (screen));
		Assert.Contains ("Moves: Moves  1", screen);
		// Grabs G by its right cell at column 4; three steps left put it on columns 0-1.
		screen = Player.Run ("drag 4 5 -3 0");
		Assert.Equal ("BB..C.|....C.|AA.D..|...D.E|.FFD.E|GG...E", Rows (screen));
		Assert.Contains ("Moves: Moves  2", screen);
		Assert.Contains ("sound drop at 1", screen);
	}

	[Fact]
	public void UndoPutsTheLastMovedBlockBack ()
	{
		Player.Run ("tap Lvl. 1");
		Player.Run ("drag 3 5 -3 0");
		string screen = Player.Run ("tap Undo");
		Assert.Equal (Level1, Rows (screen));
		Assert.Contains ("Moves: Moves  0", screen);
	}

	[Fact]
	public void ReloadStartsTheLevelAgain ()
	{
		Player.Run ("tap Lvl. 1");
		Player.Run ("drag 3 5 -3 0");
		string screen = Player.Run ("tap Reload");
		Assert.Equal (Level1, Rows (screen));
		Assert.Contains ("Moves: Moves  0", screen);
		Assert.Contains ("no ad shown", screen);
	}

	[Fact]
	public void PrevAndNextStepThroughTheLevelsAndStopAtTheEnds ()
	{
		Player.Run ("tap Lvl. 1");
		// Prev on the first level stays on level 1.
		Assert.Contains ("Level: Level  1", Player.Run ("tap Prev"));
		Assert.Contains ("Level: Level  2", Player.Run ("tap Next"));
		Player.Run ("tap Next");
		Player.Run ("tap Next");
		// Three Nexts from level 2 reach level 4, and the third of them stays there.
		Assert.Contains ("Level: Level  4", Player.Run ("tap Next"));
		Assert.Contains ("Level: Level  3", Player.Run ("tap Prev"));
	}

	[Fact]
	public void FinishingALevelScoresItAndTheListShowsItsStars ()
	{
		Player.Run ("tap Lvl. 1");
		Transform key = Game.gameObjs [0].transform;
		string screen = SolveLevel1 ();
		// The key's object has slid more than four units past its place on the board, out through
		// the exit.
		Assert.True (key.position.x > Singleton<Grid>.Instance.GetBlockPosition (Game.gameBoard.blocks [0]).x + 4);
		Assert.Contains ("Finish: Level complete!  *  *  *  Moves  3  Best  3  New record!", screen);
		Assert.DoesNotContain ("Moves: ", screen);
		Assert.Contains ("sound finish at 1", screen);
		Assert.Contains ("[Lvl. 1]  *  *  *  [Lvl. 2]", Player.Run ("tap Home"));
	}

	[Fact]
	public void AReplayThatIsNoRecordShowsNoRecordText ()
	{
		Player.Run ("tap Lvl. 1");
		SolveLevel1 ();
		Player.Run ("tap Reload");
		// Moves A right one column and back again. Those two wasted moves on top of the three-move
		// solution make 5, which earns two stars against the best of 3.
		Player.Run ("drag 0 2 1 0");
		Player.Run ("drag 1 2 -1 0");
		Player.Run ("drag 3 5 -3 0");
		Player.Run ("drag 3 1 0 2");
		string screen = Player.Run ("drag 0 2 4 0");
		Assert.Contains ("Finish: Level complete!  *  *  Moves  5  Best  3  [Home]", screen);
	}

	[Fact]
	public void HintShowsEachStepOfTheShortestSolutionToTheFinish ()
	{
		Player.Run ("tap Lvl. 4");
		string screen = Player.Run ("tap Hint");
		Assert.Matches ("hint: move [A-K] (left|right|up|down)", screen);
		// Level 4's shortest solution has 9 moves, and each FollowHint also checks that the arrow
		// sits on the block to move.
		for (int step = 0; step < 9; step++)
			screen = FollowHint ();
		Assert.Contains ("Finish: Level complete!  *  *  *  Moves  9", screen);
	}

	[Fact]
	public void ANewLevelAfterAHintStartsWithoutHintOrUndo ()
	{
		Player.Run ("tap Lvl. 1");
		Player.Run ("tap Hint");
		Player.Run ("drag 3 5 -3 0");
		string screen = Player.Run ("tap Next");
		Assert.DoesNotContain ("hint:", screen);
		// On a new level Undo has nothing to take back, so the board stays as it was.
		Assert.Equal (Rows (screen), Rows (Player.Run ("tap Undo")));
		Assert.Contains ("hint: move", Player.Run ("tap Hint"));
	}

	[Fact]
	public void AVerticalKeyBlockLeavesDownward ()
	{
		Player.Run ("tap Lvl. 3");
		Transform key = Game.gameObjs [0].transform;
		string screen = Player.Run ("tap Hint");
		// Follows hints until the finish, however many moves Level 3 needs.
		while (!screen.Contains ("Level complete!"))
			screen = FollowHint ();
		Vector3 exit = Singleton<Grid>.Instance.GetBlockPosition (Game.gameBoard.blocks [0]);
		// The key leaves straight down its own column: x is unchanged and y has dropped more than
		// four units below its board place.
		Assert.Equal (exit.x, key.position.x);
		Assert.True (key.position.y < exit.y - 4);
	}

	[Fact]
	public void MusicAndSoundTogglesAreSavedAndApplied ()
	{
		Assert.Contains ("Sound off", Player.Run ("tap Sound"));
		Assert.DoesNotContain ("sound click", Player.Run ("tap Lvl. 1"));
		// The trailing newline makes sure the music is heard at exactly 0, and not at a volume
		// such as 0.5 that merely starts with 0.
		Assert.Contains ("music: main at 0\n", Player.Run ("tap Music"));
		// Starts the game again on the same settings file, so both toggles must come back from
		// what was saved.
		Player.Start (prefs);
		string screen = Player.Run ("tap Lvl. 1");
		Assert.Contains ("Music off  Sound off", screen);
		Assert.Contains ("music: main at 0\n", screen);
		Assert.DoesNotContain ("sound click", screen);
		Assert.Contains ("Sound on", Player.Run ("tap Sound"));
		Assert.Contains ("sound click at 1", Player.Run ("tap Undo"));
	}

	[Fact]
	public void MusicFadesOutToSilenceWhenTurnedOff ()
	{
		// Sets the saved flag directly, then fades the music that is already playing.
		PlayerPrefsX.SetBool ("musicOn", false);
		AudioSource music = GameObject.FindObjectsOfType<AudioSource> ().First (s => s.isPlaying);
		SingletonPrefab<MusicManager>.Instance.FadeOut ();
		Host.Frame ();
		// After one frame the volume is part way down, neither full nor silent.
		Assert.InRange (music.volume, 0.01f, 0.59f);
		Player.Run ("wait 1");
		// One second later the fade has reached silence.
		Assert.Equal (0, music.volume);
	}

	[Fact]
	public void RateAdAndQuit ()
	{
		Assert.Contains ("opened https://play.google.com/store/apps/details?id=org.example.slidingblocks", Player.Run ("tap Rate"));
		Assert.Contains ("no ad shown", Player.Run ("tap Ad"));
		Assert.Contains ("application quits", Player.Run ("tap Quit"));
		Assert.True (Host.quitting);
	}
}
