// Stands in for SKGL.Validate. SKGL's key format cannot be had here, so no key is accepted:
// IsValid stays false and the licence checks that call it refuse every key.
using System;

namespace SKGL
{
    public class Validate : BaseConfiguration
    {
        // callers read features 0 to 2 (online reporting, multi outlets, web store)
        private const int FeatureCount = 3;

        public string secretPhase { get; set; }

        public bool IsValid => false;

        public bool IsExpired => false;

        public DateTime CreationDate => DateTime.MinValue;

        public int SetTime => 0;

        public int DaysLeft => 0;

        public bool[] Features => new bool[FeatureCount];
    }
}
