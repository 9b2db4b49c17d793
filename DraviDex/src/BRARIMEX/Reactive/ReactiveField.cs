/*
 * Backing-field helpers that raise PropertyChanged. The static factory resolves a property name
 * from a selector and builds the internal two-type field, whose Set stores a value only when it
 * differs and then calls the handler captured at creation, with the creator as sender.
 * ReactiveObject owns the event, offers SetProperty with optional verification through the call
 * stack, and Bind creates fields routed to its own notifier.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace BRARIMEX.Reactive
{
	public static class ReactiveField
	{
		/// <summary>
		/// Create reactive field.
		/// </summary>
		/// <param name="creator">field `this` context</param>
		/// <param name="selector">property accessor expression</param>
		/// <param name="onPropertyChanged">property change handler</param>
		/// <param name="value">default field value</param>
		public static ReactiveField<TProperty> Create<TCreator, TProperty>(TCreator creator, Expression<System.Func<TProperty>> selector, System.Action<string> onPropertyChanged, TProperty value = default(TProperty))
		{
			// Adapts a name callback into an event handler that ignores the sender and passes on
			// only e.PropertyName.
			return Create(creator, selector, (s, e) => onPropertyChanged(e.PropertyName), value);
		}

		/// <summary>
		/// Create reactive field.
		/// </summary>
		/// <param name="creator">field `this` context</param>
		/// <param name="selector">property accessor expression</param>
		/// <param name="handler">PropertyChanged event handler</param>
		/// <param name="value">default field value</param>
		public static ReactiveField<TProperty> Create<TCreator, TProperty>(TCreator creator, Expression<System.Func<TProperty>> selector, PropertyChangedEventHandler handler, TProperty value = default(TProperty))
		{
			// A selector such as () => Count becomes the name "Count"; anything other than a
			// property access throws.
			return Create(creator, ReactiveTools.PropertyName(selector), handler, value);
		}

		/// <summary>
		/// Create reactive field.
		/// </summary>
		/// <param name="creator">field `this` context</param>
		/// <param name="propertyName">property name</param>
		/// <param name="handler">PropertyChanged event handler</param>
		/// <param name="value">default field value</param>
		public static ReactiveField<TProperty> Create<TCreator, TProperty>(TCreator creator, string propertyName, PropertyChangedEventHandler handler, TProperty value = default(TProperty))
		{
			return new ReactiveField<TCreator, TProperty>(creator, propertyName, handler, value);
		}
	}

	public abstract class ReactiveField<TProperty>
	{
		/// <summary>
		/// One comparer per closed TProperty type, using that type's default equality.
		/// </summary>
		private static readonly IEqualityComparer<TProperty> EqualityComparer;

		static ReactiveField()
		{
			EqualityComparer = System.Collections.Generic.EqualityComparer<TProperty>.Default;
		}

		protected ReactiveField()
		{
		}

		/// <summary>
		/// Writes straight to mValue skip notification, which is how the constructor sets the
		/// initial value silently.
		/// </summary>
		protected TProperty mValue;

		public TProperty Value 
		{
			get { return mValue; }
			set { Set(value); }
		}

		public bool Set(TProperty value)
		{
			// Stores before notifying so handlers reading Value see the new value; with 5 stored,
			// Set(5) returns false and raises nothing, while Set(6) returns true after one
			// notification.
			if (EqualityComparer.Equals(mValue, value)) return false;
			mValue = value;
			OnPropertyChanged();
			return true;
		}

		protected abstract void OnPropertyChanged();

		public static implicit operator TProperty(ReactiveField<TProperty> field)
		{
			return field.Value;
		}
	}

	internal class ReactiveField<TCreator, TProperty> : ReactiveField<TProperty>
	{
		private readonly PropertyChangedEventHandler mHandler;

		public readonly TCreator creator;

		public ReactiveField(TCreator creator, string fieldName, PropertyChangedEventHandler handler, TProperty value = default(TProperty))
		{
			if (creator == null) throw new System.ArgumentNullException("creator");
			if (string.IsNullOrEmpty(fieldName)) throw new System.ArgumentNullException("fieldName");
			// The handler is captured once, so a null delegate here could never pick up later
			// subscribers; an event must therefore be initialized before it is passed.
			if (handler == null) throw new System.ArgumentException("PropertyChanged event handler can't be null! Try to initialize event before creating field -> event PropertyChanged = delegate { };");
			this.creator = creator;
			Name = fieldName;
			mHandler = handler;
			mValue = value;
		}

		public string Name { get; private set; } 

		protected override void OnPropertyChanged()
		{
			if (mHandler != null)
				mHandler(creator, new PropertyChangedEventArgs(Name));
		}

		public static implicit operator TProperty(ReactiveField<TCreator, TProperty> field)
		{
			return field.Value;
		}
	}

	public class ReactiveObject : INotifyPropertyChanged
	{
		/// <summary>
		/// The empty delegate cannot be removed by outside code, so PropertyChanged never becomes
		/// null.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		/// <summary>
		/// Off by default; a subclass returning true pays for a stack trace on every SetProperty
		/// call.
		/// </summary>
		protected virtual bool RequireVerify { get { return false; } }

		protected void SetProperty<T>(ref T backingField, T value, string propertyName)
		{
			if (RequireVerify) VerifyProperty(propertyName);
			// Verification runs before the equality check, so a wrong name throws even when the
			// value is unchanged.
			if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(backingField, value)) return;
			backingField = value;
			OnPropertyChanged(propertyName);
		}

		public ReactiveField<T> Bind<T>(Expression<System.Func<T>> selector, T value = default(T))
		{
			// The private string overload of OnPropertyChanged binds to the Action<string>
			// factory, so field changes go through this object's event with this as sender.
			return ReactiveField.Create(this, selector, OnPropertyChanged, value);
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private static void VerifyProperty(string propertyName)
		{
			var stackTrace = new System.Diagnostics.StackTrace();
			// Frame 0 is VerifyProperty and frame 1 is SetProperty, so frame 2 is the method that
			// called SetProperty, which must be a property setter.
			var stackFrame = stackTrace.GetFrame(2);
			var method = stackFrame.GetMethod();

			// Keeps only the text after the last dot, so an explicit interface setter named like
			// IView.set_Name compares as set_Name.
			var stackMethod = (method.IsHideBySig ? method.Name.Substring(method.Name.LastIndexOf('.') + 1) : method.Name);
			// A set_Title setter passing "Title" passes; passing "Titel" throws ArgumentException;
			// a caller that is not a setter throws InvalidOperationException.
			if (!stackMethod.Equals("set_" + propertyName, System.StringComparison.InvariantCulture))
			{
				if (!stackMethod.StartsWith("set_")) throw new System.InvalidOperationException("You must call SetProperty only within property setter! Called from: " + method);
				throw new System.ArgumentException(string.Format("Specified property name '{0}' not match property signature '{1}'", propertyName, stackMethod.Substring("set_".Length)));
			}
		}
	}
}
