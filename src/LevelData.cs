/*
 * Serializable holder for one level's star values, tile type grid, starting blocks and exit block.
 */
using UnityEngine;

[System.Serializable]
public class LevelData
{
	public LevelData ()
	{
	}

	public int[] stars{ get; set; }

	public int[,] typeTileBlock{ get; set; }

	public Block[] blocks{ get; set; }

	public Block exitPoint{ get; set; }

}
