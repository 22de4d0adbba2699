using System;
using Newtonsoft.Json;

namespace ValbeVan.Common.Sync {

    /// <summary>
    /// Abstract base class for sync handlers providing JSON payload handling.
    /// Derived classes define their own strongly-typed POCO payload structure.
    /// Uses standard JsonSerializer with configured defaults for simplicity and maintainability.
    /// </summary>
    /// <typeparam name="T">The concrete derived type (for type-safe Deserialize)</typeparam>
    public abstract class CommandData<T> : ICommandData where T: CommandData<T> {
        /// <summary>
        /// Shared serializer settings (thread-safe, immutable).
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
            NullValueHandling = NullValueHandling.Ignore, // Reduces payload size by omitting nulls
            Formatting = Formatting.None                 // Compact JSON for network efficiency
        };

        /// <summary>
        /// Serializes the current instance to a JSON string.
        /// </summary>
        public string Serialize () => JsonConvert.SerializeObject (this, Settings);

        /// <summary>
        /// Deserializes a JSON string back into an instance of type T.
        /// </summary>
        public static T Deserialize (string json) {
            // Null, empty or whitespace input is rejected before parsing, so callers get an
            // ArgumentException rather than a null instance.
            if (string.IsNullOrWhiteSpace (json)) {
                throw new ArgumentException ("JSON cannot be null or empty.", nameof (json));
            }

            // Uses the same settings as Serialize, so members left out as null come back at their
            // defaults.
            var instance = JsonConvert.DeserializeObject<T> (json, Settings);
            // Json.NET returns null for a literal "null" payload. Throwing here means the method
            // never returns null.
            if (instance is null) {
                throw new InvalidOperationException ($"Failed to deserialize JSON into {typeof (T).Name}");
            }
            return instance;
        }
    }
}
