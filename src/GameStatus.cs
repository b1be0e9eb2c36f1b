/// <summary>
/// Phase of play, set by AppObject.setGameStatus; OwnGUI picks what to draw by it.
/// </summary>
public enum GameStatus
{
	Playing,
	CutScene,
	Conversation,
	Menu
}
