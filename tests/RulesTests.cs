/*
 * Checks the rules directly on boards instead of through taps. SplitCsvGrid reads a level text of
 * ';'-separated cells in which a nonzero number marks a block's cells. CalculateMovement and
 * GetLegalMoves give how far and where blocks slide, and FindSolutionBFS searches for the shortest
 * solution.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The rules the jobs rest on: reading a level, the free cells of a block, the slides from a board
/// and the solver.
/// </summary>
public class RulesTests : SceneTests
{
	/// <summary>
	/// Uses the scene's LevelManager, which the SceneTests constructor has loaded, and keeps only
	/// the blocks.
	/// </summary>
	static Block[] Parse (string level) => Singleton<LevelManager>.Instance.SplitCsvGrid (level).blocks;

	[Fact]
	public void ALevelTextBecomesBlocksSortedById ()
	{
		// The ids appear top to bottom as 3, 1, 2 yet come back sorted. A run of one id along a
		// row reads as horizontal, and a run down a column as vertical.
		Block[] blocks = Parse ("3;6;9\n0;3;3;3;0;0;\n0;0;0;0;0;0;\n1;1;0;0;0;0;\n0;0;0;0;0;0;\n0;0;0;0;0;2;\n0;0;0;0;0;2;\n");
		Assert.Equal (new[] { 1, 2, 3 }, blocks.Select (b => b.Id));
		Assert.Equal ("id: 1 row: 2 col: 0 length: 2 orientation: Horizontal", blocks [0].ToString ());
		Assert.Equal ("id: 2 row: 4 col: 5 length: 2 orientation: Vertical", blocks [1].ToString ());
		Assert.Equal ("id: 3 row: 0 col: 1 length: 3 orientation: Horizontal", blocks [2].ToString ());
	}

	[Fact]
	public void MovementStopsAtTheEdgeAndAtAnotherBlock ()
	{
		Block[] blocks = Parse ("1;2;3\n0;0;0;0;0;0;\n0;0;0;0;0;0;\n0;1;1;0;3;0;\n0;0;0;0;3;0;\n0;0;0;0;0;0;\n0;0;0;0;2;2;\n");
		var board = new Board (blocks, 6, 6, null);
		Movement key = board.CalculateMovement (blocks [0]);
		// Block 1 sits on row 2, columns 1-2. Column 0 is free on the left and column 3 on the
		// right, where block 3 at column 4 stops it. A horizontal block cannot move up or down.
		Assert.Equal (new[] { 1, 1, 0, 0 }, new[] { key.Left, key.Right, key.Up, key.Down });
		Movement vertical = board.CalculateMovement (blocks [2]);
		// Block 3 sits on column 4, rows 2-3. It has two free rows up to the top edge and one down
		// before block 2 on row 5.
		Assert.Equal (new[] { 0, 0, 2, 1 }, new[] { vertical.Left, vertical.Right, vertical.Up, vertical.Down });
	}

	[Fact]
	public void LegalMovesAreEverySlideOfOneBlock ()
	{
		Block[] blocks = Parse ("1;2;3\n0;0;0;0;0;0;\n0;0;0;0;0;0;\n0;1;1;0;3;0;\n0;0;0;0;3;0;\n0;0;0;0;0;0;\n0;0;0;0;2;2;\n");
		var board = new Board (blocks, 6, 6, null);
		var moves = board.GetLegalMoves ();
		// One board per slide distance: block 1 left or right one, block 2 left one to four, and
		// block 3 up one or two or down one.
		Assert.Equal (2 + 4 + 3, moves.Count);
		Assert.All (moves, m => Assert.Single (m.blocks.Where ((b, i) => !b.Equals (blocks [i]))));
		Assert.Equal (moves.Count, moves.Distinct ().Count ());
		// Listing the moves leaves the board's own blocks where they were.
		Assert.Equal ("id: 1 row: 2 col: 1 length: 2 orientation: Horizontal", board.blocks [0].ToString ());
	}

	[Fact]
	public async Task TheSolverFindsTheShortestSolutionAndEndsWhereThereIsNone ()
	{
		Player.Run ("tap Lvl. 4");
		async Task<BoardSolution> Solve (Board board)
		{
			var search = Task.Run (() => Puzzle.FindSolutionBFS (board));
			// The search runs on another thread so the ten-second delay can end the test if the
			// search never returns.
			Assert.Same (search, await Task.WhenAny (search, Task.Delay (TimeSpan.FromSeconds (10))));
			return await search;
		}
		BoardSolution solution = await Solve (Game.gameBoard);
		Assert.Equal (9, solution.MoveCount);
		// Ten boards for nine moves: the starting board plus one per move.
		Assert.Equal (10, solution.BoardsStack.Count);
		// Block 2 stands for good between the key block and the exit, while the others slide to and fro.
		Block[] stuck = Parse ("1;2;3\n0;0;0;0;0;0;\n0;0;0;0;0;0;\n1;1;0;0;2;2;\n0;0;0;0;0;0;\n3;0;0;0;0;0;\n3;0;0;0;0;0;\n");
		// The solver gives -1 as the move count when no solution exists.
		Assert.Equal (-1, (await Solve (new Board (stuck, 6, 6, null))).MoveCount);
	}
}
