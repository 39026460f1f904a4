using UnityEngine;

/// <summary>
/// The credits, opened from the profile.
/// </summary>
public class CreditState : StateApp
{
	public void OnBackButtonAction()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.PROFILE, string.Empty);
	}
}
