// Stands in for Realm (Realms.PreserveAttribute): keeps members from the linker; nothing to do here.
using System;

namespace Realms
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }
}
