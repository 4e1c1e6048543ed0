/// <summary>
/// This class represents the movements that a single block can perform.
/// </summary>
public class Movement
{
	public Movement ()
	{
	}

	public Movement (int left, int right, int up, int down)
	{
		Left = left;
		Right = right;
		Up = up;
		Down = down;
	}

	/// <summary>
	/// Each value is a count of cells, which BlockMovement multiplies by the cell size when
	/// dragging.
	/// </summary>
	public int Left;
	public int Right;
	public int Up;
	public int Down;
}
