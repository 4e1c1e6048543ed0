public enum BlockOrientation
{
	Horizontal,
	Vertical
}

public enum GameState
{
	Playing,
	LevelCompleted
}

/// <summary>
/// The name of each value is the folder of its level files under Resources.
/// </summary>
public enum Difficulty
{
	Easy
}

public enum Direction
{
	Left,
	Right,
	Up,
	Down
}
