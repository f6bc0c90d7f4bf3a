/// <summary>
/// The board model of the open game; set by the Model constructor.
/// </summary>
public static class ModelHelper
{
	public static Model model;
}
