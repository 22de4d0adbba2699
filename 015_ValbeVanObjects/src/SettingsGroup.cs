/*
 * Data for a settings page: a group with an Id, a description and its on/off setting items, each
 * of which records its own item, group, description and boolean value.
 */
using System.Collections.Generic;
using ValbeVan.Common;

namespace ValbeVan.Objects
{
    /// <summary>
    /// Represents a Setting for the Transaction Options Settings Page
    /// </summary>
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
