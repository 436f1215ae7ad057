// Stand-in for the host framework's analyzer-driver attributes, which cannot be had here: one
// attribute class for every kind, the factory the plug-in builds them with (one overload per
// call form, with the parameter names its calls use) and the selector helpers. Written from the
// plug-in's calls; only the members it calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Range = NationalInstruments.InstrumentFramework.RFSigAn.Range;

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    /// <summary>An attribute that stands for values of the analyzer: its ids at its selector.</summary>
    public interface IRFmxAttribute : IDriverAttribute
    {
        /// <summary>The analyzer's ids; 0 for an index attribute, several for a cumulative count.</summary>
        IReadOnlyList<int> Ids { get; }
        Dictionary<string, int> Selector { get; }
        string SelectorString { get; }
        /// <summary>Writes a settable attribute's value into the analyzer.</summary>
        void Commit(AnalyzerSession session);
        /// <summary>Takes the analyzer's value (the sum of its ids) for an attribute that is not settable.</summary>
        void Read(AnalyzerSession session);
    }

    /// <summary>
    /// Every kind of attribute: the kind follows the default value (bool, long, double, or an enum
    /// with its lookup); a trace attribute carries its fetch.
    /// </summary>
    public class RFmxAttribute : IRFmxAttribute
    {
        private readonly bool isSettable;
        private readonly IStateChecker stateChecker;
        private readonly IUnitsChecker unitsChecker;
        private readonly DefaultDoubleRangeChecker rangeChecker;
        private readonly DoubleFormatter formatter;

        public RFmxAttribute(bool isSettable, int[] ids, Dictionary<string, int> selector, string name, string tag, string folder, IStateChecker stateChecker, object defaultValue, IUnitsChecker unitsChecker = null, DefaultDoubleRangeChecker rangeChecker = null, DoubleFormatter formatter = null, IDictionary<long, string> lookup = null)
        {
            this.isSettable = isSettable;
            Ids = ids;
            Selector = selector;
            Name = name;
            Tag = tag;
            Folder = folder;
            this.stateChecker = stateChecker;
            Value = defaultValue is int number ? (long)number : defaultValue;
            this.unitsChecker = unitsChecker;
            this.rangeChecker = rangeChecker;
            this.formatter = formatter;
            Lookup = lookup;
        }

        public IReadOnlyList<int> Ids { get; }
        public Dictionary<string, int> Selector { get; }
        public string SelectorString => AttributeUtility.ToSelectorString(Selector);
        public string Name { get; }
        public string Tag { get; }
        public string Folder { get; }
        public object Value { get; private set; }
        public IDictionary<long, string> Lookup { get; }
        public FetchTraceDelegate Fetch { get; init; }
        public AcpTraceSelectorStringsBuilder SelectorStringsBuilder { get; init; }

        public AttributeState GetState(IReadOnlyDictionary<string, IDriverAttribute> attributes)
        {
            return stateChecker.GetState(attributes);
        }

        public string GetDisplayValue(IReadOnlyDictionary<string, IDriverAttribute> attributes)
        {
            string units = unitsChecker?.GetUnits(attributes) ?? string.Empty;
            if (Value is double number)
            {
                return formatter.Format(number, units);
            }
            if (Lookup != null && Lookup.TryGetValue((long)Value, out string label))
            {
                return label;
            }
            return (Convert.ToString(Value, CultureInfo.InvariantCulture) + " " + units).TrimEnd();
        }

        public void SetValue(string text)
        {
            if (!isSettable)
            {
                throw new InvalidOperationException($"{Name} is read-only");
            }
            Value = Parse(text);
        }

        public void Commit(AnalyzerSession session)
        {
            if (isSettable && Ids[0] != 0)
            {
                session.SetValue(SelectorString, Ids[0], Convert.ToDouble(Value, CultureInfo.InvariantCulture));
            }
        }

        public void Read(AnalyzerSession session)
        {
            if (isSettable || Ids[0] == 0)
            {
                return;
            }
            double?[] readings = Ids.Select(id => session.GetValue(SelectorString, id)).Where(reading => reading.HasValue).ToArray();
            if (readings.Length > 0)
            {
                double sum = readings.Sum().Value;
                Value = Value switch { bool => sum != 0, long => (long)sum, _ => (object)sum };
            }
        }

        private object Parse(string text)
        {
            if (Lookup != null)
            {
                foreach (KeyValuePair<long, string> entry in Lookup)
                {
                    if (entry.Value == text || entry.Key.ToString(CultureInfo.InvariantCulture) == text)
                    {
                        return entry.Key;
                    }
                }
                throw new ArgumentException($"{text} is not one of: {string.Join(", ", Lookup.Values)}");
            }
            if (Value is bool)
            {
                return bool.TryParse(text, out bool flag) ? flag : throw new ArgumentException($"{text} is not True or False");
            }
            NumberStyles style = Value is long ? NumberStyles.Integer : NumberStyles.Float;
            if (!double.TryParse(text, style, CultureInfo.InvariantCulture, out double number))
            {
                throw new ArgumentException($"{text} is not {(Value is long ? "an integer" : "a number")}");
            }
            number = rangeChecker.Check(number);
            return Value is long ? (object)(long)number : number;
        }
    }

    /// <summary>Fetches a trace from the analyzer at a selector string.</summary>
    public delegate float[] FetchTraceDelegate(AnalyzerSession session, string selectorString);

    /// <summary>Makes the attributes; the tag is the tag argument, or displayDescription where there is none.</summary>
    public static class AttributeFactory
    {
        public static IRFmxAttribute CreateMeasurementEnabledAttribute(AttributeAccess access, UpdateBehavior updateBehavior, string measurementEnabledAttributeIdentifier, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string tag, string displayFolder, IStateChecker stateChecker, bool defaultValue)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, tag, displayFolder, stateChecker, defaultValue);
        }

        public static IRFmxAttribute CreateBooleanEnumAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string tag, string displayFolder, IStateChecker stateChecker, bool defaultValue, bool requiresInstalledPersonality)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, tag, displayFolder, stateChecker, defaultValue);
        }

        public static IRFmxAttribute CreateBooleanAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string tag, string displayFolder, IStateChecker stateChecker, bool defaultValue, bool requiresInstalledPersonality)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, tag, displayFolder, stateChecker, defaultValue);
        }

        public static IRFmxAttribute CreateEnumAttribute<T>(AttributeAccess access, UpdateBehavior previousInstancesDependency, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string displayDescription, string displayFolder, IStateChecker stateChecker, Dictionary<T, string> enumeration, T defaultValue, bool isParameterized, bool queryRange)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, displayDescription, displayFolder, stateChecker, Convert.ToInt64(defaultValue), lookup: ToLookup(enumeration));
        }

        public static IRFmxAttribute CreateEnumAttribute<T>(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool requiresInstalledPersonality, bool isInvalidatedBySelfCalibration, string name, string tag, string folderUnlocalized, IStateChecker stateChecker, Dictionary<T, string> enumTextLookup, T defaultValue, bool usesCustomGetValue, bool usesCustomSetValue)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, name, tag, folderUnlocalized, stateChecker, Convert.ToInt64(defaultValue), lookup: ToLookup(enumTextLookup));
        }

        public static IRFmxAttribute CreateDoubleAttribute(AttributeAccess access, UpdateBehavior previousInstancesDependency, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string displayDescription, string displayFolder, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, DefaultDoubleRangeChecker rangeChecker, DoubleFormatter formatter, bool shouldQueryValueRange)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, displayDescription, displayFolder, stateChecker, defaultValue, unitsChecker, rangeChecker, formatter);
        }

        public static IRFmxAttribute CreateDoubleAttribute(AttributeAccess access, UpdateBehavior previousInstancesDependency, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string displayDescription, string displayFolder, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, DefaultDoubleRangeChecker rangeChecker, int defaultSignificantDigits, DoubleFormattingMode formattingMode, bool shouldQueryValueRange)
        {
            return CreateDoubleAttribute(access, previousInstancesDependency, id, channelDimensionLookup, isSelectorStringRequired, isResettable, displayName, displayDescription, displayFolder, stateChecker, defaultValue, unitsChecker, rangeChecker, new DoubleFormatter(defaultSignificantDigits, formattingMode), shouldQueryValueRange);
        }

        public static IRFmxAttribute CreateDoubleAttribute(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool isInvalidatedBySelfCalibration, bool shouldResetToSplitFilterDefaults, string name, string tag, string folderUnlocalized, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, DefaultDoubleRangeChecker rangeChecker, DoubleFormatter formatter, bool requiresInstalledPersonality)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, name, tag, folderUnlocalized, stateChecker, defaultValue, unitsChecker, rangeChecker, formatter);
        }

        public static IRFmxAttribute CreateDoubleAttribute(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool isInvalidatedBySelfCalibration, bool shouldResetToSplitFilterDefaults, string name, string tag, string folderUnlocalized, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, DefaultDoubleRangeChecker rangeChecker, int digits, DoubleFormattingMode formattingMode, bool requiresInstalledPersonality)
        {
            return CreateDoubleAttribute(access, updateBehavior, id, channelDimensionLookup, isInvalidatedBySelfCalibration, shouldResetToSplitFilterDefaults, name, tag, folderUnlocalized, stateChecker, defaultValue, unitsChecker, rangeChecker, new DoubleFormatter(digits, formattingMode), requiresInstalledPersonality);
        }

        public static IRFmxAttribute CreateIntegerAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string tag, string displayFolder, IStateChecker stateChecker, int defaultValue, IUnitsChecker unitsChecker, DefaultIntegerRangeChecker rangeChecker, bool requiresInstalledPersonality)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, tag, displayFolder, stateChecker, defaultValue, unitsChecker, rangeChecker);
        }

        public static IRFmxAttribute CreateIntegerAttribute(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool requiresInstalledPersonality, bool isInvalidatedBySelfCalibration, string name, string tag, string folderUnlocalized, IStateChecker stateChecker, int defaultValue, IUnitsChecker unitsChecker, DefaultIntegerRangeChecker rangeChecker)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, name, tag, folderUnlocalized, stateChecker, defaultValue, unitsChecker, rangeChecker);
        }

        public static IRFmxAttribute CreateIntegerCoercibleAttribute(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool requiresInstalledPersonality, bool isInvalidatedBySelfCalibration, string name, string tag, string folderUnlocalized, IStateChecker stateChecker, int defaultValue, IUnitsChecker unitsChecker, Range range, bool usesCustomGetValue)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, name, tag, folderUnlocalized, stateChecker, defaultValue, unitsChecker, range);
        }

        public static IRFmxAttribute CreateIntegerCoercibleAttribute(AttributeAccess access, UpdateBehavior previousInstancesDependency, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, bool isResettable, string displayName, string displayDescription, string displayFolder, IStateChecker stateChecker, int defaultValue, IUnitsChecker unitsChecker, Range valueRange, bool shouldQueryValueRange)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, displayDescription, displayFolder, stateChecker, defaultValue, unitsChecker, valueRange);
        }

        public static IRFmxAttribute CreateCumulativeIntegerAttribute(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int[] ids, Dictionary<string, int> channelDimensionLookup, bool isInvalidatedBySelfCalibration, string name, string tag, string folderUnlocalized, IStateChecker stateChecker, int defaultValue)
        {
            return new RFmxAttribute(IsSettable(access), ids, channelDimensionLookup, name, tag, folderUnlocalized, stateChecker, defaultValue);
        }

        public static IRFmxAttribute CreateCumulativeIntegerAttribute(AttributeAccess access, UpdateBehavior previousInstancesDependency, int[] ids, Dictionary<string, int> channelDimensionLookup, bool isResettableAttribute, string displayName, string displayDescription, string displayFolder, IStateChecker stateChecker, int defaultValue)
        {
            return new RFmxAttribute(IsSettable(access), ids, channelDimensionLookup, displayName, displayDescription, displayFolder, stateChecker, defaultValue);
        }

        public static IRFmxAttribute CreateFloatSpectrumAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, string displayName, string tag, string displayFolder, IStateChecker stateChecker, FetchTraceDelegate fetch, IUnitsChecker unitsChecker)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, tag, displayFolder, stateChecker, null, unitsChecker) { Fetch = fetch };
        }

        public static IRFmxAttribute CreateFloatSpectrumArrayAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int id, Dictionary<string, int> channelDimensionLookup, bool isSelectorStringRequired, string displayName, string tag, string displayFolder, IStateChecker stateChecker, AcpTraceSelectorStringsBuilder selectorStringsBuilder, FetchTraceDelegate fetch, IUnitsChecker unitsChecker)
        {
            return new RFmxAttribute(IsSettable(access), new[] { id }, channelDimensionLookup, displayName, tag, displayFolder, stateChecker, null, unitsChecker) { Fetch = fetch, SelectorStringsBuilder = selectorStringsBuilder };
        }

        private static bool IsSettable(AttributeAccess access)
        {
            return access == AttributeAccess.ReadWrite;
        }

        private static bool IsSettable(AttributeAccessBehavior access)
        {
            return access != AttributeAccessBehavior.Gettable;
        }

        private static IDictionary<long, string> ToLookup<T>(Dictionary<T, string> enumeration)
        {
            return enumeration.ToDictionary(entry => Convert.ToInt64(entry.Key), entry => entry.Value);
        }
    }

    /// <summary>Finds attributes by tag and builds selectors.</summary>
    public static class AttributeUtility
    {
        /// <summary>The attribute of the tag, or null when there is none.</summary>
        public static IDriverAttribute GetAttributeFromTag(IEnumerable<IDriverAttribute> attributes, string tag)
        {
            return attributes.FirstOrDefault(attribute => attribute.Tag == tag);
        }

        /// <summary>The parent index attribute's selector with the specifier and index added.</summary>
        public static Dictionary<string, int> AppendSelectorString(IDriverAttribute parentIndexAttribute, string specifier, int index)
        {
            return new Dictionary<string, int>(((IRFmxAttribute)parentIndexAttribute).Selector) { { specifier, index } };
        }

        public static Dictionary<string, int> RemoveSpecifierFromSelectorStringDictionary(this Dictionary<string, int> selector, string specifier)
        {
            return selector.Where(entry => entry.Key != specifier).ToDictionary(entry => entry.Key, entry => entry.Value);
        }

        /// <summary>Specifier and index, in order, joined by "/": "LTESignal0/LTEResult0".</summary>
        public static string ToSelectorString(IEnumerable<KeyValuePair<string, int>> selector)
        {
            return string.Join("/", selector.Select(entry => entry.Key + entry.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// Builds the selector strings of the ACP absolute power traces: one per carrier and per offset
    /// of each subblock, counted by the count attributes of the tags given.
    /// </summary>
    public class AcpTraceSelectorStringsBuilder
    {
        private readonly string numberOfCarriersTag;
        private readonly string numberOfSubblocksTag;
        private readonly string[] numberOfOffsetsTags;
        private readonly Dictionary<string, int> subblockSelectorString;
        private readonly string subblockSpecifier;
        private readonly string carrierSpecifier;
        private readonly string offsetSpecifier;

        public AcpTraceSelectorStringsBuilder(string numberOfCarriersTag, string numberOfSubblocksTag, string numberOfEutraOffsetsTag, string numberOfUtraOffsetsTag, string numberOfGsmOffsetsTag, Dictionary<string, int> subblockSelectorString, string subblockSpecifier, string carrierSpecifier, string offsetSpecifier)
        {
            this.numberOfCarriersTag = numberOfCarriersTag;
            this.numberOfSubblocksTag = numberOfSubblocksTag;
            numberOfOffsetsTags = new[] { numberOfEutraOffsetsTag, numberOfUtraOffsetsTag, numberOfGsmOffsetsTag };
            this.subblockSelectorString = subblockSelectorString;
            this.subblockSpecifier = subblockSpecifier;
            this.carrierSpecifier = carrierSpecifier;
            this.offsetSpecifier = offsetSpecifier;
        }

        public IEnumerable<string> Build(IEnumerable<IRepeatedAttributesCollection> repeatedAttributesCollections)
        {
            IRepeatedAttributesCollection subblocks = repeatedAttributesCollections.First(collection => collection.CountAttribute.Tag == numberOfSubblocksTag);
            for (int subblock = 0; subblock < subblocks.Instances.Count; subblock++)
            {
                IRepeatedAttributeGroup instance = subblocks.Instances[subblock];
                Dictionary<string, int> selector = new Dictionary<string, int>(subblockSelectorString) { [subblockSpecifier] = subblock };
                int carriers = Count(instance.Collections.Select(collection => collection.CountAttribute), numberOfCarriersTag);
                int offsets = numberOfOffsetsTags.Sum(tag => Count(instance.Attributes, tag));
                for (int carrier = 0; carrier < carriers; carrier++)
                {
                    yield return AttributeUtility.ToSelectorString(selector.Append(new KeyValuePair<string, int>(carrierSpecifier, carrier)));
                }
                for (int offset = 0; offset < offsets; offset++)
                {
                    yield return AttributeUtility.ToSelectorString(selector.Append(new KeyValuePair<string, int>(offsetSpecifier, offset)));
                }
            }
        }

        private static int Count(IEnumerable<IDriverAttribute> attributes, string tag)
        {
            return Convert.ToInt32(AttributeUtility.GetAttributeFromTag(attributes, tag)?.Value ?? 0);
        }
    }
}
