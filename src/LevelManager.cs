/*
 * Builds the level list and reads level files and saved progress. Stars and best moves for each
 * level are kept in player prefs under keys ending in the level number. LoadLevel reads a text
 * asset whose first line holds three star thresholds and whose later lines form a ';'-separated
 * matrix of block ids. A 0 or an unparsable cell means an empty cell. BlocksFromMatrix turns each
 * distinct non-zero id into one Block, sorted by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class LevelManager : Singleton<LevelManager>
{


	public static char DELIMITER_FIELD = ';';

	public GameObject levelItemPrefab;
	public Transform containterLevelItems;
	public int totalLevel = 168;

	void Awake ()
	{

		
		// Levels are numbered from 1, so item i shows level i + 1.
		for (int i = 0; i < totalLevel; i++) {
			var obj = Instantiate (levelItemPrefab, Vector3.zero, Quaternion.identity);
			obj.GetComponent<LevelItemPrefab> ().UpdateInfo (i + 1, containterLevelItems);
		}

	}






	public static int GetCountStars (int indexLevel)
	{
		return PlayerPrefsX.GetInt ("starsOnLevel_" + indexLevel, 0);
	}

	public static void SetCountStars (int indexLevel, int countStars)
	{
		PlayerPrefsX.SetInt ("starsOnLevel_" + indexLevel, countStars);
	}



	public static int GetBestMoves (int indexLevel)
	{
		// 999 is returned for a level never finished, so the first finish under that count becomes
		// the record.
		return PlayerPrefsX.GetInt ("bestMovesOnLevel_" + indexLevel, 999);
	}

	public static void SetBestMoves (int indexLevel, int countMove)
	{
		PlayerPrefsX.SetInt ("bestMovesOnLevel_" + indexLevel, countMove);
	}

	public static LevelData LoadLevel (Difficulty currentDifficulty, int  indexLevel)
	{
		// The path under Resources is the difficulty's string form, a slash and the level number.
		// A missing asset makes the cast yield null, and the .text access then throws.
		var textAsset = Resources.Load (currentDifficulty + "/" + indexLevel) as TextAsset;
		
		return Singleton<LevelManager>.Instance.SplitCsvGrid (textAsset.text);
	}

	public LevelData SplitCsvGrid (string csvText)
	{
		LevelData levelData = new LevelData ();
		
		string[] lines = csvText.Split ('\n');
		
		levelData.stars = new int[]{ 
			int.Parse (lines [0].Split (DELIMITER_FIELD) [0]),
			int.Parse (lines [0].Split (DELIMITER_FIELD) [1]),
			int.Parse (lines [0].Split (DELIMITER_FIELD) [2])
		};
		
		// The width is the largest cell count on any line after the first, minus one; the final
		// line is left out of the scan.
		int maxCount = 0;
		for (int i = 1; i < lines.Length - 1; i++) {
			string[] cells = lines [i].Split (DELIMITER_FIELD);
			
			maxCount = Mathf.Max (maxCount, cells.Length - 1);
		}
		
		string[] lineWithoutStars = Utils.Slice<string> (lines, 1, lines.Length - 2);
		
		levelData.typeTileBlock = new int[lineWithoutStars.Length, maxCount];
		
		for (int i = 0; i < lineWithoutStars.Length; i++) {
			
			string[] cells = lineWithoutStars [i].Split (DELIMITER_FIELD);
			
			
			for (int j = 0; j < cells.Length; j++) {
				int val;
				
				// Cells that don't parse stay 0, the value BlocksFromMatrix treats as empty.
				if (int.TryParse (cells [j], out val)) {
					levelData.typeTileBlock [i, j] = val;
				}
			}
		}
		
		levelData.blocks = BlocksFromMatrix (levelData.typeTileBlock);
		
		return levelData;
		
	}

	Block[] BlocksFromMatrix (int[,] typeTileBlock)
	{

		
		Dictionary <int, Block> blockDictionary = new Dictionary<int, Block> ();
		
		for (int i = 0; i < typeTileBlock.GetLength (0); i++) {
			for (int j = 0; j < typeTileBlock.GetLength (1); j++) {
				
				// Each id becomes a block only once, at the first cell where it is found in
				// row-major order.
				if (!blockDictionary.ContainsKey (typeTileBlock [i, j]) && typeTileBlock [i, j] != 0) {
					blockDictionary.Add (typeTileBlock [i, j], GetBlockByTileIndex (typeTileBlock, typeTileBlock [i, j]));
				}
			}
		}
		

		// Sorted by Id, so the smallest id becomes index 0, the player block in GameplayManager.
		return blockDictionary.Values.OrderBy (o => o.Id).ToArray ();
	}

	Block GetBlockByTileIndex (int[,] grid, int indexTile)
	{
		HashSet<int[]> tileCells = new HashSet<int[]> (); 

		for (int i = 0; i < grid.GetLength (0); i++) {
			for (int j = 0; j < grid.GetLength (1); j++) {
				if (grid [i, j] == indexTile) {
					tileCells.Add (new int[]{ i, j }); 
				}
			}
		} 

		Block newBlockFromMatrix = new Block ();
		newBlockFromMatrix.Id = indexTile;
		// The first enumerated cell, the top-left one from the row-major scan, gives the position.
		// Length is the cell count, and a block whose first and last cells share a row is
		// horizontal. Cells (2,1) and (2,2) give row 2, column 1, length 2, horizontal; a single
		// cell also counts as horizontal.
		newBlockFromMatrix.Row = tileCells.ElementAt (0) [0];
		newBlockFromMatrix.Column = tileCells.ElementAt (0) [1];
		newBlockFromMatrix.Length = tileCells.Count;
		newBlockFromMatrix.Orientation = tileCells.ElementAt (0) [0] == tileCells.ElementAt (tileCells.Count - 1) [0] ? BlockOrientation.Horizontal : BlockOrientation.Vertical; 
		
		return newBlockFromMatrix;
	}
}
