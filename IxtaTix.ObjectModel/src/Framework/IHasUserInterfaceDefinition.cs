/*
 * Lets an object name the Type of its user-interface definition.
 */
using System;

namespace IxtaTix.ObjectModel.Framework
{
   public interface IHasUserInterfaceDefinition
   {
      Type UserInterfaceType { get; }
   }
}
