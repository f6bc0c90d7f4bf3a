/*
 * Shows one pop-up info panel and plays its show transition. ShowMessage picks the text, amount,
 * background and icon sprites from the panel type, then resizes both images to their sprites'
 * native sizes. Help gets the long background and every other type the short one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInfo : MonoBehaviour
{
	[Header("Main fields")]
	
	[SerializeField] private Text infoField;
	[SerializeField] private Text buttonText;
	[SerializeField] private Text amountText;
	[SerializeField] private Image infoImage;
	[SerializeField] private Image panelImage;

	[Header("PanelTypes")]
	
	[SerializeField] private Sprite shortPanel;
	[SerializeField] private Sprite longPanel;

	[Header("Panel Data")]
	
	[SerializeField] private Sprite help;
	[SerializeField] private Sprite wonCoins;
	[SerializeField] private Sprite wonPotions;

	[Header("Additional Data")]
	
	[SerializeField] private PopUpTransition popUpTransition;

	public void ShowMessage(PanelInfoType type, string message, string buttonData, int amount = 0)
	{
		popUpTransition.Show();
		
		infoField.text = (type == PanelInfoType.Message) ? message : string.Empty;
		buttonText.text = buttonData;
		// The amount appears only for the two win types and is blank otherwise.
		amountText.text = (type == PanelInfoType.WonCoins || type == PanelInfoType.WonPotions) ? amount.ToString() : string.Empty;
		panelImage.sprite = (type == PanelInfoType.Help) ? longPanel : shortPanel;
		panelImage.SetNativeSize();

		if (type != PanelInfoType.Message)
		{
			infoImage.enabled = true;
			// Any type that is not Message, Help or WonCoins falls through to the wonPotions
			// sprite.
			infoImage.sprite = ((type == PanelInfoType.Help) ? help : ((type == PanelInfoType.WonCoins) ? wonCoins : wonPotions));
			infoImage.SetNativeSize();
		}
		else
		{
			infoImage.enabled = false;
		}
	}
}
