/*
 * Declares event callback shapes: sender only, sender with arguments, and a pause toggle.
 */
namespace BRARIMEX
{
    public delegate void EventHandle<TSource>(TSource sender);
    public delegate void EventHandle<TSource, TEventArgs>(TSource sender, TEventArgs e);
    public delegate void PauseEventDelegate(bool isPaused);
}
