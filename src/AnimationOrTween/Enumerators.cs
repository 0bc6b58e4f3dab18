using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Chooses which input event starts a tween; the trailing notes list the widgets that send each
    /// one.
    /// </summary>
    public enum Trigger
    {
        OnClick,                    // UIButton, UIToggle
        OnHover,                    // UIButton, UIToggle
        OnPress,                    // UIButton, UIToggle
        OnHoverTrue,                // UIButton, UIToggle
        OnHoverFalse,               // UIButton, UIToggle
        OnPressTrue,                // UIButton, UIToggle
        OnPressFalse,               // UIButton, UIToggle
        OnActivate,                 // UIToggle, UIButton, UIKeyBinding
        OnActivateTrue,             // UIToggle, UIButton, UIKeyBinding
        OnActivateFalse,            // UIToggle, UIButton, UIKeyBinding
        OnDoubleClick,              // UIButton
        OnSelect,                   // Selectable widget
        OnSelectTrue,               // Selectable widget
        OnSelectFalse,              // Selectable widget
    }

    /// <summary>
    /// Reverse and Forward are -1 and 1, so they can be used as a sign; Toggle is 0.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// Whether the target should be disabled after the tween operation is finalized and disable on play is checked.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Matches the Direction signs: the target is disabled after a tween ends in that
        /// direction.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// Whether the target should be enabled or disabled at the start of the tween operation when "Disable On Play" is checked.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// Explicit numbers keep serialized choices stable if entries are reordered.
        /// </summary>
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }
}
