// Stand-in for the host application's measurement framework, which cannot be had here: the
// attribute kinds and their rules (state, units, range, display), the repeated collections and
// the results formatter base. Written from the plug-in's calls; only the members it calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    /// <summary>Whether the host may write an attribute.</summary>
    public enum AttributeAccess { ReadWrite, ReadOnly }

    /// <summary>Whether the host may write an attribute; MonitorModeReadOnly is writable here.</summary>
    public enum AttributeAccessBehavior { Settable, Gettable, MonitorModeReadOnly }

    /// <summary>When the host refreshes an attribute; this stand-in does not use it.</summary>
    public enum UpdateBehavior { Global, DoNotUpdateAfterCommit, UpdateAfterCommit, Reconfigure, Read, Stale }

    /// <summary>How the host shows an attribute.</summary>
    public enum AttributeState { Enabled, Disabled, ReadOnly, Hidden }

    /// <summary>Units of a value.</summary>
    public enum Units { None = 0, Unitless = 0, Hertz = 12, Seconds = 20, Percentage = 30, DecibelsUnitless = 53 }

    /// <summary>How a double is written.</summary>
    public enum DoubleFormattingMode { NormalAdaptiveFallBackToSN, FixedPoint, SciENG, SignificantDigits, DecimalPlaces }

    /// <summary>A setting or result that the host shows and edits.</summary>
    public interface IDriverAttribute
    {
        string Name { get; }
        string Tag { get; }
        string Folder { get; }
        object Value { get; }
        /// <summary>Keys and labels of an enum attribute; null for other kinds.</summary>
        IDictionary<long, string> Lookup { get; }
        AttributeState GetState(IReadOnlyDictionary<string, IDriverAttribute> attributes);
        string GetDisplayValue(IReadOnlyDictionary<string, IDriverAttribute> attributes);
        /// <summary>Takes a value typed by the user; throws with the reason when it is refused.</summary>
        void SetValue(string text);
    }

    /// <summary>Gives an attribute's state from the host's attributes, looked up by tag.</summary>
    public interface IStateChecker
    {
        AttributeState GetState(IReadOnlyDictionary<string, IDriverAttribute> attributes);
    }

    /// <summary>A state checker whose rule reads other attributes' values by tag.</summary>
    public abstract class StateChecker : IStateChecker
    {
        private readonly Func<Func<string, object>, AttributeState> rule;

        protected StateChecker(Func<Func<string, object>, AttributeState> rule)
        {
            this.rule = rule;
        }

        public AttributeState GetState(IReadOnlyDictionary<string, IDriverAttribute> attributes)
        {
            return rule(tag => attributes.TryGetValue(tag, out IDriverAttribute attribute) ? attribute.Value : null);
        }

        protected static AttributeState EnabledWhen(bool condition)
        {
            return condition ? AttributeState.Enabled : AttributeState.Disabled;
        }
    }

    /// <summary>Always enabled.</summary>
    public class DefaultStateChecker : StateChecker
    {
        public DefaultStateChecker() : base(value => AttributeState.Enabled) { }
    }

    /// <summary>Always read-only.</summary>
    public class ReadOnlyStateChecker : StateChecker
    {
        public ReadOnlyStateChecker() : base(value => AttributeState.ReadOnly) { }
    }

    /// <summary>Enabled when the analyzer supports noise compensation, which the stand-in session does.</summary>
    public class NoiseCompensationStateChecker : StateChecker
    {
        public NoiseCompensationStateChecker() : base(value => AttributeState.Enabled) { }
    }

    /// <summary>RBW is enabled while its auto switch is off.</summary>
    public class RBWStateChecker : StateChecker
    {
        public RBWStateChecker(string autoRbwTag) : base(value => EnabledWhen(false.Equals(value(autoRbwTag)))) { }
    }

    /// <summary>Sweep time is enabled while its auto switch is off.</summary>
    public class SweepTimeStateChecker : StateChecker
    {
        public SweepTimeStateChecker(string autoSweepTimeTag) : base(value => EnabledWhen(false.Equals(value(autoSweepTimeTag)))) { }
    }

    /// <summary>Enabled while the measurement method is 1 (Dynamic Range).</summary>
    public class IFOutputPowerOffsetAutoStateChecker : StateChecker
    {
        public IFOutputPowerOffsetAutoStateChecker(string methodTag) : base(value => EnabledWhen(1L.Equals(value(methodTag)))) { }
    }

    /// <summary>Enabled while the measurement method is 1 (Dynamic Range) and the auto switch is off.</summary>
    public class IFOutputPowerOffsetStateChecker : StateChecker
    {
        public IFOutputPowerOffsetStateChecker(string methodTag, string autoTag)
            : base(value => EnabledWhen(1L.Equals(value(methodTag)) && false.Equals(value(autoTag)))) { }
    }

    /// <summary>Enabled while the measurement method is 2 (Sequential FFT).</summary>
    public class SequentialFFTSizeStateChecker : StateChecker
    {
        public SequentialFFTSizeStateChecker(string methodTag) : base(value => EnabledWhen(2L.Equals(value(methodTag)))) { }
    }

    /// <summary>A result is hidden while its measurement is not enabled.</summary>
    public class MeasurementResultStateChecker : StateChecker
    {
        public MeasurementResultStateChecker(string measurementEnabledTag)
            : base(value => false.Equals(value(measurementEnabledTag)) ? AttributeState.Hidden : AttributeState.Enabled) { }
    }

    /// <summary>A trace is available while its measurement and its traces are enabled.</summary>
    public class MeasurementTraceStateChecker : StateChecker
    {
        public MeasurementTraceStateChecker(string measurementEnabledTag, string traceEnabledTag)
            : base(value => EnabledWhen(true.Equals(value(measurementEnabledTag)) && true.Equals(value(traceEnabledTag)))) { }
    }

    /// <summary>Gives the unit label of an attribute's value.</summary>
    public interface IUnitsChecker
    {
        string GetUnits(IReadOnlyDictionary<string, IDriverAttribute> attributes);
    }

    /// <summary>A fixed unit.</summary>
    public class DefaultMetricUnitsChecker : IUnitsChecker
    {
        private static readonly Dictionary<Units, string> Labels = new Dictionary<Units, string>
        {
            { Units.Hertz, "Hz" }, { Units.Seconds, "s" }, { Units.Percentage, "%" }, { Units.DecibelsUnitless, "dB" }
        };

        private readonly Units units;

        public DefaultMetricUnitsChecker(Units units)
        {
            this.units = units;
        }

        public string GetUnits(IReadOnlyDictionary<string, IDriverAttribute> attributes)
        {
            return Labels.TryGetValue(units, out string label) ? label : string.Empty;
        }
    }

    /// <summary>The unit is the shown value of the power units attribute of the tag given.</summary>
    public class PowerUnitsChecker : IUnitsChecker
    {
        private readonly string powerUnitsTag;

        public PowerUnitsChecker(string powerUnitsTag)
        {
            this.powerUnitsTag = powerUnitsTag;
        }

        public string GetUnits(IReadOnlyDictionary<string, IDriverAttribute> attributes)
        {
            return attributes.TryGetValue(powerUnitsTag, out IDriverAttribute powerUnits) ? powerUnits.GetDisplayValue(attributes) : string.Empty;
        }
    }

    /// <summary>Rejects a value outside [Minimum, Maximum].</summary>
    public class DefaultDoubleRangeChecker
    {
        public DefaultDoubleRangeChecker(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; }
        public double Maximum { get; }

        /// <summary>Returns the value to take, or throws with the reason it is refused.</summary>
        public virtual double Check(double value)
        {
            if (value >= Minimum && value <= Maximum)
            {
                return value;
            }
            throw new ArgumentOutOfRangeException(null, string.Format(CultureInfo.InvariantCulture, "{0} is outside the range [{1}, {2}]", value, Minimum, Maximum));
        }
    }

    /// <summary>Rejects an integer outside [Minimum, Maximum].</summary>
    public class DefaultIntegerRangeChecker : DefaultDoubleRangeChecker
    {
        public DefaultIntegerRangeChecker(int minimum, int maximum) : base(minimum, maximum) { }
    }

    /// <summary>The range of a coercible integer: a value outside it is clamped into it.</summary>
    public class Range : DefaultDoubleRangeChecker
    {
        public Range(long minimum, long maximum) : base(minimum, maximum) { }

        public override double Check(double value)
        {
            return Math.Clamp(value, Minimum, Maximum);
        }
    }

    /// <summary>Writes a double with its unit: digits in the mode given, SciENG with a metric prefix.</summary>
    public class DoubleFormatter
    {
        private static readonly string[] Prefixes = { "p", "n", "µ", "m", "", "k", "M", "G", "T" };
        private readonly int digits;
        private readonly DoubleFormattingMode mode;

        public DoubleFormatter(int digits, DoubleFormattingMode mode)
        {
            this.digits = digits;
            this.mode = mode;
        }

        public string Format(double value, string units)
        {
            string prefix = string.Empty;
            if (mode == DoubleFormattingMode.SciENG && value != 0 && double.IsFinite(value))
            {
                int thousands = Math.Clamp((int)Math.Floor(Math.Log10(Math.Abs(value)) / 3), -4, 4);
                value /= Math.Pow(1000, thousands);
                prefix = Prefixes[thousands + 4];
            }
            bool scientific = mode == DoubleFormattingMode.NormalAdaptiveFallBackToSN && value != 0 && (Math.Abs(value) >= 1e6 || Math.Abs(value) < 1e-3);
            string format = (mode == DoubleFormattingMode.SciENG || mode == DoubleFormattingMode.SignificantDigits ? "G" : scientific ? "E" : "F") + digits;
            return (value.ToString(format, CultureInfo.InvariantCulture) + " " + prefix + units).TrimEnd();
        }
    }

    /// <summary>A frequency with a metric prefix: 30000 Hz is "30 kHz".</summary>
    public class FrequencyFormatter : DoubleFormatter
    {
        public FrequencyFormatter() : base(6, DoubleFormattingMode.SciENG) { }
    }

    /// <summary>A time with a metric prefix: 0.001 s is "1 ms".</summary>
    public class SecondsFormatter : DoubleFormatter
    {
        public SecondsFormatter() : base(6, DoubleFormattingMode.SciENG) { }
    }

    /// <summary>A percentage: "0 %".</summary>
    public class PercentageFormatter : DoubleFormatter
    {
        public PercentageFormatter() : base(6, DoubleFormattingMode.SignificantDigits) { }
    }

    /// <summary>A repeated collection: a count, an index that picks the shown instance, and the instances.</summary>
    public interface IRepeatedAttributesCollection
    {
        IDriverAttribute CountAttribute { get; }
        IDriverAttribute IndexAttribute { get; }
        /// <summary>As many instances as the count says; those that remain after a change are kept.</summary>
        IReadOnlyList<IRepeatedAttributeGroup> Instances { get; }
        /// <summary>The instance the index picks, or null when there is none.</summary>
        IRepeatedAttributeGroup ShownInstance { get; }
    }

    /// <summary>One instance of a repeated collection.</summary>
    public interface IRepeatedAttributeGroup
    {
        IReadOnlyList<IDriverAttribute> Attributes { get; }
        IReadOnlyList<IRepeatedAttributesCollection> Collections { get; }
    }

    /// <summary>Makes repeated collections.</summary>
    public static class RepeatedAttributesCollectionFactory
    {
        public static IRepeatedAttributesCollection CreateRepeatedAttributesCollection(IDriverAttribute countAttribute, IDriverAttribute indexAttribute, Func<IRepeatedAttributesCollection, int, IRepeatedAttributeGroup> createInstance)
        {
            return new RepeatedAttributesCollection(countAttribute, indexAttribute, createInstance);
        }

        private sealed class RepeatedAttributesCollection : IRepeatedAttributesCollection
        {
            private readonly List<IRepeatedAttributeGroup> instances = new List<IRepeatedAttributeGroup>();
            private readonly Func<IRepeatedAttributesCollection, int, IRepeatedAttributeGroup> createInstance;

            public RepeatedAttributesCollection(IDriverAttribute countAttribute, IDriverAttribute indexAttribute, Func<IRepeatedAttributesCollection, int, IRepeatedAttributeGroup> createInstance)
            {
                CountAttribute = countAttribute;
                IndexAttribute = indexAttribute;
                this.createInstance = createInstance;
            }

            public IDriverAttribute CountAttribute { get; }
            public IDriverAttribute IndexAttribute { get; }

            public IReadOnlyList<IRepeatedAttributeGroup> Instances
            {
                get
                {
                    int count = Math.Max(0, Convert.ToInt32(CountAttribute.Value));
                    if (instances.Count == count && IndexAttribute.Lookup.Count == count)
                    {
                        return instances;
                    }
                    if (instances.Count > count)
                    {
                        instances.RemoveRange(count, instances.Count - count);
                    }
                    while (instances.Count < count)
                    {
                        instances.Add(createInstance(this, instances.Count));
                    }
                    IndexAttribute.Lookup.Clear();
                    for (int index = 0; index < count; index++)
                    {
                        IndexAttribute.Lookup[index] = index.ToString(CultureInfo.InvariantCulture);
                    }
                    return instances;
                }
            }

            public IRepeatedAttributeGroup ShownInstance
            {
                get
                {
                    int index = Convert.ToInt32(IndexAttribute.Value);
                    return index < Instances.Count ? instances[index] : null;
                }
            }
        }
    }

    /// <summary>Makes the instances of repeated collections.</summary>
    public static class RepeatedAttributeGroupFactory
    {
        public static IRepeatedAttributeGroup CreateRepeatedAttributeGroup(List<IDriverAttribute> attributes, List<IRepeatedAttributesCollection> collections)
        {
            return new RepeatedAttributeGroup(attributes, collections);
        }

        private sealed record RepeatedAttributeGroup(IReadOnlyList<IDriverAttribute> Attributes, IReadOnlyList<IRepeatedAttributesCollection> Collections) : IRepeatedAttributeGroup;
    }

    /// <summary>Sequence helpers.</summary>
    public static class EnumerableHelper
    {
        public static IEnumerable<T> ToEnumerable<T>(T item)
        {
            return new[] { item };
        }
    }

    /// <summary>Lays out a folder of repeated results as subgroups of columns.</summary>
    public abstract class BaseMeasurementResultsFormatter
    {
        /// <summary>The subgroups of a results folder; none for a folder shown plainly.</summary>
        public abstract IEnumerable<string> GetRepeatedAttributesSubgrouping(string groupIdentifier);

        /// <summary>The columns of a subgroup: the tag of the result shown and its header.</summary>
        public abstract IEnumerable<Tuple<string, string>> GetAttributeIdentifierAndDisplayNamePairListForSubGroup(string subGroupIdentifier);
    }
}
