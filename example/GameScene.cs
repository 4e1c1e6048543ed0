/*
 * Builds the game's scene in code each time the scene loads: a camera, a grid, the managers, a
 * GameplayManager given its block prefabs and UI fields, and a canvas of panels whose buttons call
 * GameplayManager handlers. Small helpers make each child object under a parent and fill in its
 * fields. Player reads the resulting names, labels, Image components and panel positions to print
 * the screen and to find what to tap. Build sets the shared sprite before anything else, and it
 * adds panels lowest first, because the canvas's child order is their stacking order.
 */
using System;
using System.IO;
using CyneVik.GameConstructor;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene as the engine would load it: its objects, their components, the fields set on
/// them and the buttons' click events. Blank placeholders stand for the art and the sounds.
/// </summary>
public static class GameScene
{
	public const string Name = "Game";

	/// <summary>Where a panel stands when a tween has moved it off the screen.</summary>
	public static readonly Vector3 Off = new Vector3 (0, 3000);

	/// <summary>
	/// Shared by every helper below; Build sets it first, so a helper called before Build would put
	/// a null sprite on its object.
	/// </summary>
	static Sprite blank;

	public static void Build ()
	{
		blank = new Sprite { name = "blank", textureRect = new Rect (0, 0, 100, 100) };
		// The MainCamera tag is what Camera.main looks for, and Player.Drag turns board cells into
		// screen points through Camera.main.
		new GameObject ("Main Camera") { tag = "MainCamera" }.AddComponent<Camera> ().orthographicSize = 8;
		var grid = new GameObject ("Grid").AddComponent<Grid> ();
		grid.offsetTopLeft = new Vector2 (0.75f, 4);
		grid.offsetBottomRight = new Vector2 (0.75f, 4.5f);
		new GameObject ("GameConstructor").AddComponent<GameConstructor> ().musicMain = new[] { Clip ("main") };
		var sound = new GameObject ("SoundManager").AddComponent<SoundManager> ();
		sound.clickBlock = Clip ("click");
		sound.dropBlock = Clip ("drop");
		sound.finishAudioClip = Clip ("finish");
		new GameObject ("MusicManager").AddComponent<MusicManager> ();
		new GameObject ("GUITweenManager").AddComponent<GUITweenManager> ();

		var game = new GameObject ("GameplayManager").AddComponent<GameplayManager> ();
		// Each call builds a separate prefab; the SpriteRenderer matters because Player.DrawBoard
		// measures every block from its Renderer bounds.
		game.playerPrefabH = BlockPrefab ();
		game.playerPrefabV = BlockPrefab ();
		game.prefab2TilesH = BlockPrefab ();
		game.prefab2TilesV = BlockPrefab ();
		game.prefab3TilesH = BlockPrefab ();
		game.prefab3TilesV = BlockPrefab ();
		// Player.DrawBoard treats every child of this object as a block on the board.
		game.mapContainer = new GameObject ("Map");
		game.hintArrow = new GameObject ("Hint Arrow");
		game.hintArrow.AddComponent<SpriteRenderer> ().sprite = blank;
		// Hidden at start; DrawBoard prints a hint only while the arrow is active, taking the
		// block letter from the name of the arrow's parent.
		game.hintArrow.SetActive (false);

		// Panels, the lowest first.
		Transform canvas = new GameObject ("Canvas").transform;
		// The Level and Moves panels use FinishDialogIn as their out tween, so restarting that id
		// moves them to Off while the Finish panel, whose come-in tween has the same id, moves to
		// zero.
		Transform level = Panel (canvas, "Level", Vector3.zero, "LevelPanelIn", "FinishDialogIn");
		Label (level, "Level");
		game.currentLevelTexts = new[] { Label (level, "") };
		// Player.Tap finds this button by the word given here, which is both the button object's
		// name and its label text.
		Press (level, "Prev", game.PrevLevelButton);
		Press (level, "Next", game.NextLevelButton);
		Press (level, "Home", game.GoHomeButton);
		Press (level, "Reload", game.ReloadLevelButton);
		Press (level, "Hint", game.GetHintButton);
		Press (level, "Undo", game.UndoButton);
		Transform moves = Panel (canvas, "Moves", Vector3.zero, "MovePanelIn", "FinishDialogIn");
		Label (moves, "Moves");
		game.totalMoveText = new[] { Label (moves, "0") };

		// Starts at Off, so it is not on screen until its FinishDialogIn tween runs.
		Transform finish = Panel (canvas, "Finish", Off, "FinishDialogIn", "FinishDialogOut");
		game.finishDialog = finish.gameObject;
		Label (finish, "Level complete!");
		game.starsFinish = new Transform[3];
		for (int i = 0; i < 3; i++) {
			game.starsFinish [i] = Star (finish).transform;
			var drop = game.starsFinish [i].gameObject.AddComponent<DOTweenAnimation> ();
			// A star that is still inactive has not woken, so its tween records its start position
			// when it is first activated; setting the position after adding the tween therefore
			// still gives star 2, for example, a drop from (200, 300) to (200, 200).
			game.starsFinish [i].localPosition = new Vector3 (i * 100, 300);
			drop.endValue = new Vector3 (i * 100, 200);
		}
		Label (finish, "Moves");
		game.movesFinishTexts = new[] { Label (finish, "") };
		Label (finish, "Best");
		game.bestMovesFinishTexts = new[] { Label (finish, "") };
		game.newRecordText = Label (finish, "New record!").gameObject;
		game.newRecordText.SetActive (false);
		Press (finish, "Home", game.GoHomeButton);
		Press (finish, "Reload", game.ReloadLevelButton);

		// The level list covers the game until a level is chosen.
		Transform levels = Panel (canvas, "Levels", Vector3.zero, "", "SelectLevelScrollOut");
		// The Image marks this as a panel that covers the ones below it: Player.VisiblePanels
		// stops at it, and Player.Screen then leaves out the board.
		levels.gameObject.AddComponent<Image> ().sprite = blank;
		var levelManager = new GameObject ("LevelManager").AddComponent<LevelManager> ();
		levelManager.levelItemPrefab = LevelItem ();
		levelManager.containterLevelItems = levels;
		// The level count is the number of .txt files in Resources/Easy next to the program, so 30
		// files give 30 levels; Directory.GetFiles throws if that folder is not there.
		levelManager.totalLevel = Directory.GetFiles (Path.Combine (AppContext.BaseDirectory, "Resources", Difficulty.Easy.ToString ()), "*.txt").Length;

		// The last child of the canvas, so the top panel; with both ids empty, no tween moves it
		// and it stays on screen.
		Transform menu = Panel (canvas, "Menu", Vector3.zero, "", "");
		Switch (menu, "Music").AddComponent<MusicUpdater> ();
		Switch (menu, "Sound").AddComponent<SoundUpdater> ();
		Press (menu, "Rate", game.RateUs);
		Press (menu, "Ad", game.ShowAdButton);
		Press (menu, "Quit", game.QuitGame);
	}

	static AudioClip Clip (string name)
	{
		return new AudioClip { name = name, length = 1 };
	}

	/// <summary>
	/// Built like a scene object and then taken out of the scene by Host.MakePrefab, so it never
	/// wakes and serves only as the source of copies.
	/// </summary>
	static GameObject BlockPrefab ()
	{
		var block = new GameObject ("Block");
		block.AddComponent<SpriteRenderer> ().sprite = blank;
		Host.MakePrefab (block);
		return block;
	}

	static GameObject LevelItem ()
	{
		var item = new GameObject ("Level Item");
		item.AddComponent<Button> ();
		var info = item.AddComponent<LevelItemPrefab> ();
		// The number label is created before the stars, and the stars carry no Text, so it is the
		// first Text in the item and gives the item its tap label in Player.Label.
		info.levelNumberTexts = new[] { Label (item.transform, "") };
		info.stars = new[] { Star (item.transform), Star (item.transform), Star (item.transform) };
		Host.MakePrefab (item);
		return item;
	}

	static GameObject Child (Transform parent, string name)
	{
		var child = new GameObject (name);
		// With worldPositionStays false the child keeps local position zero; keeping the world
		// position instead would give a child of a panel at (0, 3000) a local position of (0,
		// -3000).
		child.transform.SetParent (parent, false);
		return child;
	}

	/// <summary>A panel that the tween "comeIn" moves on the screen and "goOut" moves off it.</summary>
	static Transform Panel (Transform canvas, string name, Vector3 position, string comeIn, string goOut)
	{
		Transform panel = Child (canvas, name).transform;
		panel.localPosition = position;
		// The come-in tween's endValue is left at Vector3.zero, so it brings the panel to the
		// canvas origin, while the out tween carries it to Off.
		panel.gameObject.AddComponent<DOTweenAnimation> ().id = comeIn;
		var outTween = panel.gameObject.AddComponent<DOTweenAnimation> ();
		outTween.id = goOut;
		outTween.endValue = Off;
		return panel;
	}

	static Text Label (Transform parent, string text)
	{
		var label = Child (parent, "Text").AddComponent<Text> ();
		label.text = text;
		return label;
	}

	static GameObject Star (Transform parent)
	{
		GameObject star = Child (parent, "*");
		// Player.Describe prints an image by its object name, so each shown star appears as *;
		// stars start inactive and so are not listed.
		star.AddComponent<Image> ().sprite = blank;
		star.SetActive (false);
		return star;
	}

	static void Press (Transform parent, string text, UnityAction onClick)
	{
		GameObject button = Child (parent, text);
		button.AddComponent<Button> ().onClick.AddListener (onClick);
		// Player.Describe shows a button as its label in brackets and skips this Text child, so
		// the text appears once.
		Label (button.transform, text);
	}

	static GameObject Switch (Transform parent, string name)
	{
		GameObject toggle = Child (parent, name);
		toggle.AddComponent<Image> ();
		var sprites = toggle.AddComponent<ToggleSprites> ();
		sprites.activeSrpite = blank;
		sprites.inactiveSprite = blank;
		return toggle;
	}
}
