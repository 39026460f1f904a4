using UnityEngine;

namespace AnimationOrTween {
	/// <summary>
	/// Direction that an animation can play in.
	/// </summary>
	
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 };
	
	/// <summary>
	/// What to do to the target object at the end of the tween.
	/// </summary>
	
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 };
	
	/// <summary>
	/// Condition that must be met before the target object is enabled.
	/// </summary>
	
	public enum EnableCondition { DoNothing = 0, EnableThenPlay = 1 };
	
	/// <summary>
	/// The trigger condition used to determine when to play the tween.
	/// </summary>
	
	public enum Trigger
	{
		/// <summary>
		/// Unity stores enum fields as integers, so inserting or reordering members changes which
		/// trigger saved objects use.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse
	};
}
