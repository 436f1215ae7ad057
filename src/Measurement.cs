using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp
{
    /// <summary>
    /// The LTE ACP measurement that the host loads. It creates its parts once and hands them to
    /// the host: settings, repeated settings, results, results collections, the settings panel,
    /// the results formatter and the traces.
    /// </summary>
    public class Measurement
    {
        public const string MeasurementName = "ACP";

        /// <summary>
        /// Identifies the attribute that turns the measurement on: its tag.
        /// </summary>
        public static readonly string MeasurementEnabledAttributeIdentifier = AttributeTag.AcpMeasurementEnabled.ToString();

        public IReadOnlyList<IDriverAttribute> Attributes { get; } = MeasurementAttributes.CreateMeasurementAttributes().ToList();

        public IReadOnlyList<IRepeatedAttributesCollection> RepeatedAttributesCollections { get; } = MeasurementRepeatedAttributesCollections.CreateRepeatedAttributesCollections().ToList();

        public IReadOnlyList<IDriverAttribute> Results { get; } = MeasurementResults.CreateMeasurementResults().ToList();

        public IReadOnlyList<IRepeatedAttributesCollection> ResultsCollections { get; } = MeasurementResultsCollections.CreateResultsCollections().ToList();

        public IMeasurementSettingsPanelMultipleMeasurements SettingsPanel { get; } = new SettingsPanel();

        public BaseMeasurementResultsFormatter ResultsFormatter { get; } = new MeasurementResultsFormatter();

        /// <summary>
        /// Creates the traces for the mode attributes, collections and markers that the host passes in.
        /// </summary>
        public IEnumerable<ITrace> CreateTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> modeRepeatedAttributesCollections, IMarkerCollection modeMarkerCollection)
        {
            return MeasurementTraces.CreateMeasurementTraces(modeAttributes, modeRepeatedAttributesCollections, modeMarkerCollection);
        }
    }
}
