using System;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Expresses binding between an objects properties and a data list
    /// </summary>
    public interface IListBinding
    {
        /// <summary>
        /// The objects binding to a data list
        /// </summary>
        ListBinding ListBinding { get; set; }

        /// <summary>
        /// If true the object has a binding numeric type value binding
        /// </summary>
        bool SupportsNumericBinding { get; }

        /// <summary>
        /// If true the object has a binding String Type value binding
        /// </summary>
        bool SupportsStringBinding { get; }
    }
}
