/// <summary>
/// Holds one block's grid cell, length and orientation. Equality and hashing use Row, Column,
/// Length and Orientation but ignore Id, so two blocks at the same place with different Ids compare
/// equal and hash alike.
/// </summary>
public class Block
{
	/// <summary>
	/// Id is not set here and stays 0 until assigned.
	/// </summary>
	public Block (BlockOrientation orientation, int row, int col, int length)
	{
		Orientation = orientation;
		Row = row;
		Column = col;
		Length = length;
	}

	public Block ()
	{
	}

	public int Id { get; set; }
	public int Row { get; set; }
	public int Column { get; set; }
	public int Length { get; set; }
	public BlockOrientation Orientation { get; set; }

	/// <summary>
	/// Blocks in the same place compare equal, whichever object holds them.
	/// </summary>
	public override bool Equals (object obj)
	{
		return obj is Block other && Row == other.Row && Column == other.Column && Length == other.Length && Orientation == other.Orientation;
	}

	public override int GetHashCode ()
	{
		return System.HashCode.Combine (Row, Column, Length, Orientation);
	}

	public override string ToString ()
	{
		// Text for logs only; it takes no part in equality.
		return "id: " + Id + " row: " + Row + " col: " + Column + " length: " + Length + " orientation: " + Orientation;
	}
}
