/*
 * A plain list row: a text label and a button that makes it tappable.
 */
using UnityEngine.UI;

public class DefaultTableViewCell : TableViewCell
{
	public Text text;
	public Button cell;
}
