/*
 * Maps board rows and columns to world space. The grid fills the camera view minus the two inset
 * offsets, divided into sizeGrid cells. Awake works out the top-left start and the cell size once,
 * and GetBlockPosition and GetBlockScale then place and stretch block sprites. The gizmo code
 * repeats the same math so the grid lines follow the offsets in the editor.
 */
using UnityEngine;

public class Grid : Singleton<Grid>
{


	
	public Vector2 offsetTopLeft;
	
	public Vector2 offsetBottomRight;
	
	
	/// <summary>
	/// Columns by rows; the usable area is divided by these counts to get the cell size.
	/// </summary>
	public Vector2 sizeGrid = new Vector2 (6, 6);

	[HideInInspector]
	public Vector2 cellsSize = Vector2.zero;

	[HideInInspector]
	public Vector3 startPosition;
	
	Vector3 endPosition;
	[HideInInspector]
	public Color color = Color.red;

	void Awake ()
	{
		// Viewport (0,1) is the camera's top-left corner and (1,0) its bottom-right.
		Vector2 topLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0, 1));
		
		Vector2 bottomRight = Camera.main.ViewportToWorldPoint (new Vector3 (1, 0));
		
		
		
		// y is subtracted at the top and added at the bottom so both offsets shrink the area
		// inward.
		startPosition = new Vector2 (topLeft.x + offsetTopLeft.x, topLeft.y - offsetTopLeft.y);
		endPosition = new Vector2 (bottomRight.x - offsetBottomRight.x, bottomRight.y + offsetBottomRight.y);
		
		
		float distanceX = Vector2.Distance (new Vector2 (startPosition.x, startPosition.y), new Vector2 (endPosition.x, startPosition.y));
		float distanceY = Vector2.Distance (new Vector2 (startPosition.x, startPosition.y), new Vector2 (startPosition.x, endPosition.y));
		
		// For example, a usable span of 6 by 9 world units with a 6 by 6 grid gives cells of 1 by
		// 1.5.
		cellsSize = new Vector2 (distanceX / sizeGrid.x, distanceY / sizeGrid.y);
	}

	/// <summary>
	/// Columns add to x and rows subtract from y because row 0 is at the top. With start (-3, 4)
	/// and 1-unit cells, row 2, column 1 gives (-2, 2, 0).
	/// </summary>
	public Vector3 GetBlockPosition (Block block)
	{
		return new Vector3 (startPosition.x + block.Column * cellsSize.x, startPosition.y - block.Row * cellsSize.y, 0);
	}

	/// <summary>
	/// The sprite's size in world units is its pixel rect divided by pixels per unit. The scale
	/// makes it one cell across and Length cells along its orientation: a 100-pixel sprite at 100
	/// per unit, in 0.8-unit cells, horizontal with length 3, gets x 2.4 and y 0.8.
	/// </summary>
	public Vector3 GetBlockScale (Block block, Sprite blockSpritePart)
	{
		Vector3 scaleV = new Vector3 ();
		
		float width = blockSpritePart.textureRect.width / blockSpritePart.pixelsPerUnit;
		float height = blockSpritePart.textureRect.height / blockSpritePart.pixelsPerUnit;
		if (block.Orientation == BlockOrientation.Horizontal) {
			scaleV = new Vector3 (cellsSize.x / width * block.Length, cellsSize.y / height);
		} else {
			scaleV = new Vector3 (cellsSize.x / width, cellsSize.y / height * block.Length);
		}
		return scaleV;
	}

	/// <summary>
	/// Recomputes startPosition and cellsSize itself because gizmos are drawn in the editor without
	/// Awake. Drawing sizeGrid + 1 lines in each direction outlines every cell.
	/// </summary>
	public void OnDrawGizmos ()
	{
		Vector2 topLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0, 1));
		
		Vector2 bottomRight = Camera.main.ViewportToWorldPoint (new Vector3 (1, 0));
		
		
		
		startPosition = new Vector2 (topLeft.x + offsetTopLeft.x, topLeft.y - offsetTopLeft.y);
		endPosition = new Vector2 (bottomRight.x - offsetBottomRight.x, bottomRight.y + offsetBottomRight.y);
		
		
		float distanceX = Vector2.Distance (new Vector2 (startPosition.x, startPosition.y), new Vector2 (endPosition.x, startPosition.y));
		float distanceY = Vector2.Distance (new Vector2 (startPosition.x, startPosition.y), new Vector2 (startPosition.x, endPosition.y));
		
		cellsSize = new Vector2 (distanceX / sizeGrid.x, distanceY / sizeGrid.y);
		
		
		Gizmos.color = color;
		
		for (int x = 0; x <= sizeGrid.x; x++) {
			Gizmos.DrawLine (new Vector3 (startPosition.x + x * cellsSize.x, startPosition.y), new Vector3 (startPosition.x + x * cellsSize.x, startPosition.y - sizeGrid.y * cellsSize.y));
		}
		
		
		for (int y = 0; y <= sizeGrid.y; y++) {
			Gizmos.DrawLine (new Vector3 (startPosition.x, startPosition.y - y * cellsSize.y), new Vector3 (startPosition.x + sizeGrid.x * cellsSize.x, startPosition.y - y * cellsSize.y));
		}
		

	}
	
}
