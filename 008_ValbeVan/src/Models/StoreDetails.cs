/*
 * Defines the store profile persisted in Realm: an id, a title, logo and site links, three
 * social-media links, a version and three timestamps. Preserve keeps these members from being
 * removed by the linker.
 */
using System;
using Realms;

namespace ValbeVan.Models
{
    [Preserve(AllMembers = true)]
    public class StoreDetails : RealmObject
    {
        [Preserve]
        public string store_id { get; set; }
        [Preserve]
        public string homepage_title { get; set; }
        [Preserve]
        public string logo_url { get; set; }
        [Preserve]
        public string store_url { get; set; }
        [Preserve]
        public string facebook_url { get; set; }
        [Preserve]
        public string twitter_url { get; set; }
        [Preserve]
        public string instagram_url { get; set; }
        /// <summary>
        /// Sent to the server as versionId to decide whether a newer profile must be downloaded.
        /// </summary>
        [Preserve]
        public int version { get; set; }
        [Preserve]
        public DateTimeOffset live_date { get; set; }
        [Preserve]
        public DateTimeOffset inp_date { get; set; }
        [Preserve]
        public DateTimeOffset chg_date { get; set; }
        
    }
}
