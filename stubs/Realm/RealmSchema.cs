// Stands in for Realm (Realms.Schema.RealmSchema): the types the default Realm may hold.
using System;
using System.Collections.Generic;

namespace Realms.Schema
{
    public class RealmSchema
    {
        internal static readonly HashSet<Type> DefaultTypes = new HashSet<Type>();

        public static void AddDefaultTypes(IEnumerable<Type> types)
        {
            lock (DefaultTypes)
            {
                DefaultTypes.UnionWith(types);
            }
        }
    }
}
