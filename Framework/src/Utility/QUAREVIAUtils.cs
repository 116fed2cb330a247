/*
 * Argument and state checks shared by the framework's components. Each check throws when its
 * condition fails; the Verify forms return nothing, the Ensure forms hand the checked value back.
 */
using System;

namespace QUAREVIA.Framework.Core.Utility
{
    public static class QUAREVIAUtils
    {
        public static void VerifyArgumentNotNull(this object value, string argumentName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        public static void VerifyArgumentNotNullOrEmpty(this string value, string argumentName)
        {
            VerifyArgumentNotNull(value, argumentName);
            if (value.Length == 0)
            {
                throw new ArgumentException("The value cannot be empty.", argumentName);
            }
        }

        public static T EnsureArgumentNotNull<T>(this T value, string argumentName) where T : class
        {
            VerifyArgumentNotNull(value, argumentName);
            return value;
        }

        /// <summary>
        /// Throws an InvalidOperationException with the message when the value is null.
        /// </summary>
        public static T EnsureValueNotNull<T>(this T value, string message) where T : class
        {
            Verify(value != null, message);
            return value;
        }

        public static void VerifyArgument(this bool condition, string message)
        {
            if (!condition)
            {
                throw new ArgumentException(message);
            }
        }

        public static void Verify(this bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}
