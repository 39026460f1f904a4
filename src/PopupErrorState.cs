using UnityEngine;

/// <summary>
/// Error popup: the title and description of ErrorManager's current error.
/// </summary>
public class PopupErrorState : StateApp
{
	public UILabel labelTitle;
	public UILabel labelDescription;

	public override void Activate()
	{
		labelTitle.text = LocalizationApp.TextApp(ErrorManager.KeyTitleError);
		labelDescription.text = LocalizationApp.TextApp(ErrorManager.KeyDescriptionError);
	}

	public void OnOkButtonAction()
	{
		rootApp.HidePopupState();
	}
}
