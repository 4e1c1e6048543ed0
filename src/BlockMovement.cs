/*
 * Lets the player drag one block along its own axis with EasyTouch swipes and commits the drop to
 * the game board. A swipe that starts on this block's collider sets world-space limits from the
 * board's CalculateMovement counts. Later swipe updates move the transform within those limits. On
 * swipe end the block snaps to a grid cell; if that cell changed, the old block goes into the move
 * list, the board is updated and a move is counted. If block index 0 then reaches the right or
 * bottom edge, a coroutine slides it out and finishes the level.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The 2D raycast in OnSwipeStart can only pick this block if it has a collider.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class BlockMovement : MonoBehaviour
{
	/// <summary>
	/// Replaced by the board's result from AddNewValue after each committed move.
	/// </summary>
	[HideInInspector]
	public Block thisBlock;
	[HideInInspector]
	public Block previousBlock;
	[HideInInspector]
	public int indexBlock;
	/// <summary>
	/// The drop cell is the rounded distance from startPos in cells, and that number is compared
	/// with Column or Row.
	/// </summary>
	[HideInInspector]
	public Vector2 startPos;
	public bool isthiscurrHintObj;


	#region mobile functions
	/// <summary>
	/// Set only when a swipe begins on this block; it gates OnSwipe and OnSwipeEnd so swipes on
	/// other blocks are ignored.
	/// </summary>
	private bool SwipeStart = false;

	/// <summary>
	/// World-space drag limits, fixed once at swipe start.
	/// </summary>
	private float Left;
	private float Up;
	private float Right;
	private float Down;

	void Start ()
	{
		SwipeStart = false;
	}

	void OnEnable ()
	{
		// Cleared on enable so a swipe cut short by disabling does not carry over.
		SwipeStart = false;
		EasyTouch.On_SwipeStart += OnSwipeStart;
		EasyTouch.On_Swipe += OnSwipe;
		EasyTouch.On_SwipeEnd += OnSwipeEnd;
	}

	void OnDisable ()
	{
		EasyTouch.On_SwipeStart -= OnSwipeStart;
		EasyTouch.On_Swipe -= OnSwipe;
		EasyTouch.On_SwipeEnd -= OnSwipeEnd;
	}

	private void OnSwipeStart (Gesture g)
	{
		Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0));

		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
		if (hit.collider != null) {
	
			if (hit.collider.CompareTag ("Block")) {
				if (hit.collider.gameObject == gameObject) {
					SwipeStart = true;
					// Example: 2 free cells to the left with cell width 1.5 puts Left 3 units left
					// of the current x.
					Left = transform.position.x - Singleton<GameplayManager>.Instance.gameBoard.CalculateMovement (thisBlock).Left * Singleton<Grid>.Instance.cellsSize.x;
					Right = transform.position.x + Singleton<GameplayManager>.Instance.gameBoard.CalculateMovement (thisBlock).Right * Singleton<Grid>.Instance.cellsSize.x;
					Up = transform.position.y + Singleton<GameplayManager>.Instance.gameBoard.CalculateMovement (thisBlock).Up * Singleton<Grid>.Instance.cellsSize.y;
					Down = transform.position.y - Singleton<GameplayManager>.Instance.gameBoard.CalculateMovement (thisBlock).Down * Singleton<Grid>.Instance.cellsSize.y;
				}
			}
		}
	}

	private void OnSwipe (Gesture g)
	{
		if (SwipeStart) {
			if (thisBlock.Orientation == BlockOrientation.Horizontal) {
				if (g.swipe == EasyTouch.SwipeType.Left || g.swipe == EasyTouch.SwipeType.Right) {
					// The screen delta is divided by 35, so a delta of 70 moves the block 2 units
					// before clamping.
					transform.position = new Vector3 (Mathf.Clamp (transform.position.x + g.deltaPosition.x / 35f, Left, Right), transform.position.y);
				}
			} else {
				if (g.swipe == EasyTouch.SwipeType.Up || g.swipe == EasyTouch.SwipeType.Down) {
					transform.position = new Vector3 (transform.position.x, Mathf.Clamp (transform.position.y + g.deltaPosition.y / 35f, Down, Up));
						
				}
			}
		}
	}

	private void OnSwipeEnd (Gesture g)
	{
		//On drop sound
		if (SwipeStart) {
			SingletonPrefab<SoundManager>.Instance.PlayDropBlockSound ();

			// The block's current cell along its axis, used to tell whether the drop changed it.
			int targetId;
			if (thisBlock.Orientation == BlockOrientation.Horizontal) {
				targetId = thisBlock.Column;
			} else {
				targetId = thisBlock.Row;
			}

			int index = 0;
			if (thisBlock.Orientation == BlockOrientation.Horizontal) {
				var startX = startPos.x;
				var droppedX = transform.position.x;
				// Example: startX 0, dropped x 4.4 and cell width 1.5 give 2.93, which rounds to
				// 3, then is clamped to 0..width-1.
				var col = Mathf.RoundToInt (Mathf.Abs (startX - droppedX) / Singleton<Grid>.Instance.cellsSize.x);
				index = Mathf.Clamp (col, 0, Singleton<GameplayManager>.Instance.gameBoard.width - 1);
			} else {
				var startY = startPos.y;
				var droppedY = transform.position.y;
				var row = Mathf.RoundToInt (Mathf.Abs (startY - droppedY) / Singleton<Grid>.Instance.cellsSize.y);
				index = Mathf.Clamp (row, 0, Singleton<GameplayManager>.Instance.gameBoard.height - 1);
			}

			// A drop back into the same cell adds no list entry and no move; the block only snaps
			// back.
			if (targetId != index) {
				// A separate copy, so the list entry keeps the values from before the move.
				previousBlock = new Block () {
					Id = thisBlock.Id,
					Row = thisBlock.Row,
					Column = thisBlock.Column,
					Length = thisBlock.Length,
					Orientation = thisBlock.Orientation
				};

				//fill list for undo
				Singleton<GameplayManager>.Instance.blockPositionList.Add (new BlockData (indexBlock, previousBlock, Singleton<GameplayManager>.Instance.totalMove));
				// The list entry is added before this call and before AddMove, so it holds the
				// move total from before this move.
				thisBlock = Singleton<GameplayManager>.Instance.gameBoard.AddNewValue (indexBlock, index);
				Singleton<GameplayManager>.Instance.AddMove (1);
			}

			// Snaps the dragged transform onto the grid cell of the committed or unchanged block.
			transform.position = Singleton<Grid>.Instance.GetBlockPosition (thisBlock);
			if (Singleton<GameplayManager>.Instance.hintMode) {
				Singleton<GameplayManager>.Instance.SetHint ();
			}

			//condition for opening door
			if (indexBlock == 0) {
				// Example: width 6, Column 4, Length 2 gives 4+2-1 = 5 = width-1, so the level is
				// won.
				bool conditionRight = thisBlock.Orientation == BlockOrientation.Horizontal && (thisBlock.Column + thisBlock.Length - 1) == Singleton<GameplayManager>.Instance.gameBoard.width - 1;
				bool conditionDown = thisBlock.Orientation == BlockOrientation.Vertical && (thisBlock.Row + thisBlock.Length - 1) == Singleton<GameplayManager>.Instance.gameBoard.height - 1;
				if (conditionRight || conditionDown) {
					StartCoroutine (FinishAction (thisBlock.Orientation));
				}
			}
			SwipeStart = false;
			
		}
	}
	#endregion
		
		/// <summary>
		/// Slides the key block out the way it left, right or (a vertical one) down, at 5 units per
		/// second for about one second, then finishes the level.
		/// </summary>
		IEnumerator FinishAction (BlockOrientation orientation)
	{
		var durationOfMove = 1.0f;
		var CurDuration = 0.0f;
		while (CurDuration < durationOfMove) {

			transform.position += (orientation == BlockOrientation.Horizontal ? Vector3.right : Vector3.down)*Time.deltaTime*5.0f;
			CurDuration += Time.deltaTime;
			

			// The loop stops once summed frame time reaches 1 second, so the last step can go
			// slightly past it.
			yield return new WaitForEndOfFrame ();
		
		}
		//level complete
		Singleton<GameplayManager>.Instance.FinishLevel ();
		yield return null;
	}
}
