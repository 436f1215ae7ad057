/*
 * Checks the rules the measurement's settings keep, each test against a fresh Host. It covers
 * which settings are enabled, disabled or hidden for given values of others, how zero or
 * out-of-lookup values are coerced or refused, which value only the analyzer may set, and that
 * settings do not share an id at a selector. Settings are changed through Host.Apply with display
 * strings, and states are read from the attributes that Host.Shown returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LteAcpExample;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Xunit;

namespace LteAcp.Tests
{
    /// <summary>
    /// The rules the jobs rest on: active rules, coercion, lookups, read-only values and ids.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// xUnit creates the class anew for each case, so settings applied in one theory row never
        /// carry over to the next.
        /// </summary>
        private readonly Host host = new Host();

        /// <summary>
        /// Each row gives a setting, its expected state, and the Name=Value settings to apply
        /// first. For example, Far IF Output Power Offset is expected to be enabled once both
        /// Measurement Method=Dynamic Range and IF Output Power Offset Auto=False are applied,
        /// while Near IF Output Power Offset stays disabled with either one alone.
        /// </summary>
        [Theory]
        [InlineData("RBW", AttributeState.Disabled)]
        [InlineData("RBW", AttributeState.Enabled, "Auto RBW=False")]
        [InlineData("Sweep Time", AttributeState.Disabled)]
        [InlineData("Sweep Time", AttributeState.Enabled, "Auto Sweep Time=False")]
        [InlineData("IF Output Power Offset Auto", AttributeState.Disabled)]
        [InlineData("IF Output Power Offset Auto", AttributeState.Enabled, "Measurement Method=Dynamic Range")]
        [InlineData("Near IF Output Power Offset", AttributeState.Disabled, "Measurement Method=Dynamic Range")]
        [InlineData("Near IF Output Power Offset", AttributeState.Disabled, "IF Output Power Offset Auto=False")]
        [InlineData("Far IF Output Power Offset", AttributeState.Enabled, "Measurement Method=Dynamic Range", "IF Output Power Offset Auto=False")]
        [InlineData("Sequential FFT Size", AttributeState.Disabled, "Measurement Method=Dynamic Range")]
        [InlineData("Sequential FFT Size", AttributeState.Enabled, "Measurement Method=Sequential FFT")]
        [InlineData("Number of EUTRA Offsets", AttributeState.Enabled)]
        [InlineData("Number of EUTRA Offsets", AttributeState.Disabled, "Configurable Number of Offsets Enabled=False")]
        [InlineData("Number of UTRA Offsets", AttributeState.Disabled, "Configurable Number of Offsets Enabled=False")]
        [InlineData("Number of GSM Offsets", AttributeState.Disabled, "Configurable Number of Offsets Enabled=False")]
        public void SettingsAreActiveByTheirRules(string name, AttributeState expected, params string[] settings)
        {
            // Splitting on '=' gives the name and then the value. The settings are applied in row
            // order, so later ones apply on top of earlier ones.
            foreach (string[] setting in settings.Select(setting => setting.Split('=')))
            {
                host.Apply(setting[0], setting[1]);
            }
            Dictionary<string, IDriverAttribute> attributes = host.Shown().Attributes;
            Assert.Equal(expected, attributes.Values.Single(attribute => attribute.Name == name).GetState(attributes));
        }

        [Fact]
        public void WhileAcpIsOffResultsAreHiddenAndTheTraceUnavailable()
        {
            // With ACP off, the results and the index of the result subblocks must be hidden. The
            // trace, whose availability needs every attribute that determines it to be true, must
            // report unavailable.
            host.Apply("ACP", "False");
            Dictionary<string, IDriverAttribute> attributes = host.Shown().Attributes;

            Assert.Equal(AttributeState.Hidden, host.Measurement.Results.Single().GetState(attributes));
            Assert.Equal(AttributeState.Hidden, host.Measurement.ResultsCollections.Single().IndexAttribute.GetState(attributes));
            Assert.False(host.Traces.Single().IsAvailable);
        }

        [Fact]
        public void ZeroSubblocksAreCoercedToOne()
        {
            // Zero is coerced rather than refused: the count reads 1 and exactly one subblock
            // instance exists.
            host.Apply("Number of Subblocks", "0");

            IRepeatedAttributesCollection subblocks = host.Measurement.RepeatedAttributesCollections.Single();
            Assert.Equal(1L, subblocks.CountAttribute.Value);
            Assert.Single(subblocks.Instances);
        }

        [Fact]
        public void ValuesOutsideTheLookupAreRejected()
        {
            // Lookup values are checked: Measurement Method 3 and Subblock Index 1 are refused
            // with ArgumentException at the starting subblock count, and after the refusal
            // Measurement Method still reads 0.
            Assert.Throws<ArgumentException>(() => host.Apply("Measurement Method", "3"));
            Assert.Throws<ArgumentException>(() => host.Apply("Subblock Index", "1"));
            Assert.Equal(0L, host.Shown().Attributes.Values.Single(attribute => attribute.Name == "Measurement Method").Value);
        }

        [Fact]
        public void FftOverlapRefusesAValueAndTakesTheAnalyzers()
        {
            // FFT Overlap cannot be set through Apply and throws InvalidOperationException, yet a
            // replayed analyzer value brought back by Read sets it to 50.
            Assert.Throws<InvalidOperationException>(() => host.Apply("FFT Overlap", "50"));

            host.Session.Replay(new[] { "LTESignal0 3149894 50" });
            host.Read();
            Assert.Equal(50.0, host.Shown().Attributes.Values.Single(attribute => attribute.Name == "FFT Overlap").Value);
        }

        [Fact]
        public void EverySettingHasAnIdOfItsOwnAtItsSelector()
        {
            // Two subblocks place the settings at more than one subblock selector. Visit collects
            // every setting, including those in repeated collections. Only settings with a single
            // nonzero id are checked, and each (selector, id) pair must belong to exactly one
            // setting.
            host.Apply("Number of Subblocks", "2");
            List<IRFmxAttribute> settings = new List<IRFmxAttribute>();
            Host.Visit(host.Measurement.Attributes, host.Measurement.RepeatedAttributesCollections, settings.Add);

            IEnumerable<IRFmxAttribute> singleIdSettings = settings.Where(setting => setting.Ids.Count == 1 && setting.Ids[0] != 0);
            Assert.All(singleIdSettings.GroupBy(setting => (setting.SelectorString, setting.Ids[0])), group => Assert.Single(group));
        }
    }
}
