/*
 * Extension helpers for storing and calling delegates as context properties, filling in a
 * message's default receiver, and fetching a ViewModel from a GameObject.
 */
using System;
using UnityEngine;

namespace UniBinding
{
    public static class DataContextExtensions
    {
        public static void SetProcedure(this IDataContext context, string propertyName, Delegate procedure)
        {
            context[propertyName] = procedure;
        }

        /// <summary>
        /// The stored value must be a Delegate whose parameters match the arguments, and
        /// DynamicInvoke wraps anything the procedure throws in a TargetInvocationException.
        /// </summary>
        public static void Invoke(this IDataContext context, string propertyName, params object[] parameters)
        {
            var procedure = (Delegate)context[propertyName];
            procedure.DynamicInvoke(parameters);
        }
    }

    public static class MessageExtensions
    {
        public static void SetDefaultReceiver(this Message target, GameObject gameObject)
        {
            // A receiver that is already set is left alone.
            if (target != null && target.receiver == null)
            {
                target.receiver = gameObject;
            }
        }
    }

    public static class ViewModelExtensions
    {
        public static T GetViewModel<T>(this GameObject target) where T : ViewModel
        {
            return ViewModel.GetViewModel<T>(target);
        }
    }
}
