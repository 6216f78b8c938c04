/*
 * GetConstants fills a dictionary the caller supplies, keyed by enum member, with constant values.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Programming
{
    public interface IExpressionConstants
    {
        Type EnumerationType { get; }

        void GetConstants(Dictionary<Enum, object> constants);
    }
}
