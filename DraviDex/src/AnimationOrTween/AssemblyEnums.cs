namespace AnimationOrTween
{
	/// <summary>
	/// List of triggers you can choose to activate the tween.
	/// </summary>
	public enum Trigger
	{
		OnClick,				// Activated with OnPress events, when clicked
		OnHover,				// Triggered with OnHover events (bool)
		OnPress,				// Triggered with OnPress events (bool)
		OnHoverTrue,			// Triggered with OnHover events, when the bool is 'true'
		OnHoverFalse,			// Triggered with OnHover events, when the bool is 'false'
		OnPressTrue,			// Triggered with OnPress events, when the bool is 'true'
		OnPressFalse,			// Triggered with OnPress events, when the bool is 'false'
		OnActivate,				// Triggered with OnActivate events (bool)
		OnActivateTrue,			// Triggered with OnActivate events, when the bool is 'true'
		OnActivateFalse,		// Triggered with OnActivate events, when the bool is 'false'
		OnDoubleClick,			// Double-clicks (if enabled on the UI event listener) will trigger it
		OnSelect,				// Activated with OnSelect events (bool)
		OnSelectTrue,			// Activated with OnSelect events, when selected
		OnSelectFalse,			// Activated with OnSelect events, when the object is no longer selected
	};

	/// <summary>
	/// Direction to use for Play() when the Tweener function is activated.
	/// </summary>

	public enum Direction
	{
		Reverse		= -1,	// Play the tween in reverse
		Toggle		=  0,	// Toggle between forward and reverse on each activation
		Forward		=  1,	// Play the tween forward
	};

	/// <summary>
	/// Behavior on the tweener when the animation finishes:
	/// 1) You can disable it after it finished playing in reverse or forward.
	/// 2) You can disable it only when the tween finishes playing forward.
	/// 3) It won't disable itself at all, leaving it up to the user to disable it instead.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse		= -1,	// Triggered when the tween finishes playing in reverse
		DoNotDisable			=  0,	// Do not disable on finish
		DisableAfterForward		=  1,	// Triggered when the tween finishes playing forward
	};

	/// <summary>
	/// New in NGUI 2.7.0 is the ability to start playing a tween that's disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing			= 0,	// Don't explicitly enable or disable the tween
		EnableThenPlay		= 1,	// Enable the game object, then start playing the tween
	};
}
