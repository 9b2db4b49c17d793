/*
 * Gives a type that keeps its own PropertyChanged event the SetProperty and Bind helpers of
 * ReactiveObject without inheriting from it; changes are reported through the handler passed in,
 * with creator as sender.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace BRARIMEX.Reactive
{
	public class ReactiveProxy<TCreator> : IReactiveProxy where TCreator : INotifyPropertyChanged
	{
		public readonly TCreator creator;

		private readonly PropertyChangedEventHandler mHandler;

		public ReactiveProxy(TCreator creator, PropertyChangedEventHandler handler)
		{
			// Only the handler is checked; a null creator is accepted here, but Bind then throws
			// in the ReactiveField constructor.
			if (handler == null) throw new System.ArgumentException("PropertyChanged event handler can't be null! Try to initialize event before creating proxy -> event PropertyChanged = delegate { };");
			this.creator = creator;
			mHandler = handler;
		}

		public void SetProperty<TProperty>(ref TProperty backingField, TProperty value, string propertyName)
		{
			// Unlike ReactiveObject.SetProperty, this does no setter verification; equal values
			// leave the field untouched and raise nothing.
			if (EqualityComparer<TProperty>.Default.Equals(backingField, value)) return;
			backingField = value;
			OnPropertyChanged(propertyName);
		}

		public ReactiveField<T> Bind<T>(Expression<System.Func<T>> selector)
		{
			// Fields made here share this proxy's handler and creator, so their notifications look
			// identical to those from SetProperty.
			return ReactiveField.Create(creator, selector, mHandler);
		}

		private static void VerifyProperty(string propertyName)
		{
			var stackTrace = new System.Diagnostics.StackTrace();
			var stackFrame = stackTrace.GetFrame(2);
			var method = stackFrame.GetMethod();

			var stackMethod = (method.IsHideBySig ? method.Name.Substring(method.Name.LastIndexOf('.') + 1) : method.Name);
			if (!stackMethod.Equals("set_" + propertyName, System.StringComparison.InvariantCulture))
			{
				if (!stackMethod.StartsWith("set_")) throw new System.InvalidOperationException("You must call SetProperty only within property setter! Called from: " + method);
				throw new System.ArgumentException(string.Format("Specified property name '{0}' not match property signature '{1}'", propertyName, stackMethod.Substring("set_".Length)));
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (mHandler != null)
				mHandler(creator, new PropertyChangedEventArgs(propertyName));
		}
	}
}
