namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp
{
    /// <summary>
    /// The LTE ACP measurement that the host loads.
    /// </summary>
    public class Measurement
    {
        public const string MeasurementName = "ACP";

        /// <summary>
        /// Identifies the attribute that turns the measurement on: its tag.
        /// </summary>
        public static readonly string MeasurementEnabledAttributeIdentifier = AttributeTag.AcpMeasurementEnabled.ToString();
    }
}
