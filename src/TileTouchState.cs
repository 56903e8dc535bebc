/// <summary>
/// Where a letter tile sits: the selection row or the word area.
/// </summary>
public enum TileTouchState
{
	INSELECTION,
	INWORD
}
