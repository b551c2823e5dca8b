/// <summary>
/// The data behind one item of a UIScrollList: its place in the list and the id of what it shows.
/// </summary>
public interface IUIScrollItemData
{
	int IDScroll { get; set; }
	string IDData { get; set; }
}
