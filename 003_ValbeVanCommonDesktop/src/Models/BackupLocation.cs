namespace ValbeVan.Common.Desktop.Models
{
    /// <summary>
    /// A backup folder, classified by its path prefix.
    /// </summary>
    public class BackupLocation
    {
        private readonly char _primaryDrive = 'c';
        public BackupLocation(string location, char primaryDrive)
        {
            _primaryDrive = primaryDrive;
            Location = location;
        }

        public string Location { get; }

        /// <summary>
        /// True unless the path starts with the primary drive, e.g. "d:\\bak" with drive 'c'.
        /// Lowercase is needed; an upper-case drive letter never matches.
        /// </summary>
        public bool IsExternal => !Location.ToLower().StartsWith($"{_primaryDrive}:");

        /// <summary>
        /// True when the path starts with a double backslash.
        /// </summary>
        public bool IsNetwork => Location.ToLower().StartsWith(@"\\");
    }
}
