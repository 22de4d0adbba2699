using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ValbeVan.Common
{
    /// <summary>
    /// Base for classes whose members are their own public static readonly instances, each with a name and an int value.
    /// </summary>
    public abstract class SmartEnum<T> where T : SmartEnum<T>
    {
        protected SmartEnum(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public int Value { get; }

        public static IEnumerable<T> List()
        {
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Where(f => f.FieldType == typeof(T))
                .Select(f => (T)f.GetValue(null))
                .ToList();
        }

        public static T Parse(int value)
        {
            var item = List().FirstOrDefault(x => x.Value == value);
            if (item == null)
                throw new ArgumentOutOfRangeException(nameof(value), value, $"No {typeof(T).Name} has value {value}");
            return item;
        }

        public override string ToString() => Name;
    }
}
