/*
 * Holds five vital signs as text and round-trips them through one comma-separated string in the
 * order temperature, pulse rate, breathing, blood pressure, weight.
 */
namespace ValbeVan.Entities
{
    public class VitalsModel
    {
        public VitalsModel()
        {

        }

        /// <summary>
        /// Needs at least five parts: fewer make the indexing throw IndexOutOfRangeException, and
        /// extra parts are ignored. A value containing a comma shifts every later field.
        /// </summary>
        public VitalsModel(string signsString)
        {
            var signs = signsString.Split(',');
            Temperature = signs[0];
            PulseRate = signs[1];
            Breathing = signs[2];
            BloodPressure = signs[3];
            Weight = signs[4];
        }

        public VitalsModel(string temperature, string pulseRate, string breathing, string bloodPressure, string weight)
        {
            Temperature = temperature;
            PulseRate = pulseRate;
            Breathing = breathing;
            BloodPressure = bloodPressure;
            Weight = weight;
        }

        public string Temperature { get; set; }
        public string PulseRate { get; set; }
        public string Breathing { get; set; }
        public string BloodPressure { get; set; }
        public string Weight { get; set; }

        /// <summary>
        /// Writes the order the string constructor reads, so the output parses back into the same
        /// values when none of them contains a comma.
        /// </summary>
        public override string ToString()
        {
            return $"{Temperature},{PulseRate},{Breathing},{BloodPressure},{Weight}";
        }
    }
}
