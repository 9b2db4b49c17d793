/*
 * Extracts the PropertyInfo from a lambda whose body reads one property, for both parameterless
 * and one-parameter lambdas; any other body throws ArgumentException.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace BRARIMEX.Reflection
{
	public static class Dynamic
	{
		public static PropertyInfo GetPropertyInfo<TProperty>(Expression<Func<TProperty>> expression)
		{
			return GetPropertyInfo((LambdaExpression)expression);
		}

		public static PropertyInfo GetPropertyInfo<T, TProperty>(Expression<Func<T, TProperty>> expression)
		{
			return GetPropertyInfo((LambdaExpression)expression);
		}

		public static PropertyInfo GetPropertyInfo(LambdaExpression property)
		{
			if (property == null) throw new System.ArgumentNullException("property");

			var body = property.Body;
			// A property that is boxed or cast, e.g. () => (object)Count, arrives as
			// Convert(Count) and is unwrapped first.
			if (body.NodeType == ExpressionType.Convert)
				body = ((UnaryExpression)body).Operand;

			var memberExpression = body as MemberExpression;
			if (memberExpression == null)
				throw new System.ArgumentException("The lambda 'property' should be an expression accessing a property");

			// A field access is also a MemberExpression, so it passes the first check and is
			// rejected here.
			var propertyInfo = memberExpression.Member as PropertyInfo;
			if (propertyInfo == null)
				throw new System.ArgumentException("The lambda 'property' should be an expression accessing a property");

			return propertyInfo;
		}
	}
}
