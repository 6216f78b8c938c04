/*
 * Holds the bookkeeping collections for a serializing pass and a deserializing pass over entities.
 * Each instance starts with empty collections, and both classes are internal to the assembly.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    class UnitySerializeContext
    {
        public Dictionary<EntityBase, Int32> ObjectIndexes = new Dictionary<EntityBase, int>();
        public Queue<EntityBase> ObjectQueue = new Queue<EntityBase>();

        public Dictionary<Int32, EntityBase> IndexesToUpdate = new Dictionary<int, EntityBase>();
    }

    class UnityDeserializeContext
    {
        /// <summary>
        /// Pairs each pending index with an entity and one of that entity's properties.
        /// </summary>
        public Dictionary<Int32, KeyValuePair<EntityBase, EntityProperty>> IndexesToUpdate = new Dictionary<Int32, KeyValuePair<EntityBase, EntityProperty>>();        
        public Queue<Int32> IndexesToDeserialize = new Queue<Int32>();
        public Dictionary<Int32, EntityBase> CompletedEntities = new Dictionary<int, EntityBase>();                
    }    
}
