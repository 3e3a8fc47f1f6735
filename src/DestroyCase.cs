/// <summary>
/// The scene whose loading ends an object kept alive by DontDestroyOnLoad.
/// </summary>
public enum DestroyCase
{
	board,
	menu
}
