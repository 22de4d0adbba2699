/*
 * Groups boolean configuration entries for display. Each SettingItem pairs a ConfigItem with its
 * group, text and on/off value, and a SettingGroup's SettingItems list starts as null.
 */
using ValbeVan.Common.Enums;
using System.Collections.Generic;

namespace ValbeVan.Common.Desktop.Models
{
    public class SettingGroup
    {
        public ConfigItemGroup Id { get; set; }

        public string Description { get; set; }

        public List<SettingItem> SettingItems { get; set; }
    }

    public class SettingItem
    {
        public ConfigItem Item { get; set; }

        public ConfigItemGroup Group { get; set; }

        public string Description { get; set; }

        public bool Value { get; set; }
    }
}
