using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    /// <summary>
    /// A subblock's UTRA offset count, one of the three counts added up into its offset count.
    /// Built like the EUTRA and GSM counts: settable, 0 to int.MaxValue, default 1.
    /// </summary>
    internal class NumberOfUTRAOffsetsAttribute : RFmxAttribute
    {
        public NumberOfUTRAOffsetsAttribute(int subblockIndex)
            : base(true, new[] { 3149882 }, new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEsubblock", subblockIndex } }, "Number of UTRA Offsets", AttributeTag.LTEACPNumberOfUTRAOffsets.ToString(), "Subblock Configurations", new AcpNumberOfOffsetsEnabledStateChecker(), 1, new DefaultMetricUnitsChecker(Units.None), new DefaultIntegerRangeChecker(0, int.MaxValue))
        {
        }
    }
}
