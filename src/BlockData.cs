/// <summary>
/// Records a block index, a copy of that block and the move total at the time; BlockMovement adds
/// one to the list before each committed move.
/// </summary>
public class BlockData
{
	public int index;
	public Block block;
	public int countTotalMoves;

	public BlockData (int _index, Block _previousblock, int _countTotalMoves)
	{
		index = _index;
		block = _previousblock;
		countTotalMoves = _countTotalMoves;
	}

	public override string ToString ()
	{
		return "index:" + index + "|block" + block.ToString () + "|countTotalMoves:" + countTotalMoves;
	}

}
