/*
 * Drives the game from the console. Start registers GameScene.Build under its scene name and loads
 * it; Main then reads commands, and Run carries out each one, runs frames until the game rests,
 * and returns the screen as text. Taps are found by walking the visible panels top first, and
 * drags become finger events for EasyTouch. The screen is rebuilt each time from panel positions,
 * UI components, the block objects' positions and Host's output. Start must run before Run or
 * Screen, because they look up the Canvas, the Grid and the GameplayManager that the scene builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: loads the game's scene, runs frames, passes taps and finger drags, and
/// prints the screen as text.
/// </summary>
public static class Player
{
	public const string Usage = "commands: tap <label> | drag <col> <row> <dx> <dy> | wait <seconds> | quit";

	public static void Start (string prefsPath = null)
	{
		Host.quitting = false;
		AudioListener.volume = 1;
		// A null path keeps the current PlayerPrefs path.
		PlayerPrefs.path = prefsPath ?? PlayerPrefs.path;
		Application.bundleIdentifier = "org.example.slidingblocks";
		// The builder is registered before LoadScene asks for the scene by this name; the load
		// itself happens in a frame, and Settle runs it.
		SceneManager.scenes [GameScene.Name] = GameScene.Build;
		SceneManager.LoadScene (GameScene.Name);
		Settle ();
	}

	/// <summary>Runs one typed command and returns the screen after it.</summary>
	public static string Run (string command)
	{
		// Runs of spaces are dropped, so "tap  Level  complete!" still becomes the label "Level
		// complete!".
		string[] words = command.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string said = "";
		if (words.Length == 2 && words [0] == "wait") {
			// Time.deltaTime is the host's fixed step of 0.02 seconds unless changed, so "wait 1"
			// runs about 50 frames before Settle runs more.
			for (float t = 0; t < float.Parse (words [1]); t += Time.deltaTime)
				Host.Frame ();
		} else if (words.Length == 5 && words [0] == "drag") {
			// Column, row, dx and dy, in that order; a word that is not an integer makes int.Parse
			// throw.
			int[] n = words.Skip (1).Select (int.Parse).ToArray ();
			Drag (n [0], n [1], n [2], n [3]);
		} else if (words.Length > 1 && words [0] == "tap") {
			string label = string.Join (" ", words.Skip (1));
			// A successful tap adds nothing; otherwise a line goes ahead of the screen.
			said = Tap (label) ? "" : "nothing to tap: " + label + "\n";
		} else {
			// Any other input, including "tap" with no label, only prints the usage.
			said = Usage + "\n";
		}
		// Runs after every command, even a bad one, so that the tweens and coroutines it started
		// finish before the screen is read.
		Settle ();
		return said + Screen ();
	}

	static void Settle ()
	{
		int frames = 0;
		// Always runs at least one frame, and stops when Host.Resting is true or after 10000
		// frames (200 seconds of game time at the 0.02 step), so a tween or coroutine that never
		// ends cannot hang the command.
		do
			Host.Frame ();
		while (!Host.Resting && ++frames < 10000);
	}

	/// <summary>The panels on the screen, from the top one down to the first that covers the rest.</summary>
	static List<Transform> VisiblePanels ()
	{
		var visible = new List<Transform> ();
		Transform canvas = GameObject.FindObjectsOfType<Transform> ().First (t => t.name == "Canvas");
		// Canvas children are walked last first, because the last one drawn is the top one.
		for (int i = canvas.childCount - 1; i >= 0; i--) {
			Transform panel = canvas.GetChild (i);
			// Panels moved to GameScene.Off are skipped; Settle has already finished any tween in
			// motion before this is read.
			if (Mathf.Abs (panel.localPosition.y) < UnityEngine.Screen.height) {
				visible.Add (panel);
				// A panel with an Image covers everything below it, so the walk stops there; at
				// start this gives Menu, then Levels.
				if (panel.GetComponent<Image> () != null)
					break;
			}
		}
		return visible;
	}

	static IEnumerable<GameObject> Shown (Transform root)
	{
		// An inactive object hides its whole subtree, so the walk neither yields it nor goes into
		// its children.
		if (!root.gameObject.activeInHierarchy)
			yield break;
		yield return root.gameObject;
		for (int i = 0; i < root.childCount; i++) {
			foreach (GameObject g in Shown (root.GetChild (i)))
				yield return g;
		}
	}

	static string Label (GameObject g)
	{
		// A button's label is the first active Text at or below it; a toggle is known by its
		// object name; anything else has no label.
		if (g.GetComponent<Button> () != null)
			return g.GetComponentsInChildren<Text> () [0].text;
		return g.GetComponent<Toggle> () != null ? g.name : null;
	}

	static bool Tap (string label)
	{
		// Panels are searched top first and each in depth-first order, so the first match wins
		// when two visible objects carry the same label.
		foreach (GameObject g in VisiblePanels ().SelectMany (p => Shown (p))) {
			if (Label (g) == label && g.GetComponent<Button> () != null) {
				g.GetComponent<Button> ().onClick.Invoke ();
				return true;
			}
			// Label is non-null only for buttons and toggles, and buttons were handled above, so
			// only a toggle reaches this branch.
			if (Label (g) == label) {
				g.GetComponent<Toggle> ().isOn = !g.GetComponent<Toggle> ().isOn;
				return true;
			}
		}
		return false;
	}

	/// <summary>A finger goes down on a board cell and slides until the block under it has moved
	/// dx cells right and dy cells down, or stops moving, then lifts.</summary>
	static void Drag (int col, int row, int dx, int dy)
	{
		Grid grid = Singleton<Grid>.Instance;
		// The centre of a cell: columns go right from startPosition and rows go down from it, so
		// with startPosition (-3, 3) and cells of 1, column 2 row 1 is (-0.5, 1.5).
		var cell = new Vector3 (grid.startPosition.x + (col + 0.5f) * grid.cellsSize.x, grid.startPosition.y - (row + 0.5f) * grid.cellsSize.y);
		Vector2 finger = Camera.main.WorldToScreenPoint (cell);
		// A zero-direction raycast returns the collider at that point, if any; with none, the
		// finger still goes down and up without moving.
		Collider2D under = Physics2D.Raycast (cell, Vector2.zero).collider;
		EasyTouch.FingerDown (finger);
		if (under != null) {
			Transform block = under.transform;
			Vector3 target = block.position + new Vector3 (dx * grid.cellsSize.x, -dy * grid.cellsSize.y);
			// Five pixels a move along the signs of dx and dy; dy is negated because rows go down
			// while screen y goes up, and a drag with both nonzero moves diagonally.
			var step = new Vector2 (Math.Sign (dx) * 5, -Math.Sign (dy) * 5);
			for (int i = 0; i < 1000; i++) {
				Vector3 before = block.position;
				finger = new Vector2 (finger.x + step.x, finger.y + step.y);
				EasyTouch.FingerMove (finger);
				Vector3 left = target - block.position;
				// Stops when a move did not shift the block, or when the rest of the way points
				// against the step (dot product zero or less), meaning the block has reached or
				// passed the target; 1000 moves cap the drag at 5000 pixels along each axis.
				if (block.position == before || left.x * step.x + left.y * step.y <= 0)
					break;
			}
		}
		EasyTouch.FingerUp ();
	}

	public static string Screen ()
	{
		var text = new StringBuilder ();
		List<Transform> panels = VisiblePanels ();
		// Reversed so that the lowest visible panel prints first and sits at index 0.
		panels.Reverse ();
		foreach (Transform panel in panels) {
			// Skip(1) drops the panel object itself, and objects for which Describe gives no text
			// are left out.
			text.AppendLine (panel.name + ": " + string.Join ("  ", Shown (panel).Skip (1).Select (Describe).Where (d => d != null)));
		}
		// The board is drawn only when the lowest visible panel has no Image, that is, when no
		// covering panel such as Levels is on screen.
		if (panels [0].GetComponent<Image> () == null)
			DrawBoard (text);
		foreach (AudioSource music in GameObject.FindObjectsOfType<AudioSource> ().Where (s => s.isPlaying))
			text.AppendLine ("music: " + music.clip.name + " at " + music.heardVolume);
		// Taking the output also clears it, so each device line is printed once.
		foreach (string line in Host.TakeOutput ())
			text.AppendLine (line);
		return text.ToString ();
	}

	static string Describe (GameObject g)
	{
		if (g.GetComponent<Button> () != null)
			return "[" + Label (g) + "]";
		if (g.GetComponent<Toggle> () != null)
			return g.name + (g.GetComponent<Toggle> ().isOn ? " on" : " off");
		if (g.GetComponent<Text> () != null)
			return g.transform.parent.GetComponent<Button> () == null ? g.GetComponent<Text> ().text : null;
		return g.GetComponent<Image> () != null ? g.name : null;
	}

	/// <summary>The board from the block objects' positions and sizes: a letter a block, the key block A.</summary>
	static void DrawBoard (StringBuilder text)
	{
		GameplayManager game = Singleton<GameplayManager>.Instance;
		Grid grid = Singleton<Grid>.Instance;
		// A 6 by 6 board; unfilled cells stay char 0 and print as dots.
		var cells = new char[6, 6];
		for (int i = 0; i < game.mapContainer.transform.childCount; i++) {
			Transform block = game.mapContainer.transform.GetChild (i);
			Bounds bounds = block.GetComponent<Renderer> ().bounds;
			// A block's position is read as the corner of its first cell: with startPosition x -3
			// and cells of 1, a block at x -1 is in column 2.
			int col = Mathf.RoundToInt ((block.position.x - grid.startPosition.x) / grid.cellsSize.x);
			int row = Mathf.RoundToInt ((grid.startPosition.y - block.position.y) / grid.cellsSize.y);
			// The span in cells comes from the renderer bounds, so a block two cells wide fills
			// columns col and col+1 of its row.
			for (int c = 0; c < Mathf.RoundToInt (bounds.size.x / grid.cellsSize.x); c++) {
				for (int r = 0; r < Mathf.RoundToInt (bounds.size.y / grid.cellsSize.y); r++) {
					// Block objects are named by number, so block 0 prints A and block 3 prints D;
					// cells outside the 6 by 6 board are dropped.
					if (row + r >= 0 && row + r < 6 && col + c >= 0 && col + c < 6)
						cells [row + r, col + c] = (char)('A' + int.Parse (block.name));
				}
			}
		}
		for (int r = 0; r < 6; r++) {
			text.Append ("  ");
			for (int c = 0; c < 6; c++)
				text.Append (cells [r, c] == 0 ? '.' : cells [r, c]);
			text.AppendLine ();
		}
		if (game.hintArrow != null && game.hintArrow.activeInHierarchy) {
			// The arrow points along its local right axis; the larger of x and y picks the word,
			// with positive y meaning up.
			Vector3 way = game.hintArrow.transform.rotation * Vector3.right;
			string direction = Mathf.Abs (way.x) > Mathf.Abs (way.y) ? (way.x > 0 ? "right" : "left") : (way.y > 0 ? "up" : "down");
			// The block letter comes from the arrow's parent, so the arrow must sit under a block
			// whose name is a number.
			text.AppendLine ("hint: move " + (char)('A' + int.Parse (game.hintArrow.transform.parent.name)) + " " + direction);
		}
	}

	public static void Main ()
	{
		Start ();
		Console.WriteLine (Usage);
		Console.Write (Screen ());
		string line;
		// Stops on "quit", at the end of input, or once Application.Quit has set Host.quitting, as
		// AdManager's ShowAdBeforeQuit does.
		while (!Host.quitting && (line = Console.ReadLine ()) != null && line.Trim () != "quit")
			Console.Write (Run (line));
	}
}
