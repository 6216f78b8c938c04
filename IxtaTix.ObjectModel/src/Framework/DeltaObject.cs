/*
 * Records a change set as a list of property entries, each pairing a property name with its old
 * and new values held as untyped objects.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using static System.Reflection.Metadata.BlobBuilder;

namespace IxtaTix.ObjectModel.Framework
{
    public class DeltaObject
    {
        public List<PropertyData> Comparison { get; set; } = new List<PropertyData>();
    }

    public class PropertyData
    {
        public string Name { get; set; }
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }
}
