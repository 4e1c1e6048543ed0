/*
 * Runs one sliding-block puzzle level at a time. InitLevel reads the selected level number from
 * player prefs, loads its matrix through LevelManager, builds a Board and spawns one scaled sprite
 * object per block at that block's Grid position. gameObjs, gameBoard.blocks and each object's
 * BlockMovement share one index per block, so undo and hints change all three together. Moves are
 * counted in totalMove, and a hint asks Puzzle.FindSolutionBFS for a solution and points an arrow
 * at the next block to move. FinishLevel scores the move count against the level's star thresholds
 * and saves the stars and best moves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using DG.Tweening;

public class GameplayManager : Singleton<GameplayManager>
{


	/// <summary>
	/// Undo history: UndoButton pops the last entry, and ClearLevel empties it whenever a level is
	/// loaded or finished.
	/// </summary>
	[HideInInspector]
	public List<BlockData> blockPositionList = new List<BlockData>();


	public Difficulty currentDifficulty;

	public GameState currentGameState;

	public GameObject mapContainer;

	public GameObject playerPrefabH;

	public GameObject playerPrefabV;

	public GameObject prefab2TilesH;

	public GameObject prefab2TilesV;

	public GameObject prefab3TilesH;

	public GameObject prefab3TilesV;

	[HideInInspector]
	public BoardSolution boardSolution;


	[HideInInspector]
	public Board gameBoard;

	[HideInInspector]
	public GameObject[] gameObjs;

	/// <summary>
	/// Moves made on this level. In hint mode it is also the index of the current step in
	/// boardSolution, which is why GetHintButton resets it to zero.
	/// </summary>
	public int totalMove;

	public bool hintMode;

	public GameObject hintObj;

	public GameObject hintArrow;
	[Header("GUI")]
	public Text[] currentLevelTexts;

	public Text[] totalMoveText;

	int numberSelectLevel;

	/// <summary>
	/// Move-count thresholds from the first line of the level file; FinishLevel takes one star away
	/// for each threshold exceeded.
	/// </summary>
	int[] levelStars;

	[Space(5f)]
	public GameObject finishDialog;

	public Text[] movesFinishTexts;

	public Text[] bestMovesFinishTexts;

	public Transform[] starsFinish;

	public GameObject newRecordText;


	void Start ()
	{
		InitUISound();
	}

	/// <summary>
	/// FindObjectsOfType returns only active objects, so buttons created or enabled after this
	/// point get no click sound from here.
	/// </summary>
	void InitUISound ()
	{
		Button[] allButtons = FindObjectsOfType<Button>();

		foreach (Button item in allButtons) {
			item.onClick.AddListener (delegate {
				SingletonPrefab<SoundManager>.Instance.PlayClickSound ();
			});
		}
	}


	void Update ()
	{
		if (Input.GetKey (KeyCode.Escape)) {
			return;
		}
	}

	public void InitLevel ()
	{
		// Destroys the previous level's blocks and hint state before new ones are created, so no
		// old objects are left in gameObjs.
		ClearLevel ();
		currentGameState = GameState.Playing;
		
		// The level number defaults to 1 when nothing was saved; callers store the wanted level
		// under this key before calling.
		numberSelectLevel = PlayerPrefsX.GetInt ("selectedLevel", 1);
		for (int i = 0; i < currentLevelTexts.Length; i++) {
			currentLevelTexts [i].text = numberSelectLevel.ToString ();
		}
		
		totalMove = 0;

		UpdateMoveText ();

		var levelData = LevelManager.LoadLevel (currentDifficulty, numberSelectLevel);
		// Passes the matrix's second dimension (cells per line) before its first (line count).
		gameBoard = new Board (levelData.blocks, levelData.typeTileBlock.GetLength(1), levelData.typeTileBlock.GetLength(0), levelData.typeTileBlock);
		levelStars = levelData.stars;
		CreateBlocks (gameBoard);
	}



	public void PrevLevelButton ()
	{
		numberSelectLevel--;
		// Clamped to 1..totalLevel, so on the first or last level the button just reloads the same
		// level.
		numberSelectLevel = Mathf.Clamp (numberSelectLevel, 1, Singleton<LevelManager>.Instance.totalLevel);

		// Stored first because InitLevel reads the number back from player prefs.
		PlayerPrefsX.SetInt ("selectedLevel", numberSelectLevel);
		InitLevel ();
	}

	public void NextLevelButton ()
	{
		numberSelectLevel++;
		numberSelectLevel = Mathf.Clamp (numberSelectLevel, 1, Singleton<LevelManager>.Instance.totalLevel);

		PlayerPrefsX.SetInt ("selectedLevel", numberSelectLevel);
		InitLevel ();
	}

	public void GoHomeButton ()
	{
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);

	}

	public void ReloadLevelButton ()
	{
		AdManager.Instance.ShowVideoSkippableOrFull ();
		
		//restart tweens
		if (currentGameState == GameState.LevelCompleted) {
			DOTween.Restart ("FinishDialogOut", true);
			
			DOTween.Restart ("MovePanelIn", true);
			DOTween.Restart ("LevelPanelIn", true);
			
			// Stars are rewound and hidden so FinishLevel can show and animate the new count from
			// the start.
			for (int i = 0; i < starsFinish.Length; i++) {
				starsFinish [i].DORewind (true);
				starsFinish [i].gameObject.SetActive (false);
			}
		}
		
		// Stops coroutines started on this component before the level is rebuilt.
		StopAllCoroutines ();
		
		PlayerPrefsX.SetInt ("selectedLevel", numberSelectLevel);
		InitLevel ();
	}

	public void GetHintButton ()
	{
		// Only the first press solves the board, and presses while hint mode is on do nothing.
		// Counting restarts at zero so totalMove matches the step index that SetHint uses.
		if (!hintMode) {
			totalMove = 0;
			GetSolution ();
		}
	}

	public void ShowAdButton ()
	{
		AdManager.Instance.ShowVideoSkippableOrFull ();
	}

	public void UndoButton ()
	{
		// Does nothing when the history is empty.
		if (blockPositionList.Count > 0) {
			int indexBlockListPos = blockPositionList.Count - 1;
			BlockData backBlockData = blockPositionList [indexBlockListPos];
			// The object, the board array and the object's BlockMovement must all hold the
			// restored block, or later moves and hints would work from different positions.
			gameObjs [backBlockData.index].transform.position = Singleton<Grid>.Instance.GetBlockPosition (backBlockData.block);
			gameBoard.blocks [backBlockData.index] = backBlockData.block;
			gameObjs [backBlockData.index].GetComponent<BlockMovement> ().thisBlock = backBlockData.block;
			blockPositionList.RemoveAt (indexBlockListPos);
			
			if (hintMode) {
				
				// Restores the count saved with the entry so SetHint finds the matching solution
				// step. Outside hint mode the count just drops by one and never goes below zero.
				totalMove = backBlockData.countTotalMoves;
				SetHint ();
				
			} else if (totalMove > 0) {
				totalMove--;
			}
			
			UpdateMoveText ();
		}
	}

	public void RateUs ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
	}


	public void QuitGame ()
	{
		AdManager.Instance.ShowAdBeforeQuit ();
	}



	/// <summary>
	/// Adds one move by default; the text is refreshed on every change.
	/// </summary>
	public void AddMove (int count = 1)
	{
		totalMove += count;
		UpdateMoveText ();
	}

	public void UpdateMoveText ()
	{
		for (int i = 0; i < totalMoveText.Length; i++) {
			totalMoveText [i].text = totalMove.ToString ();

		}
	}

	void CreateBlocks (Board board)
	{
		// Index i of gameObjs matches index i of board.blocks. The movement fields are only set
		// here for prefabs that lack a BlockMovement.
		gameObjs = new GameObject[board.blocks.Length];
		
		for (int i = 0; i < board.blocks.Length; i++) {
			GameObject newObj = InitBlockOnGameField (board.blocks, i);
			
			if (!newObj.GetComponent<BlockMovement> ()) { //add move component
				BlockMovement tempMovement = newObj.AddComponent<BlockMovement> ();
				tempMovement.thisBlock = board.blocks [i];
				tempMovement.indexBlock = i;
				tempMovement.startPos = Singleton<Grid>.Instance.startPosition;
			}
			gameObjs [i] = newObj;
		}
	}

	GameObject InitBlockOnGameField (Block[] boardBlocks, int indexBlock)
	{
		GameObject newObj;
		// Index 0 is the player block; BlocksFromMatrix sorts by Id, so this is the block with the
		// smallest id in the level file.
		if (indexBlock == 0) {  //main hero
			if (boardBlocks [indexBlock].Orientation == BlockOrientation.Horizontal) {
				newObj = Instantiate (playerPrefabH);
			} else {
				newObj = Instantiate (playerPrefabV);
			}
		} else {
			if (boardBlocks [indexBlock].Orientation == BlockOrientation.Horizontal) {
				// Any length other than 3 uses the two-tile prefab.
				if (boardBlocks [indexBlock].Length == 3)
					newObj = Instantiate (prefab3TilesH);
				else
					newObj = Instantiate (prefab2TilesH);
			} else {
				if (boardBlocks [indexBlock].Length == 3)
					newObj = Instantiate (prefab3TilesV);
				else
					newObj = Instantiate (prefab2TilesV);
			}
		}
		newObj.transform.position = Singleton<Grid>.Instance.GetBlockPosition (boardBlocks [indexBlock]);
		newObj.transform.rotation = Quaternion.identity;
		// The first child sprite sets the size that the scale is computed from.
		Sprite spritePart = newObj.GetComponentsInChildren<SpriteRenderer> () [0].sprite;
		newObj.transform.localScale = Singleton<Grid>.Instance.GetBlockScale (boardBlocks [indexBlock], spritePart);
		newObj.transform.SetParent (mapContainer.transform);
		// The name is the block's index into gameObjs and gameBoard.blocks.
		newObj.name = indexBlock.ToString ();
		newObj.tag = "Block";
		return newObj;
	}

	public void FinishLevel ()
	{
		
		// Blocks are destroyed before the dialog appears.
		ClearLevel ();
		currentGameState = GameState.LevelCompleted;
		
		SingletonPrefab<SoundManager>.Instance.PlayFinishSound ();

		DOTween.Restart ("FinishDialogIn", true);
		
		// An unplayed level returns 999. Equalling the best also counts as a new record: with a
		// best of 12 and 12 moves, the text shows and 12 is saved again.
		var bestMoves = LevelManager.GetBestMoves (numberSelectLevel);
		newRecordText.SetActive (bestMoves >= totalMove);
		if (bestMoves >= totalMove) {
			
			bestMoves = totalMove;
			LevelManager.SetBestMoves (numberSelectLevel, bestMoves);
		}
		
		for (int i = 0; i < movesFinishTexts.Length; i++) {
			movesFinishTexts [i].text = totalMove.ToString ();
			
		}

		for (int i = 0; i < bestMovesFinishTexts.Length; i++) {
			bestMovesFinishTexts [i].text = bestMoves.ToString ();
			
		}
		
		// Starts at three and loses one for every threshold below totalMove, but never goes under
		// one. With thresholds {10, 15, 20}, 16 moves exceeds 10 and 15, giving one star; 25 moves
		// gives zero, which is raised to one.
		int countStarsOnLevel = 3;
		for (int i = 0; i < levelStars.Length; i++) {
			if (totalMove > levelStars [i]) {
				countStarsOnLevel--;
			}
		}
		
		if (countStarsOnLevel == 0) {
			countStarsOnLevel = 1;
		}
		
		for (int i = 0; i < countStarsOnLevel; i++) {
			starsFinish [i].gameObject.SetActive (true);
			starsFinish [i].GetComponent<DOTweenAnimation> ().DORestart (false);
		}
		
		// Overwrites the saved stars, even when an earlier result was higher.
		LevelManager.SetCountStars (numberSelectLevel, countStarsOnLevel);
	}


	void ClearLevel ()
	{
		// The arrow is taken off its block first, so it is not destroyed with it.
		hintArrow.transform.SetParent (null);
		hintArrow.SetActive (false);
		hintMode = false;
		blockPositionList.Clear ();
		foreach (var item in gameObjs) {
			Destroy (item);
		}
	}

	void GetSolution ()
	{
		// Solves from the current board; totalMove is zero here, so SetHint shows the first step.
		boardSolution = Puzzle.FindSolutionBFS (gameBoard);
		SetHint ();
		hintMode = true;
	}

	public void SetHint ()
	{
		// When the solution has no moves, only a message is printed and the arrow stays hidden.
		if (boardSolution.MoveCount > 0) {

			Block newBlock;
			Block oldBlock;
			// Compares the board after step totalMove (the last one at most) with the current one;
			// the block found only in the solution board is the target position, and the block
			// found only in the current board is the one to move.
			var nextBoard = boardSolution.BoardsStack.ToArray () [Mathf.Min (totalMove + 1, boardSolution.MoveCount)];
			var gameDif = nextBoard.blocks.Except (gameBoard.blocks);
			// When nothing differs, the arrow is left where it was.
			if (gameDif.Count () > 0) {
				newBlock = gameDif.ElementAt (0);
				print (newBlock);
				
				oldBlock = gameBoard.blocks.Except (nextBoard.blocks).ElementAt (0);
				SetHintObjArrows (newBlock, oldBlock);
			}
		} else {
			print ("No solution");
		}
	}

	void SetHintObjArrows (Block _newBlock, Block _oldBlock)
	{
		// Finds the block's object by its exact world position, so objects must sit at
		// Grid.GetBlockPosition of their block.
		var thisHintObjList = gameObjs.Where (g => g.transform.position == Singleton<Grid>.Instance.GetBlockPosition (_oldBlock));
		if (thisHintObjList.Count () > 0) {
			
			GameObject thisHintObj = thisHintObjList.ElementAt (0);
			
			// Only one object carries the hint flag at a time.
			foreach (var item in gameObjs) {
				item.GetComponent<BlockMovement> ().isthiscurrHintObj = false;
			}
			thisHintObj.GetComponent<BlockMovement> ().isthiscurrHintObj = true;
			hintArrow.transform.position = thisHintObj.GetComponent<Renderer> ().bounds.center;
			// Detached before it is placed so position and rotation are set in world space, then
			// parented to the block so it moves with it.
			hintArrow.transform.parent = null;
			hintArrow.SetActive (true);
			// The arrow points along the move: 0° for right and 180° for left on horizontal
			// blocks, 90° for up and (0, 180, 270) for down on vertical ones. Screen y grows
			// upward while rows grow downward.
			if (_newBlock.Orientation == BlockOrientation.Horizontal) {
				if (Singleton<Grid>.Instance.GetBlockPosition (_newBlock).x > Singleton<Grid>.Instance.GetBlockPosition (_oldBlock).x) {
					hintArrow.transform.localRotation = Quaternion.Euler (Vector3.zero);
				} else {
					hintArrow.transform.localRotation = Quaternion.Euler (0, 0, 180);
				}
			} else {
				if (Singleton<Grid>.Instance.GetBlockPosition (_newBlock).y > Singleton<Grid>.Instance.GetBlockPosition (_oldBlock).y) {
					hintArrow.transform.localRotation = Quaternion.Euler (0, 0, 90);
				} else {
					hintArrow.transform.localRotation = Quaternion.Euler (0, 180, 270);
				}
			}
			hintArrow.transform.localScale = Vector3.one;
			hintArrow.transform.parent = thisHintObj.transform;
		} 
	}
		
}
