/*
 * Resolves the name of the property read by a parameterless selector such as () => Title.
 */
using System;
using System.Linq.Expressions;
using System.Reactive.Linq;
using BRARIMEX.Reflection;

namespace BRARIMEX.Reactive
{
	public class ReactiveTools
	{
		public static string PropertyName<TProperty>(Expression<Func<TProperty>> selector)
		{
			return Dynamic.GetPropertyInfo(selector).Name;
		}
	}
}
