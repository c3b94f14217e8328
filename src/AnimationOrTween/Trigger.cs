/*
 * Lists the ways an animation can be activated; members take values from zero in declared order,
 * so OnClick is 0 and OnSelectFalse is 13.
 */
using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Method of activation for the animation.
    /// </summary>

    public enum Trigger
    {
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
        OnSelectFalse,
    }
}
