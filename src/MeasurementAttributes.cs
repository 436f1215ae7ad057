/*
 * Builds the attribute descriptions for an LTE adjacent channel power measurement and returns them
 * as one sequence. Each entry comes from an AttributeFactory call and carries an access mode, an
 * update behaviour, a numeric argument, a single-entry "LTESignal" map, a display name, a tag
 * string, the shared folder name and a state checker. Some state checkers receive other entries'
 * tag strings, which links attributes together by tag. Examples are RBW with Auto RBW, and Sweep
 * Time with Auto Sweep Time.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Lte;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    /// <summary>
    /// Has no state of its own; callers reach it only through CreateMeasurementAttributes.
    /// </summary>
    internal static class MeasurementAttributes
    {
        /// <summary>
        /// Every entry in the list passes this same folder name, so changing it moves all of them
        /// together.
        /// </summary>
        const string MeasurementFolder = "Adjacent Channel Power";
        
        /// <summary>
        /// Builds a new list on every call, so callers never share or mutate one another's results.
        /// The order of the Add calls is the order callers see when they enumerate.
        /// </summary>
        public static IEnumerable<IDriverAttribute> CreateMeasurementAttributes()
        {
            // Each entry gets its own newly built "LTESignal" dictionary, and enum entries also
            // get their own value-to-label table.
            var result = new List<IDriverAttribute>();

            // The enable entry takes its identifier and display name from Measurement constants.
            // It also receives an extra numeric argument that the other entries do not, and uses
            // the Acp tag.
            result.Add(AttributeFactory.CreateMeasurementEnabledAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, Measurement.MeasurementEnabledAttributeIdentifier, 3149824, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, Measurement.MeasurementName, AttributeTag.Acp.ToString(), MeasurementFolder, new DefaultStateChecker(), true));
            // Tag strings come from AttributeTag.ToString(), so dependent checkers further down
            // that take the same ToString() result stay consistent if an enum member is renamed.
            result.Add(AttributeFactory.CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149892, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Configurable Number of Offsets Enabled", AttributeTag.ConfigurableNumberOfOffsetsEnabled.ToString(), MeasurementFolder, new DefaultStateChecker(), true, true));
            // Enum tables use contiguous keys starting at 0. The 0L passed after each table
            // matches the table's first entry, for example "Auto" here and "FFT Based" for RBW
            // Filter Type.
            result.Add(AttributeFactory.CreateEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149891, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "EUTRA Offset Definition", AttributeTag.EutraOffsetDefinition.ToString(), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>() { { 0L, "Auto" }, { 1L, "Closest" }, { 2L, "Composite"} }, 0L, true, false));
            result.Add(AttributeFactory.CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149851, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Auto RBW", AttributeTag.AutoRbw.ToString(), MeasurementFolder, new DefaultStateChecker(), true, true));
            // RBWStateChecker is handed the Auto RBW tag string, which ties this entry to the
            // boolean declared just above it. The double range checker is given 1.0 to +infinity,
            // with 30000.0 and Hertz passed alongside.
            result.Add(AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149852, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "RBW", AttributeTag.Rbw.ToString(), MeasurementFolder, new RBWStateChecker(AttributeTag.AutoRbw.ToString()), 30000.0, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(1.0, double.PositiveInfinity), new FrequencyFormatter(), true));
            result.Add(AttributeFactory.CreateEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149853, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "RBW Filter Type", AttributeTag.RbwFilterType.ToString(), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>() { { 0L, "FFT Based" }, { 1L, "Gaussian" }, { 2L, "Flat"} }, 0L, true, false));
            result.Add(AttributeFactory.CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149854, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Auto Sweep Time", AttributeTag.AutoSweepTime.ToString(), MeasurementFolder, new DefaultStateChecker(), true, true));
            // The lower bound is double.Epsilon, the smallest positive double, so zero is excluded
            // while any positive time passes. The value 0.001 is paired with Seconds units.
            result.Add(AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149855, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Sweep Time", AttributeTag.SweepTime.ToString(), MeasurementFolder, new SweepTimeStateChecker(AttributeTag.AutoSweepTime.ToString()), 0.001, new DefaultMetricUnitsChecker(Units.Seconds), new DefaultDoubleRangeChecker(double.Epsilon, double.PositiveInfinity), new SecondsFormatter(), true));
            // Measurement Method's tag is passed to the state checkers for IF Output Power Offset
            // Auto, both IF offsets and Sequential FFT Size. Renaming or removing this entry
            // affects all four.
            result.Add(AttributeFactory.CreateEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149842, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Measurement Method", AttributeTag.MeasurementMethod.ToString(), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>() { { 0L, "Normal" }, { 1L, "Dynamic Range" }, { 2L, "Sequential FFT"} }, 0L, true, false));
            // Unlike most of its neighbours, this entry uses a dedicated
            // NoiseCompensationStateChecker that takes no tag argument.
            result.Add(AttributeFactory.CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149856, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Noise Compensation Enabled", AttributeTag.NoiseCompensationEnabled.ToString(), MeasurementFolder, new NoiseCompensationStateChecker(), false, true));
            result.Add(AttributeFactory.CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149846, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Averaging Enabled", AttributeTag.AveragingEnabled.ToString(), MeasurementFolder, new DefaultStateChecker(), false, true));
            // The integer range checker is given 1 through int.MaxValue, so a count of 0 is out of
            // range. The value 10 is passed with unitless units.
            result.Add(AttributeFactory.CreateIntegerAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149845, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Averaging Count", AttributeTag.AveragingCount.ToString(), MeasurementFolder, new DefaultStateChecker(), 10, new DefaultMetricUnitsChecker(Units.Unitless), new DefaultIntegerRangeChecker(1, int.MaxValue), true));
            result.Add(AttributeFactory.CreateEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149848, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Averaging Type", AttributeTag.AveragingType.ToString(), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>() { { 0L, "RMS" }, { 1L, "Log" }, { 2L, "Scalar" }, { 3L, "Max" }, { 4L, "Min"} }, 0L, true, false));
            result.Add(AttributeFactory.CreateEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149843, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Power Units", AttributeTag.PowerUnits.ToString(), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>() { { 0L, "dBm" }, { 1L, "dBm/Hz"} }, 0L, true, false));
            // This checker depends only on Measurement Method. The two offset entries that follow
            // depend on both Measurement Method and this entry.
            result.Add(AttributeFactory.CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149876, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "IF Output Power Offset Auto", AttributeTag.IFOutputPowerOffsetAuto.ToString(), MeasurementFolder, new IFOutputPowerOffsetAutoStateChecker(AttributeTag.MeasurementMethod.ToString()), true, true));
            // The range is unbounded in both directions. This entry and the next use a numeric
            // precision argument with an adaptive mode instead of a formatter object, unlike the
            // RBW and Sweep Time entries.
            result.Add(AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149877, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Near IF Output Power Offset", AttributeTag.NearIFOutputPowerOffset.ToString(), MeasurementFolder, new IFOutputPowerOffsetStateChecker(AttributeTag.MeasurementMethod.ToString(), AttributeTag.IFOutputPowerOffsetAuto.ToString()), 10.0, new DefaultMetricUnitsChecker(Units.DecibelsUnitless), new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), 2, DoubleFormattingMode.NormalAdaptiveFallBackToSN, true));
            result.Add(AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149878, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Far IF Output Power Offset", AttributeTag.FarIFOutputPowerOffset.ToString(), MeasurementFolder, new IFOutputPowerOffsetStateChecker(AttributeTag.MeasurementMethod.ToString(), AttributeTag.IFOutputPowerOffsetAuto.ToString()), 20.0, new DefaultMetricUnitsChecker(Units.DecibelsUnitless), new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), 2, DoubleFormattingMode.NormalAdaptiveFallBackToSN, true));
            // The integer range checker is given 16 through int.MaxValue, and 512 is passed with
            // it. The state checker is keyed only on Measurement Method.
            result.Add(AttributeFactory.CreateIntegerAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149889, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Sequential FFT Size", AttributeTag.SequentialFftSize.ToString(), MeasurementFolder, new SequentialFFTSizeStateChecker(AttributeTag.MeasurementMethod.ToString()), 512, new DefaultMetricUnitsChecker(Units.Unitless), new DefaultIntegerRangeChecker(16, int.MaxValue), true));
            result.Add(AttributeFactory.CreateEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149888, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Amplitude Correction Type", AttributeTag.AmplitudeCorrectionType.ToString(), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>() { { 0L, "RF Center Frequency" }, { 1L, "Spectrum Frequency Bin"} }, 0L, true, false));
            result.Add(AttributeFactory.CreateEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149893, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "FFT Overlap Mode", AttributeTag.FftOverlapMode.ToString(), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>() { { 0L, "Disabled" }, { 1L, "Automatic"} }, 0L, true, false));
            // This is the only entry created with AttributeAccess.ReadOnly. Its checker is given a
            // range of 0.0 to 100.0, and 0.0 is passed with Percentage units.
            result.Add(AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadOnly, UpdateBehavior.Global, 3149894, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "FFT Overlap", AttributeTag.FftOverlap.ToString(), MeasurementFolder, new DefaultStateChecker(), 0.0, new DefaultMetricUnitsChecker(Units.Percentage), new DefaultDoubleRangeChecker(0.0, 100.0), new PercentageFormatter(), true));
            // This entry uses CreateBooleanAttribute rather than CreateBooleanEnumAttribute, so
            // its argument list ends after the single trailing true instead of two booleans.
            result.Add(AttributeFactory.CreateBooleanAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149857, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "All Traces Enabled", AttributeTag.AllTracesEnabled.ToString(), MeasurementFolder, new DefaultStateChecker(), true, true));
            // The integer range checker is given 1 through 10 inclusive, and 1 is passed with
            // unitless units.
            result.Add(AttributeFactory.CreateIntegerAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Global, 3149844, new Dictionary<string, int>() { { "LTESignal", 0 }}, true, false, "Number of Analysis Threads", AttributeTag.NumberOfAnalysisThreads.ToString(), MeasurementFolder, new DefaultStateChecker(), 1, new DefaultMetricUnitsChecker(Units.Unitless), new DefaultIntegerRangeChecker(1, 10), true));

            // Returns the list typed as IEnumerable, so callers are not given the List's Add
            // method through this signature.
            return result;
        }
    }
}
