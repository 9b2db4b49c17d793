using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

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
			// A delegate holds no expression, so the property is the one whose getter it calls.
			return selector.Method.DeclaringType.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.Single(x => selector.Method.Equals(x.GetGetMethod(true))).Name;
		}
	}
}
