using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// For storing one move
/// </summary>
public class BoardMove
{
	public BoardMove ()
	{
	}

	public BoardMove PreviousMove { get; set; }

	public Board Board { get; set; }

	public int MoveCount { get; set; }

	public HashSet<Board> KnownBoards { get; set; }
}

/// <summary>
/// For storing boards one solution (steps)
/// </summary>
public struct BoardSolution
{
	public int MoveCount { get; set; }

	public Stack<Board> BoardsStack { get; set; }
}

/// <summary>
/// Blockade move.
/// </summary>
public class Move
{
	public Move (int _blockId, Direction _moveDirection)
	{
		BlockId = _blockId;
		MoveDirection = _moveDirection;
	}

	public int BlockId { get; set; }

	public Direction MoveDirection { get; set; }
}

/// <summary>
/// Main class - for searching shortest solution
/// </summary>
public class Puzzle
{
	#region Big Bang

	/// <summary>
	/// Find one solution from first move to success move
	/// </summary>
	/// <param name="initial">board in actual game state</param>
	/// <returns>Boards Solution (startBoard - finishBoard)</returns>
	public static BoardSolution FindSolutionBFS (Board initial)
	{
		var queue = new Queue<BoardMove> (1024); // we will store all possible next boards states (not solved)
		// see breadth first search algorithm
		queue.Enqueue (new BoardMove {
			Board = initial,
			MoveCount = 0,
			PreviousMove = null,
			KnownBoards = new HashSet<Board> { initial }
		}); // add start board to queue
		// Breadth-first order means the first solved board taken from the queue is reached in the
		// fewest moves.
		while (queue.Count != 0) {
			// while we have some non solved boards
			var current = queue.Dequeue (); // take one board for checking
			// This is the same win test as in BlockMovement: block 0 must end at the last column
			// or row, measured on the live game board's width and height.
			bool conditionRight = current.Board.blocks [0].Orientation == BlockOrientation.Horizontal && (current.Board.blocks [0].Column + current.Board.blocks [0].Length - 1) == Singleton<GameplayManager>.Instance.gameBoard.width - 1;
			bool conditionDown = current.Board.blocks [0].Orientation == BlockOrientation.Vertical && (current.Board.blocks [0].Row + current.Board.blocks [0].Length - 1) == Singleton<GameplayManager>.Instance.gameBoard.height - 1;
			if (conditionRight || conditionDown) { // solution founded
				// Walking back through PreviousMove pushes the solved board first, so popping
				// returns the start board first.
				var boardStack = new Stack<Board> (current.MoveCount);
				for (var node = current; node != null; node = node.PreviousMove) {
					// add all solved board to stack
					boardStack.Push (node.Board);
				}
				// The stack holds MoveCount plus one boards, because the start board is included.
				return new BoardSolution {
					MoveCount = current.MoveCount,
					BoardsStack = boardStack
				}; // save result
			}
			var moves = current.Board.GetLegalMoves (); // look on all possible next states
			// one BoardMove contains Board state, Count of moves, link on previous board state, list of board states
			List<Board> checkDuplicityBoards = new List<Board> ();
			foreach (var newBoard in moves) { // we are checking new possible move one by one
				if (checkDuplicityBoards.Contains (newBoard) || !current.KnownBoards.Add (newBoard)) // if we are in previously board state, skip
					continue;
				else
					checkDuplicityBoards.Add (newBoard);
				queue.Enqueue (new BoardMove {
					Board = newBoard,
					MoveCount = current.MoveCount + 1,
					PreviousMove = current,
					KnownBoards = current.KnownBoards
				}); // add new possible move
			}
		}
		// If the queue empties without a win, a MoveCount of -1 and a null stack signal that there
		// is no solution.
		return new BoardSolution {
			MoveCount = -1,
			BoardsStack = null
		};
		// no solutions
	}

	#endregion
}
