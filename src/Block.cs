public class Block
{
	/// <summary>
	/// Id is not set by this constructor, so it stays zero until it is assigned separately.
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

	public override string ToString ()
	{
		return "id: " + Id + " row: " + Row + " col: " + Column + " length: " + Length + " orientation: " + Orientation;
	}
}
