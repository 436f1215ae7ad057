/*
 * Builds the LTE ACP measurement's attribute tree as nested repeated collections: a top-level
 * subblock collection sized by a settable count, and inside each subblock instance a fixed set of
 * per-subblock attributes plus a carrier collection and an offset collection. Each collection
 * pairs a count attribute with an index attribute and a callback that receives the collection and
 * an index and returns the group for that instance. Subblock-level attributes address the driver
 * with a selector built from signal 0 and the subblock index. Carrier and offset attributes
 * instead extend their parent collection's index attribute with their own index.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    /// <summary>
    /// Used to create the LTE ACP measurement's RepeatedAttributeCollections.
    /// </summary>
    internal static class MeasurementRepeatedAttributesCollections
    {
        /// <summary>
        /// These folder names group attributes for display; the offset count is filed under
        /// SubblockFolder even though the offset index sits under OffsetFolder.
        /// </summary>
        private const string SubblockFolder = "Subblock Configurations";
        private const string CarrierFolder = "Carrier Configurations";
        private const string OffsetFolder = "Offset Configurations";

        /// <summary>
        /// Creates a new collection of RepeatedAttributesCollections to be included in the Measurement.
        /// </summary>
        /// <returns>The Collection of RepeatedAttributesCollections.</returns>
        public static IEnumerable<IRepeatedAttributesCollection> CreateRepeatedAttributesCollections()
        {
            List<IRepeatedAttributesCollection> repeatedAttributesCollections = new List<IRepeatedAttributesCollection>();

            // This count sizes the subblock collection. It is settable and defaults to 1, and its
            // range of 1 to int.MaxValue means a signal keeps at least one subblock. It is created
            // as a coercible integer with a custom get.
            IRFmxAttribute numberOfSubblocks = AttributeFactory.CreateIntegerCoercibleAttribute(
                access: AttributeAccessBehavior.Settable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3145763,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 } },
                requiresInstalledPersonality: true,
                isInvalidatedBySelfCalibration: false,
                name: "Number of Subblocks",
                tag: AttributeTag.NumberOfSubblocks.ToString(),
                folderUnlocalized: SubblockFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: 1,
                unitsChecker: new DefaultMetricUnitsChecker(Units.None),
                range: new Range(1, int.MaxValue),
                usesCustomGetValue: true);

            // This index attribute goes with the subblock count. It has id 0, needs no installed
            // personality, is read-only in monitor mode and updates after commit. Its enum text
            // lookup holds only the entry 0 when it is created.
            IDriverAttribute subblockIndex = AttributeFactory.CreateEnumAttribute<long>(
                access: AttributeAccessBehavior.MonitorModeReadOnly,
                updateBehavior: UpdateBehavior.UpdateAfterCommit,
                id: 0,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 } },
                requiresInstalledPersonality: false,
                isInvalidatedBySelfCalibration: false,
                name: "Subblock Index",
                tag: AttributeTag.SubblockMeasIndex.ToString(),
                folderUnlocalized: SubblockFolder,
                stateChecker: new DefaultStateChecker(),
                enumTextLookup: new Dictionary<long, string>() { { 0, "0" } },
                defaultValue: 0,
                usesCustomGetValue: true,
                usesCustomSetValue: false);

            // CreateSubblockInstance is passed as a method group, so instance groups are not built
            // here. The factory calls it with this collection and an index, and each call in turn
            // creates that subblock's carrier and offset collections.
            repeatedAttributesCollections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(numberOfSubblocks, subblockIndex, CreateSubblockInstance));

            // The list holds exactly one top-level collection, for subblocks.
            return repeatedAttributesCollections;
        }

        /// <summary>
        /// Creates a new RepeatedAttributeGroup to represent each instance of the subblock IRepeatedAttributesCollection.
        /// </summary>
        /// <param name="parent">The parent Collection of the instance.</param>
        /// <param name="index">The index of this instance in the Collection.</param>
        /// <returns>The RepeatedAttributeGroup representing this instance of the Collection.</returns>
        public static IRepeatedAttributeGroup CreateSubblockInstance(IRepeatedAttributesCollection parent, int index)
        {
            // The index is written into each attribute's selector. For example, index 2 gives {
            // "LTESignal": 0, "LTEsubblock": 2 }.
            List<IDriverAttribute> instanceAttributes = CreateSubblockAttributes(index);
            // Carrier and offset collections are nested here, so each subblock instance owns one
            // of each. Their count and index attributes are built from this same subblock index.
            List<IRepeatedAttributesCollection> instanceCollections = CreateSubblockRepeatedAttributesCollections(parent, index);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(instanceAttributes, instanceCollections);
        }

        /// <summary>
        /// Creates a new RepeatedAttributeGroup to represent each instance of the carrier IRepeatedAttributesCollection.
        /// </summary>
        /// <param name="parent">The parent Collection of the instance.</param>
        /// <param name="index">The index of this instance in the Collection.</param>
        /// <returns>The RepeatedAttributeGroup representing this instance of the Collection.</returns>
        public static IRepeatedAttributeGroup CreateCarrierInstance(IRepeatedAttributesCollection parent, int index)
        {
            // Unlike subblock attributes, the carrier selector comes from the parent collection's
            // index attribute through AppendSelectorString, which adds an "LTEcarrier" entry with
            // this index. This addresses the carrier within the subblock its parent belongs to.
            List<IDriverAttribute> instanceAttributes = CreateCarrierAttributes(parent.IndexAttribute, index);
            // Carriers are a leaf level: the empty list, with capacity 0, gives instances no
            // nested collections.
            List<IRepeatedAttributesCollection> instanceCollections = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(instanceAttributes, instanceCollections);
        }

        /// <summary>
        /// Creates a new RepeatedAttributeGroup to represent each instance of the Offset IRepeatedAttributesCollection.
        /// </summary>
        /// <param name="parent">The parent Collection of the instance.</param>
        /// <param name="index">The index of this instance in the Collection.</param>
        /// <returns>The RepeatedAttributeGroup representing this instance of the Collection.</returns>
        public static IRepeatedAttributeGroup CreateOffsetInstance(IRepeatedAttributesCollection parent, int index)
        {
            // This follows the carrier pattern, but appends an "LTEoffset" entry to the selector
            // taken from the parent's index attribute.
            List<IDriverAttribute> instanceAttributes = CreateOffsetAttributes(parent.IndexAttribute, index);
            // Offsets are leaves too, with no nested collections.
            List<IRepeatedAttributesCollection> instanceCollections = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(instanceAttributes, instanceCollections);
        }

        /// <summary>
        /// Builds the per-subblock attributes in this order: integration bandwidth, UTRA offset
        /// count, EUTRA offset count and GSM offset count.
        /// </summary>
        private static List<IDriverAttribute> CreateSubblockAttributes(int index)
        {
            // One state checker instance is shared by this subblock's EUTRA and GSM count
            // attributes, so both are judged by the same checker.
            AcpNumberOfOffsetsEnabledStateChecker numOffsetsStateChecker = new AcpNumberOfOffsetsEnabledStateChecker();
            List<IDriverAttribute> attributes = new List<IDriverAttribute>();

            // This value is Gettable and uses ReadOnlyStateChecker, so users cannot set it. Its
            // range is unbounded, it defaults to 0.0 Hz, and it is shown in engineering notation
            // with 6 digits.
            IDriverAttribute subblockIntegrationBandwidth = AttributeFactory.CreateDoubleAttribute(
                access: AttributeAccessBehavior.Gettable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3149887,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEsubblock", index } },
                isInvalidatedBySelfCalibration: false,
                shouldResetToSplitFilterDefaults: true,
                name: "Subblock Integration Bandwidth",
                tag: AttributeTag.SubblockIntegrationBandwidth.ToString(),
                folderUnlocalized: SubblockFolder,
                stateChecker: new ReadOnlyStateChecker(),
                defaultValue: 0.0,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                digits: 6,
                formattingMode: DoubleFormattingMode.SciENG,
                requiresInstalledPersonality: true);
            attributes.Add(subblockIntegrationBandwidth);
                        
            // The UTRA offset count is a dedicated attribute type built from the subblock index
            // alone, unlike the factory-built EUTRA and GSM counts below.
            IDriverAttribute numberOfUtraOffsets = new NumberOfUTRAOffsetsAttribute(index);
            attributes.Add(numberOfUtraOffsets);

            // This settable per-subblock count defaults to 1. Its lower bound of 0 lets a subblock
            // have no EUTRA offsets, whereas subblock and carrier counts start at 1. Its id is one
            // of the ids that the offset count in CreateOffsetRepeatedAttributesGroup is built
            // from.
            IDriverAttribute numberOfEUTRAOffsets = AttributeFactory.CreateIntegerAttribute(
                access: AttributeAccessBehavior.Settable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3149883,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEsubblock", index } },
                requiresInstalledPersonality: true,
                isInvalidatedBySelfCalibration: false,
                name: "Number of EUTRA Offsets",
                tag: AttributeTag.NumberOfEutraOffsets.ToString(),
                folderUnlocalized: SubblockFolder,
                stateChecker: numOffsetsStateChecker,
                defaultValue: 1,
                unitsChecker: new DefaultMetricUnitsChecker(Units.None),
                rangeChecker: new DefaultIntegerRangeChecker(0, int.MaxValue));
            attributes.Add(numberOfEUTRAOffsets);

            // Mirrors the EUTRA count, and its id also appears in the offset count's id array, so
            // changing either id here needs the matching change there.
            IDriverAttribute numberOfGsmOffsets = AttributeFactory.CreateIntegerAttribute(
                access: AttributeAccessBehavior.Settable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3149890,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEsubblock", index } },
                requiresInstalledPersonality: true,
                isInvalidatedBySelfCalibration: false,
                name: "Number of GSM Offsets",
                tag: AttributeTag.NumberOfGsmOffsets.ToString(),
                folderUnlocalized: SubblockFolder,
                stateChecker: numOffsetsStateChecker,
                defaultValue: 1,
                unitsChecker: new DefaultMetricUnitsChecker(Units.None),
                rangeChecker: new DefaultIntegerRangeChecker(0, int.MaxValue));
            attributes.Add(numberOfGsmOffsets);

            return attributes;
        }

        /// <summary>
        /// Returns one attribute per carrier instance; parentIndexAttribute supplies the subblock
        /// part of the selector.
        /// </summary>
        private static List<IDriverAttribute> CreateCarrierAttributes(IDriverAttribute parentIndexAttribute, int index)
        {
            List<IDriverAttribute> attributes = new List<IDriverAttribute>();

            // Defaults to 9e6 Hz with a range of 1.0 Hz to double.MaxValue, and is read-only like
            // the subblock bandwidth.
            IDriverAttribute integrationBandwidth = AttributeFactory.CreateDoubleAttribute(
                access: AttributeAccessBehavior.Gettable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3149829,
                channelDimensionLookup: AttributeUtility.AppendSelectorString(parentIndexAttribute, "LTEcarrier", index),
                isInvalidatedBySelfCalibration: false,
                shouldResetToSplitFilterDefaults: true,
                name: "CC Integration Bandwidth",
                tag: AttributeTag.CarrierIntegrationBandwidth.ToString(),
                folderUnlocalized: CarrierFolder,
                stateChecker: new ReadOnlyStateChecker(),
                defaultValue: 9e6,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(1.0, double.MaxValue),
                digits: 6,
                formattingMode: DoubleFormattingMode.SciENG,
                requiresInstalledPersonality: true);
            attributes.Add(integrationBandwidth);

            return attributes;
        }

        /// <summary>
        /// Returns the frequency and integration bandwidth of one offset, both addressed by the
        /// same appended "LTEoffset" selector.
        /// </summary>
        private static List<IDriverAttribute> CreateOffsetAttributes(IDriverAttribute parentIndexAttribute, int index)
        {
            List<IDriverAttribute> attributes = new List<IDriverAttribute>();

            // Defaults to 1e7 Hz with no range limit, so negative values pass the range check. It
            // is formatted by FrequencyFormatter instead of a digits and formatting-mode pair.
            IDriverAttribute frequency = AttributeFactory.CreateDoubleAttribute(
                access: AttributeAccessBehavior.Gettable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3149834,
                channelDimensionLookup: AttributeUtility.AppendSelectorString(parentIndexAttribute, "LTEoffset", index),
                isInvalidatedBySelfCalibration: false,
                shouldResetToSplitFilterDefaults: true,
                name: "Frequency",
                tag: AttributeTag.OffsetFrequency.ToString(),
                folderUnlocalized: OffsetFolder,
                stateChecker: new ReadOnlyStateChecker(),
                defaultValue: 1e7,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                formatter: new FrequencyFormatter(),
                requiresInstalledPersonality: true);
            attributes.Add(frequency);

            // Defaults to 9e6 Hz with a lower bound of 1.0 Hz and an upper bound of positive
            // infinity, whereas the carrier bandwidth caps at double.MaxValue.
            IDriverAttribute integrationBandwidth = AttributeFactory.CreateDoubleAttribute(
                access: AttributeAccessBehavior.Gettable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3149838,
                channelDimensionLookup: AttributeUtility.AppendSelectorString(parentIndexAttribute, "LTEoffset", index),
                isInvalidatedBySelfCalibration: false,
                shouldResetToSplitFilterDefaults: true,
                name: "Integration Bandwidth",
                tag: AttributeTag.OffsetIntegrationBandwidth.ToString(),
                folderUnlocalized: OffsetFolder,
                stateChecker: new ReadOnlyStateChecker(),
                defaultValue: 9e6,
                unitsChecker: new DefaultMetricUnitsChecker(Units.Hertz),
                rangeChecker: new DefaultDoubleRangeChecker(1.0, double.PositiveInfinity),
                digits: 6,
                formattingMode: DoubleFormattingMode.SciENG,
                requiresInstalledPersonality: true);
            attributes.Add(integrationBandwidth);

            return attributes;
        }

        /// <summary>
        /// Each helper returns a one-element list, so the result holds two collections, with
        /// carriers before offsets.
        /// </summary>
        private static List<IRepeatedAttributesCollection> CreateSubblockRepeatedAttributesCollections(IRepeatedAttributesCollection parent, int index)
        {
            List<IRepeatedAttributesCollection> collections = new List<IRepeatedAttributesCollection>();
            collections.AddRange(CreateCarrierRepeatedAttributesGroup(index));
            collections.AddRange(CreateOffsetRepeatedAttributesGroup(index));
            return collections;
        }

        // Carrier
        private static List<IRepeatedAttributesCollection> CreateCarrierRepeatedAttributesGroup(int index)
        {
            // Builds the carrier collection for one subblock. Its count and index use a fixed
            // selector of signal 0 and this subblock index, not one derived from a parent index
            // attribute.
            List<IRepeatedAttributesCollection> instanceCollections = new List<IRepeatedAttributesCollection>();

            // This settable count of component carriers in the subblock defaults to 1. Its range
            // of 1 to int.MaxValue keeps at least one carrier per subblock.
            IRFmxAttribute numberOfCarriers = AttributeFactory.CreateIntegerCoercibleAttribute(
                access: AttributeAccessBehavior.Settable,
                updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                id: 3145743,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEsubblock", index } },
                requiresInstalledPersonality: true,
                isInvalidatedBySelfCalibration: false,
                name: "Number of Component Carriers",
                tag: AttributeTag.NumberOfCarriers.ToString(),
                folderUnlocalized: CarrierFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: 1,
                unitsChecker: new DefaultMetricUnitsChecker(Units.None),
                range: new Range(1, int.MaxValue),
                usesCustomGetValue: true);

            // The carrier index has the same shape as the subblock index: id 0, read-only in
            // monitor mode, and an enum lookup holding only 0 when created.
            IDriverAttribute carrierIndex = AttributeFactory.CreateEnumAttribute<long>(
                access: AttributeAccessBehavior.MonitorModeReadOnly,
                updateBehavior: UpdateBehavior.UpdateAfterCommit,
                id: 0,
                channelDimensionLookup: new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEsubblock", index } },
                requiresInstalledPersonality: false,
                isInvalidatedBySelfCalibration: false,
                name: "Component Carrier Index",
                tag: AttributeTag.CarrierIndex.ToString(),
                folderUnlocalized: CarrierFolder,
                stateChecker: new DefaultStateChecker(),
                enumTextLookup: new Dictionary<long, string>() { { 0, "0" } },
                defaultValue: 0,
                usesCustomGetValue: true,
                usesCustomSetValue: false);

            // CreateCarrierInstance receives this collection as its parent, so each carrier's
            // selector is derived from carrierIndex.
            instanceCollections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(numberOfCarriers, carrierIndex, CreateCarrierInstance));

            return instanceCollections;
        }

        // Offset
        private static List<IRepeatedAttributesCollection> CreateOffsetRepeatedAttributesGroup(int index)
        {
            List<IRepeatedAttributesCollection> instanceCollections = new List<IRepeatedAttributesCollection>();
            // The same dictionary instance is passed to both the offset count and the offset
            // index, so the two address the same subblock.
            Dictionary<string, int> subblockSelector = new Dictionary<string, int>() { { "LTESignal", 0 }, { "LTEsubblock", index } };

            // The offset count is Gettable rather than settable; it is built from the three listed
            // ids. Two of them, 3149883 and 3149890, are the EUTRA and GSM counts created in
            // CreateSubblockAttributes, so the number of offset instances depends on those
            // per-type counts. It defaults to 1.
            IDriverAttribute numberOfOffsets = AttributeFactory.CreateCumulativeIntegerAttribute(
                    access: AttributeAccessBehavior.Gettable,
                    updateBehavior: UpdateBehavior.DoNotUpdateAfterCommit,
                    ids: new int[]
                        {
                        3149883,
                        3149882,
                        3149890,
                        },
                    channelDimensionLookup: subblockSelector,
                    isInvalidatedBySelfCalibration: false,
                    name: "Number of Offsets",
                    tag: AttributeTag.NumberOfOffsets.ToString(),
                    folderUnlocalized: SubblockFolder,
                    stateChecker: new DefaultStateChecker(),
                    defaultValue: 1);

            // The offset index has the same shape as the subblock and carrier indexes, but is
            // filed under OffsetFolder.
            IDriverAttribute offsetIndex = AttributeFactory.CreateEnumAttribute<long>(
                access: AttributeAccessBehavior.MonitorModeReadOnly,
                updateBehavior: UpdateBehavior.UpdateAfterCommit,
                id: 0,
                channelDimensionLookup: subblockSelector,
                requiresInstalledPersonality: false,
                isInvalidatedBySelfCalibration: false,
                name: "Offset Index",
                tag: AttributeTag.OffsetIndex.ToString(),
                folderUnlocalized: OffsetFolder,
                stateChecker: new DefaultStateChecker(),
                enumTextLookup: new Dictionary<long, string>() { { 0, "0" } },
                defaultValue: 0,
                usesCustomGetValue: true,
                usesCustomSetValue: false);

            // CreateOffsetInstance receives this collection, whose index attribute seeds each
            // offset's selector.
            instanceCollections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(numberOfOffsets, offsetIndex, CreateOffsetInstance));

            return instanceCollections;
        }
    }
}
