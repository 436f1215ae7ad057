using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    /// <summary>
    /// The offset counts are editable only while "Configurable Number of Offsets Enabled" is true.
    /// </summary>
    internal class AcpNumberOfOffsetsEnabledStateChecker : StateChecker
    {
        public AcpNumberOfOffsetsEnabledStateChecker()
            : base(value => EnabledWhen(true.Equals(value(AttributeTag.ConfigurableNumberOfOffsetsEnabled.ToString()))))
        {
        }
    }
}
