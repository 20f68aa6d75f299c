/// <summary>
/// A word-list entry: its index in the list and its length.
/// </summary>
public struct SortInfo
{
	public int nID;
	public int nLength;
}
