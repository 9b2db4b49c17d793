/*
 * Subscription helpers for INotifyPropertyChanged objects. Every callback overload funnels into
 * the name-based one, which attaches a private listener to PropertyChanged and returns a
 * disposable that detaches it. Expression overloads first turn the selector into a property name
 * through Dynamic.GetPropertyInfo. GetPropertyChanges offers the same name filter as an Rx
 * observable of the new value, and AsReactive wraps the object in a ReactiveProxy.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BRARIMEX.Reactive;
using BRARIMEX.Reflection;

namespace BRARIMEX.Reactive.Extensions
{
	public static class NotifyPropertyChangedExtensions
	{
		/// <summary>
		/// Attaches to PropertyChanged in its constructor, so matching events that arrive before
		/// OnChanged is assigned do nothing.
		/// </summary>
		private class NotifyPropertyChangedDisposable<T> : IDisposable where T : INotifyPropertyChanged
		{
			private readonly T mSource;
			private readonly string mPropertyName;

			public NotifyPropertyChangedDisposable(T source, string propertyName)
			{
				if (source == null) throw new ArgumentNullException("source");
				mSource = source;
				mPropertyName = propertyName;
				mSource.PropertyChanged += OnPropertyChanged;
			}

			public Action<T> OnChanged { get; set; }

			public void Dispose()
			{
				mSource.PropertyChanged -= OnPropertyChanged;
			}

			private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				// A null or empty name matches every event; otherwise the names must be equal, so
				// "Title" matches "Title" but not "title".
				if (string.IsNullOrEmpty(mPropertyName) || string.Equals(e.PropertyName, mPropertyName, StringComparison.InvariantCulture))
					if (OnChanged != null) OnChanged(mSource);
			}
		}

		public static IDisposable OnPropertyChanged<TSource>(this TSource source, Action onChanged) where TSource : INotifyPropertyChanged
		{
			// A null name listens to every property change, and the handler ignores which one
			// fired.
			return source.OnPropertyChanged(null, x => onChanged());
		}

		public static IDisposable OnPropertyChanged<TSource>(this TSource source, string propertyName, Action<TSource> onChanged) where TSource : INotifyPropertyChanged
		{
			if (source == null) throw new ArgumentNullException("source");
			if (onChanged == null) throw new ArgumentNullException("onChanged");

			var disposable = new NotifyPropertyChangedDisposable<TSource>(source, propertyName) { OnChanged = onChanged };
			// The listener itself is not returned; disposing the wrapper detaches it, and
			// Disposable.Create runs that action only once.
			return Disposable.Create(disposable.Dispose);
		}

		public static IDisposable OnPropertyChanged<TSource, TProperty>(this TSource source, Expression<Func<TSource, TProperty>> selector, Action onChanged) where TSource : INotifyPropertyChanged
		{
			return source.OnPropertyChanged(selector, x => onChanged());
		}

		public static IDisposable OnPropertyChanged<TSource, TProperty>(this TSource source, Expression<Func<TSource, TProperty>> selector, Action<TSource> onChanged) where TSource : INotifyPropertyChanged
		{
			if (selector == null) throw new ArgumentNullException("selector");

			// Works only for a direct property access such as x => x.Name, which yields "Name";
			// events on source are then filtered by that name alone.
			var propertyName = Dynamic.GetPropertyInfo(selector).Name;
			return source.OnPropertyChanged(propertyName, onChanged);
		}

		public static IDisposable OnPropertyChanged<TSource, TProperty>(this TSource source, Expression<Func<TProperty>> selector, Action onChanged) where TSource : INotifyPropertyChanged
		{
			return source.OnPropertyChanged(selector, x => onChanged());
		}

		public static IDisposable OnPropertyChanged<TSource, TProperty>(this TSource source, Expression<Func<TProperty>> selector, Action<TProperty> onChanged) where TSource : INotifyPropertyChanged
		{
			if (selector == null) throw new ArgumentNullException("selector");

			// Compiled once so that each matching change re-evaluates the selector, e.g. () =>
			// Title, and hands its current value to onChanged.
			var func = selector.Compile();
			var propertyName = Dynamic.GetPropertyInfo(selector).Name;
			return source.OnPropertyChanged(propertyName, x => onChanged(func()));
		}

		public static IObservable<TProperty> GetPropertyChanges<TSource, TProperty>(this TSource source, Expression<Func<TSource, TProperty>> selector) where TSource : INotifyPropertyChanged
		{
			var mPropertyName = Dynamic.GetPropertyInfo(selector).Name;
			var mSelector = selector.Compile();
			// The event handler is attached when an observer subscribes and removed when it
			// unsubscribes; nothing is emitted before the first change, and each value is read
			// from source at event time rather than taken from the event.
			return Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
					handler => (sender, eventArgs) => handler(eventArgs),
					x => source.PropertyChanged += x,
					x => source.PropertyChanged -= x)
					.Where(eventArgs => string.Equals(mPropertyName, eventArgs.PropertyName, StringComparison.Ordinal))
					.Select(eventArgs => mSelector(source));
		}

		public static IReactiveProxy AsReactive<T>(this T creator, Action<string> onPropertyChanged) where T : INotifyPropertyChanged
		{
			return new ReactiveProxy<T>(creator, (s, e) => onPropertyChanged(e.PropertyName));
		}

		public static IReactiveProxy AsReactive<T>(this T creator, PropertyChangedEventHandler handler) where T : INotifyPropertyChanged
		{
			return new ReactiveProxy<T>(creator, handler);
		}
	}
}
