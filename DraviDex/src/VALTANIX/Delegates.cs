/*
 * Declares the interface's shared enums and callback shapes. Dialogs report a UIDialogOption, and
 * interface events are tagged with a UIEventType. Window handlers receive a UIWindow subtype with
 * either a WindowAction or an entry of a caller-chosen type.
 */
using System;


namespace VALTANIX
{
    /// <summary>
    /// Negative values mean refusal or cancel, 0 means no choice, and positive values mean confirm
    /// or one of the alternatives.
    /// </summary>
    public enum UIDialogOption
    {
        Reject = -2,
        Cancel = -1,
        None = 0,
        Confirm = 1,
        Alt = 2,
        Alt2 = 3,
        /// <summary>
        /// 2147483647 is int.MaxValue, which keeps Other clear of every other option.
        /// </summary>
        Other = 2147483647
    }


    /// <summary>
    /// Values run in numbered blocks rather than single bits: plain events are 1 to 7, true/false
    /// pairs start at 100, lifecycle events start at 200, and triggers start at 300.
    /// </summary>
    [Flags]
    public enum UIEventType
    {
        None            = 0,
        OnClick         = 1,
        OnDoubleClick   = 2,
        OnHover         = 3,
        OnPress         = 4,
        OnSelect        = 5,
        OnActivate      = 6,
        OnDrag          = 7,

        OnHoverTrue     = 100,
        /// <summary>
        /// Unnumbered members count up from the one before, so OnHoverFalse is 101 and
        /// OnActivateFalse is 107.
        /// </summary>
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnSelectTrue,
        OnSelectFalse,
        OnActivateTrue,
        OnActivateFalse,

        OnEnable        = 200,
        /// <summary>
        /// OnDisable is 201 and OnStart is 202.
        /// </summary>
        OnDisable,
        OnStart,

        OnTriggerEnter  = 300
    }


    /// <summary>
    /// After None = 0, the actions are numbered 1 to 4 in order.
    /// </summary>
    public enum WindowAction
    {
        None = 0,
        OpenWindow,
        CloseWindow,
        SwitchWindow,
        DestroyWindow
    }


    public delegate void Event<TSource>(TSource sender);
    public delegate void Event<TSource, TEventArgs>(TSource sender, TEventArgs e);
    /// <summary>
    /// T is limited to UIWindow types, so a handler is called with the window that acted.
    /// </summary>
    public delegate void WindowActionEventHandler<T>(T window, WindowAction action) where T : UIWindow;
    public delegate void WindowOptionEventHandler<T, U>(T window, U entry) where T : UIWindow;
}
