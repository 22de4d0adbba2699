// Stands in for Realm (Realms.Realm): an in-process object store shared by every instance.
using System;
using System.Collections.Generic;
using System.Linq;
using Realms.Schema;

namespace Realms
{
    /// <summary>
    /// All returns a fixed snapshot rather than Realm's live results, and Add and Remove need no
    /// write transaction, unlike Realm.
    /// </summary>
    public class Realm
    {
        static readonly List<RealmObject> objects = new List<RealmObject>();

        public static Realm GetInstance()
        {
            return new Realm();
        }

        public IQueryable<T> All<T>() where T : RealmObject
        {
            if (!RealmSchema.DefaultTypes.Contains(typeof(T)))
            {
                throw new ArgumentException(typeof(T).Name + " is not in the Realm schema.");
            }
            lock (objects)
            {
                return objects.OfType<T>().ToList().AsQueryable();
            }
        }

        public void Write(Action action)
        {
            lock (objects)
            {
                action();
            }
        }

        public void Add(RealmObject obj)
        {
            lock (objects)
            {
                objects.Add(obj);
            }
        }

        public void Remove(RealmObject obj)
        {
            lock (objects)
            {
                objects.Remove(obj);
            }
        }
    }
}
