using System;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    /// <summary>
    /// Argument checks.
    /// </summary>
    public static class Arg
    {
        /// <summary>
        /// Throws ArgumentNullException naming the argument when its value is null.
        /// </summary>
        public static void ValidateNotNull(string argumentName, object value)
        {
            if (value == null)
                throw new ArgumentNullException(argumentName);
        }
    }
}
