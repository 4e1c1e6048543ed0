using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One state of the game field. Boards with their blocks in the same places are equal, so the
/// solver can tell the states it has already seen.
/// </summary>
public class Board
{
	public Block[] blocks;
	public int width;
	public int height;
	public int[,] typeTileBlock;

	public Board (Block[] blocks, int width, int height, int[,] typeTileBlock)
	{
		this.blocks = blocks;
		this.width = width;
		this.height = height;
		this.typeTileBlock = typeTileBlock;
	}

	/// <summary>
	/// Free cells on each side of the block along its own axis, up to the board edge or the next
	/// block; 0 across it.
	/// </summary>
	public Movement CalculateMovement (Block block)
	{
		bool[,] taken = new bool[height, width];
		foreach (Block item in blocks) {
			for (int i = 0; i < item.Length; i++) {
				if (item.Orientation == BlockOrientation.Horizontal)
					taken [item.Row, item.Column + i] = true;
				else
					taken [item.Row + i, item.Column] = true;
			}
		}
		if (block.Orientation == BlockOrientation.Horizontal) {
			return new Movement (FreeCells (taken, block.Row, block.Column - 1, 0, -1), FreeCells (taken, block.Row, block.Column + block.Length, 0, 1), 0, 0);
		}
		return new Movement (0, 0, FreeCells (taken, block.Row - 1, block.Column, -1, 0), FreeCells (taken, block.Row + block.Length, block.Column, 1, 0));
	}

	int FreeCells (bool[,] taken, int row, int col, int stepRow, int stepCol)
	{
		int count = 0;
		for (; row >= 0 && row < height && col >= 0 && col < width && !taken [row, col]; row += stepRow, col += stepCol) {
			count++;
		}
		return count;
	}

	/// <summary>
	/// Puts a new Block for the block at column index (horizontal) or row index (vertical); the
	/// old Block object is left as it was.
	/// </summary>
	public Block AddNewValue (int indexBlock, int index)
	{
		Block old = blocks [indexBlock];
		bool horizontal = old.Orientation == BlockOrientation.Horizontal;
		blocks [indexBlock] = new Block (old.Orientation, horizontal ? old.Row : index, horizontal ? index : old.Column, old.Length) { Id = old.Id };
		return blocks [indexBlock];
	}

	/// <summary>
	/// Every board one slide away: each block moved by any number of free cells along its axis.
	/// </summary>
	public List<Board> GetLegalMoves ()
	{
		var boards = new List<Board> ();
		for (int i = 0; i < blocks.Length; i++) {
			Movement free = CalculateMovement (blocks [i]);
			bool horizontal = blocks [i].Orientation == BlockOrientation.Horizontal;
			int position = horizontal ? blocks [i].Column : blocks [i].Row;
			for (int step = -(horizontal ? free.Left : free.Up); step <= (horizontal ? free.Right : free.Down); step++) {
				if (step != 0) {
					var board = new Board ((Block[])blocks.Clone (), width, height, typeTileBlock);
					board.AddNewValue (i, position + step);
					boards.Add (board);
				}
			}
		}
		return boards;
	}

	public override bool Equals (object obj)
	{
		return obj is Board other && blocks.SequenceEqual (other.blocks);
	}

	public override int GetHashCode ()
	{
		int hash = 17;
		foreach (Block block in blocks) {
			hash = hash * 31 + block.GetHashCode ();
		}
		return hash;
	}
}
