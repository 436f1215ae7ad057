// Stand-in for the host framework's string resources, which cannot be had here: plain labels.
namespace NationalInstruments.InstrumentFramework.RFSigAn.Resources
{
    /// <summary>Labels the host shows.</summary>
    public static class Strings
    {
        public const string ACP = "ACP";
        public const string TraceLabel = "ACP";
        public const string OffsetFrequencyColumnHeaderLabel = "Frequency";
        public const string OffsetIntegrationBandWidthColumnHeaderLabel = "Integration Bandwidth";
        public const string OffsetAbsolutePowerColumnHeaderLabel = "Absolute Power";
        public const string OffsetRelativePowerColumnHeaderLabel = "Relative Power";
        public const string PowerReferenceSettingsGroupHeaderLabel = "Power Reference";
    }
}
