/*
 * Lists the numeric identifiers of the LTE ACP results, which run consecutively from 3149900 to
 * 3149919.
 */
namespace NationalInstruments.InstrumentFramework.RFmx.Lte
{
    /// <summary>
    /// The analyzer's identifiers of the LTE ACP results.
    /// </summary>
    public enum RFmxLTEAttribute
    {
        /// <summary>
        /// The first members cover subblock results and then component carrier results.
        /// </summary>
        ResultSubblockCountAcp = 3149900,
        ResultSubblockFrequencyAcp = 3149901,
        ResultSubblockIntegrationBandwidthAcp = 3149902,
        ResultSubblockAbsolutePowerAcp = 3149903,
        ResultComponentCarrierCountAcp = 3149904,
        ResultComponentCarrierFrequencyAcp = 3149905,
        ResultComponentCarrierIntegrationBandwidthAcp = 3149906,
        ResultComponentCarrierAbsolutePowerAcp = 3149907,
        ResultComponentCarrierRelativePowerAcp = 3149908,
        /// <summary>
        /// These members are the lower, upper and total offset counts. They are followed by the
        /// per-offset lower and upper results.
        /// </summary>
        ResultOffsetLowerCountAcp = 3149909,
        ResultOffsetUpperCountAcp = 3149910,
        ResultTotalOffsetCountAcp = 3149911,
        ResultOffsetLowerFrequencyAcp = 3149912,
        ResultOffsetLowerIntegrationBandwidthAcp = 3149913,
        ResultOffsetLowerAbsolutePowerAcp = 3149914,
        ResultOffsetLowerRelativePowerAcp = 3149915,
        ResultOffsetUpperFrequencyAcp = 3149916,
        ResultOffsetUpperIntegrationBandwidthAcp = 3149917,
        ResultOffsetUpperAbsolutePowerAcp = 3149918,
        ResultOffsetUpperRelativePowerAcp = 3149919
    }
}
