/*
 * Maps UserActivities rows to an activity. The Activity setter keeps both sides in step: it
 * removes this row from the old activity's UserActivities, adds it to the new one's, and copies
 * the activity's ActivityId into the foreign key, or 0 for null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.UserActivities")]
    public class UserActivity
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int UserActivityId { get; set; }

        [Column]
        public int ActivityId { get; set; }

        private EntityRef<Activity> _Activity;
        [Association(Storage = "_Activity", ThisKey = "ActivityId", OtherKey = "ActivityId", IsForeignKey = true)]
        public Activity Activity
        {
            get => _Activity.Entity;
            set
            {
                var previous = _Activity.Entity;
                if (previous == value && _Activity.HasLoadedOrAssignedValue) return;
                _Activity.Entity = null;
                previous?.UserActivities.Remove(this);
                _Activity.Entity = value;
                value?.UserActivities.Add(this);
                ActivityId = value?.ActivityId ?? default(int);
            }
        }
    }
}
