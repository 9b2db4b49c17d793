using System;
using System.Linq.Expressions;

namespace BRARIMEX.Reactive.Extensions
{
	public static class ReactiveExpressionExtensions
	{
		public static string PropertyName<TProperty>(this Expression<Func<TProperty>> selector)
		{
			return ReactiveTools.PropertyName(selector);
		}

		public static string PropertyName<TProperty>(this Func<TProperty> selector)
		{
			return ReactiveTools.PropertyName(() => selector());
		}
	}
}
