/*
 * Drives each job of the LTE ACP measurement through a Host. Settings change with Apply and are
 * pushed with Commit, analyzer values are fed in with Session.Replay, and Read brings them back
 * into the measurement's attributes and repeated collections. The assertions then check displayed
 * values, how subblocks, carriers and offsets nest, the results-table columns, the trace fetch and
 * the settings panel layout. Tests that read results back follow the order Apply, Commit,
 * Session.Replay, Read, and skip the steps they do not need.
 */
using System.Collections.Generic;
using System.Linq;
using LteAcpExample;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Xunit;

namespace LteAcp.Tests
{
    /// <summary>
    /// One test per job, through Measurement as the example's host joins it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit creates a new JobTests instance for each test, so every test starts from a fresh
        /// Host with its default settings.
        /// </summary>
        private readonly Host host = new Host();

        [Fact]
        public void SettingsTakeGoodValuesAndRejectBadOnes()
        {
            // The starting RBW of 30000 is shown scaled to kHz, as 30 kHz.
            IDriverAttribute rbw = host.Shown().Attributes.Values.Single(attribute => attribute.Name == "RBW");
            Assert.Equal("30 kHz", rbw.GetDisplayValue(host.Shown().Attributes));

            // A value of 0.5 must be refused with an ArgumentException and must leave the stored
            // value at 30000, so a rejected Apply changes nothing.
            Assert.ThrowsAny<System.ArgumentException>(() => host.Apply("RBW", "0.5"));
            Assert.Equal(30000.0, rbw.Value);

            host.Apply("RBW", "100000");
            Assert.Equal("100 kHz", rbw.GetDisplayValue(host.Shown().Attributes));
        }

        [Fact]
        public void SubblockOffsetsNumberItsEutraUtraAndGsmCounts()
        {
            // Subblock Index 1 is accepted here only after the count is raised to 2, whereas
            // RuleTests shows index 1 rejected at the starting count.
            host.Apply("Number of Subblocks", "2");
            host.Apply("Subblock Index", "1");
            host.Apply("Number of EUTRA Offsets", "2");
            host.Apply("Number of GSM Offsets", "0");
            host.Commit();
            host.Read();

            // Offsets are the second collection in each subblock (Collections[1]). Both subblocks
            // are expected to hold three offsets, and the selector strings of subblock 1's
            // offsets, read from each offset's first attribute, are numbered 0 to 2 under
            // LTEsubblock1.
            IReadOnlyList<IRepeatedAttributeGroup> subblocks = host.Measurement.RepeatedAttributesCollections.Single().Instances;
            Assert.Equal(3, subblocks[0].Collections[1].Instances.Count);
            Assert.Equal(
                new[] { "LTESignal0/LTEsubblock1/LTEoffset0", "LTESignal0/LTEsubblock1/LTEoffset1", "LTESignal0/LTEsubblock1/LTEoffset2" },
                subblocks[1].Collections[1].Instances.Select(offset => ((IRFmxAttribute)offset.Attributes[0]).SelectorString));
        }

        [Fact]
        public void TotalAggregatedPowerIsReadInThePowerUnitsChosen()
        {
            // The single result reads NaN until a value is read back.
            IDriverAttribute power = host.Measurement.Results.Single();
            Assert.True(double.IsNaN((double)power.Value));

            // The chosen unit must reach the display: the replayed -12.5 is shown with two
            // decimals and the unit, as -12.50 dBm/Hz.
            host.Apply("Power Units", "dBm/Hz");
            host.Commit();
            host.Session.Replay(new[] { "LTESignal0/LTEResult0 3149858 -12.5" });
            host.Read();

            Assert.Equal("-12.50 dBm/Hz", power.GetDisplayValue(host.Shown().Attributes));
        }

        [Fact]
        public void ResultsLandInTheirSubblockCarrierAndOffset()
        {
            // Each replayed line gives a selector string, a second token and a value. Results sit
            // under LTEResult0, and the other lines sit directly under LTESignal0 or its subblocks
            // and carriers.
            host.Session.Replay(new[]
            {
                "LTESignal0 3149900 2",
                "LTESignal0/LTEsubblock1 3149901 2.1e9",
                "LTESignal0/LTEResult0/LTEsubblockResult1 3149903 -7",
                "LTESignal0/LTEsubblock1 3149904 2",
                "LTESignal0/LTEsubblockResult1/LTEcarrier1 3149905 2.11e9",
                "LTESignal0/LTEResult0/LTEsubblockResult1/LTEcarrierResult1 3149907 -9",
                "LTESignal0/LTEsubblock1 3149911 2",
                "LTESignal0/LTEResult0/LTEsubblockResult1/LTEoffsetResult1 3149918 -50",
            });
            host.Read();

            // Two subblocks are expected after Read. Any attribute that no replayed line reached
            // reads NaN, as subblock 0's third attribute and the gaps in subblock 1 and its
            // carrier 1 show.
            IReadOnlyList<IRepeatedAttributeGroup> subblocks = host.Measurement.ResultsCollections.Single().Instances;
            Assert.Equal(2, subblocks.Count);
            Assert.True(double.IsNaN((double)subblocks[0].Attributes[2].Value));
            Assert.Equal(new object[] { 2.1e9, double.NaN, -7.0 }, subblocks[1].Attributes.Select(attribute => attribute.Value));
            // Within a subblock, carriers are Collections[0] and offsets are Collections[1]. The
            // value replayed at LTEoffsetResult1 lands in the seventh attribute of offset 1.
            IRepeatedAttributeGroup carrier = subblocks[1].Collections[0].Instances[1];
            Assert.Equal(new object[] { 2.11e9, double.NaN, -9.0, double.NaN }, carrier.Attributes.Select(attribute => attribute.Value));
            IRepeatedAttributeGroup offset = subblocks[1].Collections[1].Instances[1];
            Assert.Equal(-50.0, offset.Attributes[6].Value);
        }

        [Fact]
        public void OffsetColumnsResolveToTheOffsetResults()
        {
            // Offsets are split into Lower and Upper subgroups. Flattening their columns in that
            // order and resolving each column tag against offset 0's attributes must give back
            // exactly those attributes in order, so each attribute has one column and no column
            // resolves to the wrong attribute.
            BaseMeasurementResultsFormatter formatter = host.Measurement.ResultsFormatter;
            IRepeatedAttributeGroup offset = host.Measurement.ResultsCollections.Single().Instances[0].Collections[1].Instances[0];

            Assert.Equal(new[] { "Lower", "Upper" }, formatter.GetRepeatedAttributesSubgrouping("Offset"));
            IEnumerable<System.Tuple<string, string>> columns = formatter.GetRepeatedAttributesSubgrouping("Offset").SelectMany(formatter.GetAttributeIdentifierAndDisplayNamePairListForSubGroup);
            Assert.Equal(offset.Attributes, columns.Select(column => AttributeUtility.GetAttributeFromTag(offset.Attributes, column.Item1)));
        }

        [Fact]
        public void TraceFetchesTheSpectrumAndOneAbsolutePowerTracePerCarrierAndOffset()
        {
            // The host is expected to offer one trace. The expected keys show that, with EUTRA
            // offsets raised to 2, the builder yields carrier 0 and then offsets 0 to 3 of
            // subblock 0.
            ITrace trace = host.Traces.Single();
            host.Apply("Number of EUTRA Offsets", "2");
            host.Session.Replay(new[] { "LTESignal0/LTEResult0 AcpSpectrum 1 2 3", "LTESignal0/LTEResult0/LTEsubblock0/LTEoffset3 AcpAbsolutePowerTrace -5" });

            // Fetch inserts the spectrum first under its own selector and then one absolute power
            // trace per builder selector, which is the key order asserted. Selectors with no
            // replayed data still appear as keys.
            Dictionary<string, float[]> traces = trace.Fetch(host.Session, host.Measurement.RepeatedAttributesCollections);
            string subblock = "LTESignal0/LTEResult0/LTEsubblock0/";
            Assert.Equal(new[] { "LTESignal0/LTEResult0", subblock + "LTEcarrier0", subblock + "LTEoffset0", subblock + "LTEoffset1", subblock + "LTEoffset2", subblock + "LTEoffset3" }, traces.Keys);
            Assert.Equal(new float[] { 1, 2, 3 }, traces["LTESignal0/LTEResult0"]);
            Assert.Equal(new float[] { -5 }, traces[subblock + "LTEoffset3"]);

            // Turning All Traces Enabled off must make IsAvailable false, and Fetch then returns
            // an empty dictionary instead of any data.
            host.Apply("All Traces Enabled", "False");
            Assert.False(trace.IsAvailable);
            Assert.Empty(trace.Fetch(host.Session, host.Measurement.RepeatedAttributesCollections));
        }

        [Fact]
        public void PanelShowsTheSettingsItsTagsName()
        {
            (Dictionary<string, IDriverAttribute> attributes, Dictionary<string, IRepeatedAttributesCollection> collections) = host.Shown();

            // Tier 1 is expected to show three paired groups of settings, in this order.
            IEnumerable<IViewModelAttribute> tier1 = host.Measurement.SettingsPanel.CreateTier1ViewModelAttributes(host.PanelBuilder, attributes, collections);
            Assert.Equal(
                new[] { "(RBW, RBW Filter Type)", "(Auto Sweep Time, Sweep Time)", "(Averaging Enabled, Averaging Count)" },
                tier1.Select(Describe));

            // Tier 2 holds a single list item with six groups in the listed order. RBW and Sweep
            // Time nest their auto flag and their value as an inner pair.
            IEnumerable<IViewModelAttribute> tier2 = host.Measurement.SettingsPanel.CreateTierTwoListItems(host.PanelBuilder, attributes, collections).Single().CreateViewModelAttributes();
            Assert.Equal(
                new[]
                {
                    "Offset Settings(Configurable Number of Offsets Enabled, Number of UTRA Offsets, Number of EUTRA Offsets, Number of GSM Offsets)",
                    "RBW((Auto RBW, RBW), RBW Filter Type)",
                    "Sweep Time((Auto Sweep Time, Sweep Time))",
                    "FFT(RBW Filter Type)",
                    "Power Reference(Power Units)",
                    "Averaging(Averaging Enabled, Averaging Count)",
                },
                tier2.Select(Describe));
        }

        /// <summary>
        /// Renders a view model as its attribute's name when it has one. Otherwise it renders the
        /// label followed by the rendered children in parentheses, recursing, so nested groups
        /// appear as nested parentheses.
        /// </summary>
        private static string Describe(IViewModelAttribute viewModel)
        {
            return viewModel.Attribute?.Name ?? $"{viewModel.Label}({string.Join(", ", viewModel.Children.Select(Describe))})";
        }
    }
}
