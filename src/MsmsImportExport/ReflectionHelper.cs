/*
 * Reads a named public property from any object through reflection and casts it to T. A missing
 * property, a missing getter or a wrong type each become an InvalidOperationException with a
 * readable message.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace MsmsImportExport
{
    internal static class ReflectionHelper
    {
        public static T GetProperty<T>(object target, string propertyName)
        {
            PropertyInfo info = target.GetType().GetProperty(propertyName);
            if (info == null)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Expected property '{0}' not found.", propertyName);
                throw new InvalidOperationException(message);
            }
            try
            {
                // GetValue throws ArgumentException for a property without a getter. The cast to T
                // throws InvalidCastException when the value has another type, for example an int
                // property read as string.
                return (T)info.GetValue(target, new object[0]);
            }
            catch (ArgumentException ae)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "No get method for property '{0}'.", propertyName);
                throw new InvalidOperationException(message, ae);
            }
            catch (InvalidCastException ice)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Incorrect type '{0}' expected from property '{1}'.",
                    typeof(T).Name, propertyName);
                throw new InvalidOperationException(message, ice);
            }
        }
    }
}
