/// <summary>
/// Holds a button's label and color; reading Exit builds a new red action each time.
/// </summary>
public class DialogAction
{
	public string Title;
	public BrinoviaColor Color;

	public static DialogAction Exit
	{
		get
		{
			return new DialogAction
			{
				Title = "خروج",
				Color = BrinoviaColor.Red
			};
		}
	}
	
	public static DialogAction New(string Title, BrinoviaColor Color)
	{
		return new DialogAction
		{
			Title = Title,
			Color = Color
		};
	}
}
