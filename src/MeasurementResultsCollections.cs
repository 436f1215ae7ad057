/*
 * Builds, in code, the schema of the read-only LTE ACP result attributes as a three-level tree of
 * repeated collections. At the root is one subblock collection. Under each subblock instance sit a
 * component-carrier collection and an offset collection, whose instances hold only leaf
 * attributes. Each collection is made from a count attribute, an index attribute and a callback
 * with the (collection, index) shape. CreateResultsCollections is the entry point, and
 * CreateSubblockResultsInstance, CreateComponentCarrierResultsInstance and
 * CreateOffsetResultsInstance each build the group for one index. The subblock index reaches the
 * carrier and offset results through the selectors of their collections' index attributes rather
 * than as a direct argument.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    /// <summary>
    /// Defines measurement result collections used by an LTE ACP measurement.
    /// </summary>
    internal static class MeasurementResultsCollections
    {
        /// <summary>
        /// Computed once from the AcpMeasurementEnabled tag; a ToString result cannot be a const,
        /// hence static readonly. Every MeasurementResultStateChecker built in this class receives
        /// this same tag, so all results checked that way are tied to the one measurement-enabled
        /// attribute.
        /// </summary>
        private static readonly string MeasurementEnabledTag = AttributeTag.AcpMeasurementEnabled.ToString();
        /// <summary>
        /// Public, unlike the other folder names, so code outside this class can use the same
        /// folder string; it holds the eight per-offset results and the Offset Index attribute.
        /// </summary>
        public const string OffsetMeasurementFolder = "Offset";
        /// <summary>
        /// Display folder for the subblock count, subblock index and the three subblock results,
        /// and also for the Number of Offsets count.
        /// </summary>
        private const string SubblockFolder = "Subblock";
        /// <summary>
        /// Display folder for the component carrier count, the carrier index and the four
        /// per-carrier results.
        /// </summary>
        private const string CarrierFolder = "Carrier";

        /// <summary>
        /// Creates or retrieves the collection containing RepeatedAttributesCollection objects that define 
        /// the schema of LTE ACP attributes.
        /// </summary>
        /// <returns>The LTE ACP result collections.</returns>
        public static IEnumerable<IRepeatedAttributesCollection> CreateResultsCollections()
        {
            // A fresh list on each call, so every call yields new attribute objects; it ends up
            // holding exactly one collection, the root subblock collection.
            List<IRepeatedAttributesCollection> repeatedAttributesCollections = new List<IRepeatedAttributesCollection>();
            // The root collection pairs a count read at selector {LTESignal: 0} with an index
            // attribute at {LTESignal: 0, LTEResult: 0}. The count is limited to 1 through
            // int.MaxValue and defaults to 1. The index starts with a single enumeration entry 0,
            // defaults to 0, does not query its range and, unlike the count, does not require a
            // selector string. CreateSubblockResultsInstance is handed over as the callback that
            // builds the group for a given subblock index.
            repeatedAttributesCollections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                AttributeFactory.CreateIntegerCoercibleAttribute(
                    AttributeAccess.ReadOnly,
                    previousInstancesDependency: UpdateBehavior.Reconfigure,
                    (int)RFmxLTEAttribute.ResultSubblockCountAcp,
                    new Dictionary<string, int> { { "LTESignal", 0 } },
                    isSelectorStringRequired: true,
                    isResettable: true,
                    displayName: "Number of Subblocks",
                    displayDescription: AttributeTag.LTEACPNumberOfSubblocksResult.ToString(),
                    displayFolder: SubblockFolder,
                    stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                    defaultValue: 1,
                    unitsChecker: new DefaultMetricUnitsChecker(Units.None),
                    valueRange: new Range(1L, int.MaxValue),
                    shouldQueryValueRange: true),
                AttributeFactory.CreateEnumAttribute<long>(
                    AttributeAccess.ReadOnly,
                    UpdateBehavior.Read,
                    0,
                    new Dictionary<string, int> { { "LTESignal", 0 }, { "LTEResult", 0 } },
                    isSelectorStringRequired: false,
                    isResettable: true,
                    displayName: "Subblock Index",
                    displayDescription: AttributeTag.LTEACPSubblockIndexResult.ToString(),
                    displayFolder: SubblockFolder,
                    stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                    enumeration: new Dictionary<long, string> { { 0, "0" } },
                    defaultValue: 0,
                    isParameterized: true,
                    queryRange: false),
                    CreateSubblockResultsInstance));
            // Exposed as IEnumerable, so callers only enumerate it; its single element is the
            // subblock collection.
            return repeatedAttributesCollections;
        }

        /// <summary>
        /// Creates a repeated attribute group instance which represents the subblock repeated capability schema.
        /// </summary>
        /// <param name="parent">The repeated attribute collection that this instance belongs to, which is the Subblock repeated collection.</param>
        /// <param name="index">The Subblock repeated attribute index.</param>
        /// <returns>The Subblock repeated capability attribute instance.</returns>
        public static IRepeatedAttributeGroup CreateSubblockResultsInstance(IRepeatedAttributesCollection parent, int index)
        {
            // The subblock's own three results (frequency, integration bandwidth, power), each
            // bound to this subblock index through its selector dictionary.
            List<IDriverAttribute> repeatedAttributes = CreateSubblockResultsAttributes(index);
            // The nested carrier and offset collections for this subblock; index is written into
            // their count and index selectors here, which is how the subblock number travels down
            // to the leaf results.
            List<IRepeatedAttributesCollection> repeatedCollections = CreateSubblockResultsCollections(parent, index);
            // Joins the three leaf attributes and the two nested collections into the group for
            // this subblock.
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(repeatedAttributes, repeatedCollections);
        }

        /// <summary>
        /// Creates a repeated attribute group instance which represents the component carrier repeated capability schema.
        /// </summary>
        /// <param name="parent">The repeated attribute collection that this instance belongs to, which is the component carrier repeated collection.</param>
        /// <param name="index">The component carrier repeated attribute index.</param>
        /// <returns>The component carrier repeated attribute instance.</returns>
        public static IRepeatedAttributeGroup CreateComponentCarrierResultsInstance(IRepeatedAttributesCollection parent, int index)
        {
            // The selector base comes from parent.IndexAttribute; the carrier collection's index
            // attribute is built in CreateComponentCarrierResultsGroup with LTEsubblockResult set
            // to the subblock index, so appending the carrier selector to it names both subblock
            // and carrier. For subblock 1 and carrier 2, the base {LTESignal: 0, LTEResult: 0,
            // LTEsubblockResult: 1} gets the carrier selector with 2 appended.
            List<IDriverAttribute> repeatedAttributes = CreateComponentCarrierResults(parent.IndexAttribute, index);

            // Carriers are a leaf level with no nested collections, so an empty list with capacity
            // 0 is passed.
            List<IRepeatedAttributesCollection> repeatedCollections = new List<IRepeatedAttributesCollection>(0);
            // The resulting group holds only the four carrier results.
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(repeatedAttributes, repeatedCollections);
        }

        /// <summary>
        /// Creates a repeated attribute group instance which represents the Offset repeated capability schema.
        /// </summary>
        /// <param name="parent">The repeated attribute collection that this instance belongs to, which is the Offset repeated collection.</param>
        /// <param name="index">The Offset repeated attribute index.</param>
        /// <returns>The Offset repeated capability attribute instance.</returns>
        public static IRepeatedAttributeGroup CreateOffsetResultsInstance(IRepeatedAttributesCollection parent, int index)
        {
            // Same pattern as the carrier case: selectors start from the offset collection's index
            // attribute, which carries the subblock index, and the offset result selector with
            // this offset index is appended.
            List<IDriverAttribute> repeatedAttributes = CreateOffsetResults(parent.IndexAttribute, index);

            // Offsets are also a leaf level, so the group gets an empty collection list.
            List<IRepeatedAttributesCollection> repeatedCollections = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(repeatedAttributes, repeatedCollections);
        }

        /// <summary>
        /// Creates the attributes for a given Subblock instance in the Subblock repeated capability.
        /// </summary>
        /// <param name="index">The Subblock repeated attribute index.</param>
        /// <returns>The list of subblock attributes.</returns>
        private static List<IDriverAttribute> CreateSubblockResultsAttributes(int index)
        {
            // Built per call, so each subblock index gets its own attribute objects and selector
            // dictionaries.
            List<IDriverAttribute> repeatedAttributes = new List<IDriverAttribute>();
            // Subblock frequency uses the non-result selector form {LTESignal: 0, LTEsubblock:
            // index}, unlike the bandwidth and power below; for subblock 2 that is {LTESignal: 0,
            // LTEsubblock: 2}. The NaN default cannot be mistaken for a measured 0 Hz. The range
            // checker spans negative to positive infinity, so no value is bounded, and
            // FrequencyFormatter handles display instead of digit settings.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultSubblockFrequencyAcp,
                new Dictionary<string, int> { { "LTESignal", 0 }, { "LTEsubblock", index } },
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Frequency",
                displayDescription: AttributeTag.LTEACPSubblockFrequency.ToString(),
                displayFolder: SubblockFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                formatter: new FrequencyFormatter(),
                shouldQueryValueRange: true));
            // Result-form selector: LTEResult 0 plus LTEsubblockResult set to the subblock index,
            // e.g. {LTESignal: 0, LTEResult: 0, LTEsubblockResult: 2} for subblock 2. The value is
            // in Hz and shown with DefaultSignificantDigitsCount significant digits.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultSubblockIntegrationBandwidthAcp,
                new Dictionary<string, int> { { "LTESignal", 0 }, { "LTEResult", 0 }, { "LTEsubblockResult", index } },
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Integration Bandwidth",
                displayDescription: AttributeTag.LTEACPSubblockIntegrationBandwidth.ToString(),
                displayFolder: SubblockFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultSignificantDigitsCount,
                formattingMode: DoubleFormattingMode.SignificantDigits,
                shouldQueryValueRange: true));
            // The power unit checker is a PowerUnitsChecker tied to the LTEACPPowerUnits tag
            // rather than a fixed unit such as Units.Hertz. Formatting is by decimal places, with
            // LTEMxConstants.DefaultDecimalDigitsCount passed through the defaultSignificantDigits
            // parameter.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultSubblockAbsolutePowerAcp,
                new Dictionary<string, int> { { "LTESignal", 0 }, { "LTEResult", 0 }, { "LTEsubblockResult", index } },
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Power",
                displayDescription: AttributeTag.LTEACPSubblockPower.ToString(),
                displayFolder: SubblockFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new PowerUnitsChecker(AttributeTag.LTEACPPowerUnits.ToString()),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultDecimalDigitsCount,
                formattingMode: DoubleFormattingMode.DecimalPlaces,
                shouldQueryValueRange: true));
            // List order is frequency, integration bandwidth, power.
            return repeatedAttributes;
        }

        /// <summary>
        /// Creates the attributes for a given carrier instance in the repeated capability.
        /// </summary>
        /// <param name="index">The component carrier repeated attribute index.</param>
        /// <returns>The list of CC attributes.</returns>
        private static List<IDriverAttribute> CreateComponentCarrierResults(IDriverAttribute parentIndexAttribute, int index)
        {
            // parentIndexAttribute is the carrier collection's index attribute, and index is the
            // carrier number within the subblock.
            List<IDriverAttribute> repeatedAttributes = new List<IDriverAttribute>();
            // Unlike the other three carrier results, frequency appends LTECarrierSelector and
            // then strips the LTEMxConstants.ResultSpecifier entry from the dictionary. This is
            // the same result versus non-result split seen between subblock frequency and the
            // other subblock results. It also uses DefaultStateChecker instead of the
            // measurement-enabled checker, and FrequencyFormatter for display.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultComponentCarrierFrequencyAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTECarrierSelector, index).RemoveSpecifierFromSelectorStringDictionary(LTEMxConstants.ResultSpecifier),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Frequency",
                displayDescription: AttributeTag.LTEACPCarrierFrequency.ToString(),
                displayFolder: CarrierFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                formatter: new FrequencyFormatter(),
                shouldQueryValueRange: true));
            // Result-form carrier selector appended to the parent base; DefaultStateChecker, Hz
            // and significant-digit formatting, like the offset bandwidths.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultComponentCarrierIntegrationBandwidthAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTECarrierResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Integration Bandwidth",
                displayDescription: AttributeTag.LTEACPCarrierIntegrationBandwidth.ToString(),
                displayFolder: CarrierFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultSignificantDigitsCount,
                formattingMode: DoubleFormattingMode.SignificantDigits,
                shouldQueryValueRange: true));
            // Uses the measurement-enabled state checker and the power-unit checker tied to
            // LTEACPPowerUnits, matching subblock power.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultComponentCarrierAbsolutePowerAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTECarrierResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Absolute Power",
                displayDescription: AttributeTag.LTEACPCarrierAbsolutePower.ToString(),
                displayFolder: CarrierFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new PowerUnitsChecker(AttributeTag.LTEACPPowerUnits.ToString()),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultDecimalDigitsCount,
                formattingMode: DoubleFormattingMode.DecimalPlaces,
                shouldQueryValueRange: true));
            // Relative power is in unitless decibels via DefaultMetricUnitsChecker, so unlike
            // absolute power it is not tied to the power-units tag.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultComponentCarrierRelativePowerAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTECarrierResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Relative Power",
                displayDescription: AttributeTag.LTEACPCarrierRelativePower.ToString(),
                displayFolder: CarrierFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.DecibelsUnitless),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultDecimalDigitsCount,
                formattingMode: DoubleFormattingMode.DecimalPlaces,
                shouldQueryValueRange: true));
            // Four carrier results, in the order frequency, integration bandwidth, absolute power,
            // relative power.
            return repeatedAttributes;
        }

        /// <summary>
        /// Creates the attributes for a given offset instance in the repeated capability.
        /// </summary>
        /// <param name="parentIndexAttribute">The parent collecion index attribute.</param>
        /// <param name="index">The index value.</param>
        private static List<IDriverAttribute> CreateOffsetResults(IDriverAttribute parentIndexAttribute, int index)
        {
            // Eight offset results follow, lower side first and then upper. Each side runs
            // frequency, integration bandwidth, absolute power, relative power. All eight share a
            // selector built from parentIndexAttribute, LTEOffsetResultSelector and index, so they
            // differ only by attribute ID and display settings.
            List<IDriverAttribute> repeatedAttributes = new List<IDriverAttribute>();
            // Offset frequencies and bandwidths on both sides use DefaultStateChecker and
            // significant-digit formatting, whereas subblock and carrier frequency use
            // FrequencyFormatter.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetLowerFrequencyAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Lower Offset Frequency",
                displayDescription: AttributeTag.LTEACPFreqLowerOffset.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultSignificantDigitsCount,
                formattingMode: DoubleFormattingMode.SignificantDigits,
                shouldQueryValueRange: true));
            // Lower-side integration bandwidth, in Hz.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetLowerIntegrationBandwidthAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Lower Offset Integration Bandwidth",
                displayDescription: AttributeTag.LTEACPIntegrationBandwidthLower.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultSignificantDigitsCount,
                formattingMode: DoubleFormattingMode.SignificantDigits,
                shouldQueryValueRange: true));
            // Offset absolute powers on both sides use the measurement-enabled checker, the
            // LTEACPPowerUnits-tied unit checker and decimal-place formatting.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetLowerAbsolutePowerAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Lower Offset Absolute Power",
                displayDescription: AttributeTag.LTEACPAbsolutePowerLower.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new PowerUnitsChecker(AttributeTag.LTEACPPowerUnits.ToString()),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultDecimalDigitsCount,
                formattingMode: DoubleFormattingMode.DecimalPlaces,
                shouldQueryValueRange: true));
            // Relative power in unitless decibels, not tied to the power-units tag.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetLowerRelativePowerAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Lower Offset Relative Power",
                displayDescription: AttributeTag.LTEACPRelativePowerLower.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.DecibelsUnitless),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultDecimalDigitsCount,
                formattingMode: DoubleFormattingMode.DecimalPlaces,
                shouldQueryValueRange: true));
            // The upper side mirrors the lower side attribute for attribute, so keep the two sides
            // in step when changing either.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetUpperFrequencyAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Upper Offset Frequency",
                displayDescription: AttributeTag.LTEACPFreqUpperOffset.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultSignificantDigitsCount,
                formattingMode: DoubleFormattingMode.SignificantDigits,
                shouldQueryValueRange: true));
            // Upper-side integration bandwidth, in Hz with significant digits.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetUpperIntegrationBandwidthAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Upper Offset Integration Bandwidth",
                displayDescription: AttributeTag.LTEACPIntegrationBandwidthUpper.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultSignificantDigitsCount,
                formattingMode: DoubleFormattingMode.SignificantDigits,
                shouldQueryValueRange: true));
            // Upper-side absolute power, same checkers as the lower side.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetUpperAbsolutePowerAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Upper Offset Absolute Power",
                displayDescription: AttributeTag.LTEACPAbsolutePowerUpper.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new PowerUnitsChecker(AttributeTag.LTEACPPowerUnits.ToString()),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultDecimalDigitsCount,
                formattingMode: DoubleFormattingMode.DecimalPlaces,
                shouldQueryValueRange: true));
            // Upper-side relative power in unitless decibels.
            repeatedAttributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                previousInstancesDependency: UpdateBehavior.Reconfigure,
                (int)RFmxLTEAttribute.ResultOffsetUpperRelativePowerAcp,
                AttributeUtility.AppendSelectorString(parentIndexAttribute, LTEMxConstants.LTEOffsetResultSelector, index),
                isSelectorStringRequired: true,
                isResettable: true,
                displayName: "Upper Offset Relative Power",
                displayDescription: AttributeTag.LTEACPRelativePowerUpper.ToString(),
                displayFolder: OffsetMeasurementFolder,
                stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                defaultValue: double.NaN,
                unitsChecker: new DefaultMetricUnitsChecker(Units.DecibelsUnitless),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                defaultSignificantDigits: LTEMxConstants.DefaultDecimalDigitsCount,
                formattingMode: DoubleFormattingMode.DecimalPlaces,
                shouldQueryValueRange: true));
            // Returns the eight offset results.
            return repeatedAttributes;
        }

        /// <summary>
        /// Creates the repeated capability collections of a given Subblock instance.
        /// </summary>
        private static List<IRepeatedAttributesCollection> CreateSubblockResultsCollections(IRepeatedAttributesCollection parent, int index)
        {
            // Fresh list whose order is the carrier collection first, then the offset collection.
            List<IRepeatedAttributesCollection> repeatedCollections = new List<IRepeatedAttributesCollection>();
            // Each helper returns a one-element list, hence AddRange rather than Add.
            repeatedCollections.AddRange(CreateComponentCarrierResultsGroup(parent, index));
            // The offset collection is appended after the carrier collection.
            repeatedCollections.AddRange(CreateOffsetResultsGroup(parent, index));
            return repeatedCollections;
        }

        /// <summary>
        /// Creates the Component carrier repeated capability collection.
        /// </summary>
        /// <param name="parent">The parent Subblock repeated collection.</param>
        /// <param name="index">The Subblock repeated attribute index.</param>
        /// <returns>The repeated CC collection.</returns>
        private static List<IRepeatedAttributesCollection> CreateComponentCarrierResultsGroup(IRepeatedAttributesCollection parent, int index)
        {
            // Holds exactly one collection, the carrier collection for this subblock.
            List<IRepeatedAttributesCollection> repeatedAttributesCollections = new List<IRepeatedAttributesCollection>();
            // The carrier count is read at the subblock's non-result selector {LTESignal: 0,
            // LTEsubblock: index}. The carrier index uses the result form {LTESignal: 0,
            // LTEResult: 0, LTEsubblockResult: index}, and CreateComponentCarrierResultsInstance
            // appends carrier selectors to that index attribute. For subblock 3, both selectors
            // carry 3. The count ranges from 1 to int.MaxValue with default 1, and the index
            // starts with the single entry 0L.
            repeatedAttributesCollections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                AttributeFactory.CreateIntegerCoercibleAttribute(
                    AttributeAccess.ReadOnly,
                    previousInstancesDependency: UpdateBehavior.Reconfigure,
                    (int)RFmxLTEAttribute.ResultComponentCarrierCountAcp,
                    new Dictionary<string, int> { { "LTESignal", 0 }, { "LTEsubblock", index } },
                    isSelectorStringRequired: true,
                    isResettable: true,
                    displayName: "Number of Component Carriers",
                    displayDescription: AttributeTag.LTEACPNumberOfCarriersResult.ToString(),
                    displayFolder: CarrierFolder,
                    stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                    defaultValue: 1,
                    unitsChecker: new DefaultMetricUnitsChecker(Units.None),
                    valueRange: new Range(1L, int.MaxValue),
                    shouldQueryValueRange: true),
                AttributeFactory.CreateEnumAttribute<long>(
                    AttributeAccess.ReadOnly,
                    UpdateBehavior.Read,
                    0,
                    new Dictionary<string, int> { { "LTESignal", 0 }, { "LTEResult", 0 }, { "LTEsubblockResult", index } },
                    isSelectorStringRequired: false,
                    isResettable: true,
                    displayName: "Component Carrier Index",
                    displayDescription: AttributeTag.LTEACPCarrierIndexResult.ToString(),
                    displayFolder: CarrierFolder,
                    stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                    enumeration: new Dictionary<long, string> { { 0L, "0" } },
                    defaultValue: 0L,
                    isParameterized: true,
                    queryRange: false),
                    CreateComponentCarrierResultsInstance));
            // Returns the one-element carrier collection list.
            return repeatedAttributesCollections;
        }

        /// <summary>
        /// Creates the Offset repeated capability collection.
        /// </summary>
        /// <param name="parent">The parent Subblock repeated collection.</param>
        /// <param name="index">The Subblock repeated attribute index</param>
        /// <returns>The repeated Offset collection.</returns>
        private static List<IRepeatedAttributesCollection> CreateOffsetResultsGroup(IRepeatedAttributesCollection parent, int index)
        {
            // Holds exactly one collection, the offset collection for this subblock.
            List<IRepeatedAttributesCollection> repeatedAttributesCollections = new List<IRepeatedAttributesCollection>();
            // Selector for the offset count only; the offset index attribute below builds its own
            // result-form dictionary.
            Dictionary<string, int> selectorStringItems = new Dictionary<string, int>
            {
                { "LTESignal", 0 },
                { "LTEsubblock", index }
            };
            // The offset count is a cumulative integer attribute built from three IDs (lower
            // count, upper count, total count) rather than one. Unlike the carrier count, it has
            // no explicit value range or units checker and uses DefaultStateChecker, with default
            // 1. It sits in the Subblock folder while Offset Index sits in the Offset folder.
            // CreateOffsetResultsInstance appends offset selectors to the index attribute's
            // result-form selector.
            repeatedAttributesCollections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                AttributeFactory.CreateCumulativeIntegerAttribute(
                    AttributeAccess.ReadOnly,
                    UpdateBehavior.Reconfigure,
                    new int[]
                    {
                        (int)RFmxLTEAttribute.ResultOffsetLowerCountAcp,
                        (int)RFmxLTEAttribute.ResultOffsetUpperCountAcp,
                        (int)RFmxLTEAttribute.ResultTotalOffsetCountAcp
                    },
                    selectorStringItems,
                    isResettableAttribute: true,
                    displayName: "Number of Offsets",
                    displayDescription: AttributeTag.LTEACPNumberOfOffsetsResult.ToString(),
                    displayFolder: SubblockFolder,
                    stateChecker: new DefaultStateChecker(),
                    defaultValue: 1),
                AttributeFactory.CreateEnumAttribute<long>(
                    AttributeAccess.ReadOnly,
                    UpdateBehavior.Read,
                    0,
                    new Dictionary<string, int> { { "LTESignal", 0 }, { "LTEResult", 0 }, { "LTEsubblockResult", index } },
                    isSelectorStringRequired: false,
                    isResettable: true,
                    displayName: "Offset Index",
                    displayDescription: AttributeTag.LTEACPOffsetIndexResult.ToString(),
                    displayFolder: OffsetMeasurementFolder,
                    stateChecker: new MeasurementResultStateChecker(MeasurementEnabledTag),
                    enumeration: new Dictionary<long, string> { { 0, "0" } },
                    defaultValue: 0,
                    isParameterized: true,
                    queryRange: false),
                CreateOffsetResultsInstance));

            // Returns the one-element offset collection list.
            return repeatedAttributesCollections;
        }
    }
}
