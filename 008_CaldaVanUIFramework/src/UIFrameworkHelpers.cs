using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// Provides various reflection helper methods used around the UIFramework 
    /// </summary>
    public class UIFrameworkHelpers
    {

        /// <summary>
        /// Finds the Parse method signature in the given Type without compile-time knowledge of type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static MethodInfo GetParseMethod(Type type)
        {
            foreach (MethodInfo m in type.GetMethods())
            {
                if (m.Name == "Parse")
                {
                    ParameterInfo[] pi = m.GetParameters();
                    // Only the one-argument Parse(string) overload is accepted; overloads that
                    // take a format provider or styles are skipped.
                    if ((pi.Length == 1) && (pi[0].ParameterType == typeof(string)))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        #region Properties

        /// <summary>
        /// Invokes the Validate method of the target object and returns its list of property errors
        /// </summary>
        /// <param name="target"></param>
        /// <returns>Null if type has no Validate method.</returns>
        public static List<PropertyError> Validate(object target)
        {
            // Null means the target type has no Validate method, which is different from an empty
            // list meaning no errors; a return value of another type also gives null.
            List<PropertyError> _propErrors = null; // pessimistically assume no errors!

            // GetMethod throws AmbiguousMatchException if Validate is overloaded; Invoke passes no
            // arguments, so the method must take no parameters.
            MethodInfo methodInfo = target.GetType().GetMethod("Validate");
            if (methodInfo != null)
                _propErrors = methodInfo.Invoke(target, null) as List<PropertyError>;

            return _propErrors;
        }

        #endregion
    }
}
