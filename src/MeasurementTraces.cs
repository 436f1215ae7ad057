/*
 * Builds the one ACP trace that LTE mode offers. That trace combines a spectrum attribute and an
 * absolute-power array attribute, both created here. It also uses center frequency, RBW and
 * absolute-power-measurement attributes looked up from the mode's attributes. Both new attributes
 * are read-only, carry UpdateBehavior.Stale and get their data from fetch operations in
 * StaticModeOperations. They are gated by a state checker built on the measurement-enabled and
 * trace-enabled tags, the same two tags whose attributes the trace receives for availability. The
 * selector dictionaries fix signal and result at index 0. The power array also gets a builder that
 * is handed the carrier, subblock and offset-count tags.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// These specifier strings serve as selector keys below and are passed on to the
        /// selector-strings builder, so they must agree with what that builder expects.
        /// </summary>
        private const string SignalSpecifier = "LTESignal";
        private const string ResultSpecifier = "LTEResult";
        private const string SubblockSpecifier = "LTEsubblock";
        private const string CarrierSpecifier = "LTEcarrier";
        private const string OffsetSpecifier = "LTEoffset";

        /// <summary>
        /// Tag strings are computed once at type initialization and shared by the state checkers
        /// and the availability list.
        /// </summary>
        private static readonly string MeasurementTraceEnabledTag = AttributeTag.LTEACPTraceEnabled.ToString();
        private static readonly string MeasurementEnabledTag = AttributeTag.LTEACPEnabled.ToString();

        private static readonly string TraceLabel = Strings.TraceLabel;

        private static readonly string NumberOfCarriersTag = AttributeTag.LTESpecAnNumberOfCarriers.ToString();
        private static readonly string NumberOfSubblocksTag = AttributeTag.LTESpecAnNumberOfSubblocks.ToString();
        private static readonly string NumberOfEUTRAOffsetsTag = AttributeTag.LTEACPNumberOfEUTRAOffsets.ToString();
        private static readonly string NumberOfUTRAOffsetsTag = AttributeTag.LTEACPNumberOfUTRAOffsets.ToString();
        private static readonly string NumberOfGSMOffsetsTag = AttributeTag.LTEACPNumberOfGSMOffsets.ToString();

        /// <summary>
        /// Selects signal 0 and result 0, used by both trace attributes.
        /// </summary>
        private static readonly Dictionary<string, int> SelectorString = new Dictionary<string, int>
        {
            { SignalSpecifier, 0 },
            { ResultSpecifier, 0 }
        };

        /// <summary>
        /// Adds subblock 0 on top of SelectorString. It serves as the base for the absolute-power
        /// selector builder, which also receives the subblock, carrier and offset specifiers.
        /// </summary>
        private static readonly Dictionary<string, int> SubblockSelectorString = new Dictionary<string, int>
        {
            { SignalSpecifier, 0 },
            { ResultSpecifier, 0 },
            { SubblockSpecifier, 0 }
        };

        /// <summary>
        /// Returns a new list holding exactly one trace, the ACP trace.
        /// </summary>
        public static IEnumerable<ITrace> CreateMeasurementTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> modeRepeatedAttributesCollections, IMarkerCollection modeMarkerCollection)
        {
            List<ITrace> traces = new List<ITrace>();

            // Changing either enabled tag means changing both uses: the
            // MeasurementTraceStateChecker in each attribute and
            // CreateAttributesDeterminingTraceAvailability.
            traces.Add(TraceFactory.CreateAcpTrace(CreateSpectrumAttribute(), CreateAbsolutePowerAttribute(), AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.LTEACPCenterFrequency.ToString()), AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.LTEACPRBWFilterBandwidth.ToString()), CreateAttributesDeterminingTraceAvailability(modeAttributes), AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.LTEACPAbsolutePowerMeasurement.ToString()), false, modeMarkerCollection, -1L, TraceLabel, ConfigurationLexicon.ACPTrace));

            return traces;
        }

        private static IDriverAttribute CreateSpectrumAttribute()
        {
            // The PowerUnitsChecker refers to the absolute-power-measurement tag, the same
            // attribute that is passed to the trace.
            return AttributeFactory.CreateFloatSpectrumAttribute(AttributeAccess.ReadOnly, UpdateBehavior.Stale, 0, SelectorString, true, "ACP Spectrum Trace", AttributeTag.LTEACPSpectrum.ToString(), string.Empty, new MeasurementTraceStateChecker(MeasurementEnabledTag, MeasurementTraceEnabledTag), StaticModeOperations.FetchAcpSpectrum, new PowerUnitsChecker(AttributeTag.LTEACPAbsolutePowerMeasurement.ToString()));
        }

        private static IDriverAttribute CreateAbsolutePowerAttribute()
        {
            // This is the array variant of the spectrum attribute. Its selectors come from
            // AcpTraceSelectorStringsBuilder, which receives the carrier, subblock and all three
            // offset-count tags.
            return AttributeFactory.CreateFloatSpectrumArrayAttribute(AttributeAccess.ReadOnly, UpdateBehavior.Stale, 0, SelectorString, true, "ACP Absolute Power Trace", AttributeTag.LTEACPAbsolutePowerTrace.ToString(), string.Empty, new MeasurementTraceStateChecker(MeasurementEnabledTag, MeasurementTraceEnabledTag), new AcpTraceSelectorStringsBuilder(NumberOfCarriersTag, NumberOfSubblocksTag, NumberOfEUTRAOffsetsTag, NumberOfUTRAOffsetsTag, NumberOfGSMOffsetsTag, SubblockSelectorString, SubblockSpecifier, CarrierSpecifier, OffsetSpecifier), StaticModeOperations.FetchAbsolutePowerTrace, new PowerUnitsChecker(AttributeTag.LTEACPAbsolutePowerMeasurement.ToString()));
        }

        /// <summary>
        /// Builds a new two-element list on each call: the measurement-enabled attribute first,
        /// then the trace-enabled attribute.
        /// </summary>
        private static IEnumerable<IDriverAttribute> CreateAttributesDeterminingTraceAvailability(IEnumerable<IDriverAttribute> modeAttributes)
        {
            return new List<IDriverAttribute>
            {
                AttributeUtility.GetAttributeFromTag(modeAttributes, MeasurementEnabledTag),
                AttributeUtility.GetAttributeFromTag(modeAttributes, MeasurementTraceEnabledTag)
            };
        }
    }
}
