/*
 * Builds the result attributes for the LTE ACP measurement; the list holds a single total
 * aggregated power value, addressed by signal 0 and result 0.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    /// <summary>
    /// Used to create the RFmx LTE ACP measurement's results.
    /// </summary>
    internal static class MeasurementResults
    {
        public static IEnumerable<IDriverAttribute> CreateMeasurementResults()
        {
            List<IDriverAttribute> measurementResults = new List<IDriverAttribute>();

            // Defaults to NaN until a value is read and is invalidated by self-calibration. Its
            // units follow the PowerUnits attribute, its state depends on the ACP
            // measurement-enabled attribute through MeasurementResultStateChecker, and it is shown
            // fixed-point with 2 digits.
            measurementResults.Add(AttributeFactory.CreateDoubleAttribute(
                access: AttributeAccessBehavior.Gettable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3149858,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEResult", 0 } },
                isInvalidatedBySelfCalibration: true,
                shouldResetToSplitFilterDefaults: true,
                name: "Total Aggregated Power",
                tag: AttributeTag.TotalAggregatedPower.ToString(),
                folderUnlocalized: MeasurementFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new PowerUnitsChecker(AttributeTag.PowerUnits.ToString()),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                digits: 2,
                formattingMode: DoubleFormattingMode.FixedPoint,
                requiresInstalledPersonality: true));

            return measurementResults;
        }

        /// <summary>
        /// Static readonly fields are initialized before they are first read, so
        /// CreateMeasurementResults sees their values even though they are declared after it.
        /// </summary>
        private static readonly string MeasurementFolder = "Adjacent Channel Power";
        private static readonly string MeasurementEnabledTag = AttributeTag.AcpMeasurementEnabled.ToString();
    }
}
