namespace ValbeVan.WPF.Medical.Laboratory
{
    /// <summary>
    /// One entered lab value, with the reference (and its bounds) and the test it belongs to.
    /// </summary>
    public class TestResultModel
    {
        public int ReferenceId { get; set; }

        public string Reference { get; set; }

        public string MinValue { get; set; }

        public string MaxValue { get; set; }

        public string Range { get; set; }

        public int TestId { get; set; }

        public string Test { get; set; }

        public string Value { get; set; }
    }
}
