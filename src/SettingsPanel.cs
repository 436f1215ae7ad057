/*
 * Lays out the LTE ACP settings for two tiers of an instrument panel; all layout data lives in
 * static tables. Tier 1 hands the builder a grid of tag rows. Tier 2 is one list item whose
 * attributes come from a delegate, so nothing is built until the item invokes it. The delegate
 * assembles groups in a fixed order: offset settings (plain tags plus the repeated offset
 * collection), RBW (auto composite plus filter type), sweep time (auto composite), then the
 * dictionary-driven FFT, power reference, averaging and advanced groups. The class keeps no
 * instance state.
 */
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    internal class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        /// <summary>
        /// These group headers are literal strings, whereas the power reference group below takes
        /// its header from Strings.
        /// </summary>
        private const string OffsetBlock = "Offset Settings";
        private const string RBWGroup = "RBW";
        private const string SweepTimeGroup = "Sweep Time";
        private const string AveragingGroup = "Averaging";
        private const string FFTTier2GroupLabel = "FFT";
        private const string AdvancedGroup = "Advanced";

        /// <summary>
        /// Each inner array is one row of the tier 1 grid, giving three rows of two attributes
        /// each. The enum values are turned into strings in CreateTier1ViewModelAttributes.
        /// </summary>
        private static readonly AttributeTag[][] Tier1Tags =
        {
            new[] { AttributeTag.LTEACPRBWFilterBandwidth , AttributeTag.LTEACPRBWFilterType },
            new[] { AttributeTag.LTEACPSweepTimeAuto , AttributeTag.LTEACPSweepTimeInterval },
            new[] { AttributeTag.LTEACPAveragingEnabled , AttributeTag.LTEACPAveragingCount }
        };

        /// <summary>
        /// Holds the RBW auto pair, so the RBW group in tier 2 shows Auto RBW with RBW, then the
        /// RBW filter type.
        /// </summary>
        private static readonly List<(string FlagTag, string PropertyTag)> Tier2RBWTagsWithAutoSwitch = new List<(string FlagTag, string PropertyTag)>
        {
            (AttributeTag.AutoRbw.ToString(), AttributeTag.LTEACPRBWFilterBandwidth.ToString())
        };

        /// <summary>
        /// In each pair the first tag is the auto switch and the second is the value it
        /// accompanies; here that is sweep time auto with sweep time interval.
        /// </summary>
        private static readonly List<(string FlagTag, string PropertyTag)> SweepTimeTagsWithAutoSwitch = new List<(string FlagTag, string PropertyTag)>
        {
            (AttributeTag.LTEACPSweepTimeAuto.ToString(), AttributeTag.LTEACPSweepTimeInterval.ToString())
        };

        /// <summary>
        /// These are the same tags as the third tier 1 row, shown again in the tier 2 Averaging
        /// group.
        /// </summary>
        private static readonly AttributeTag[] Tier2AveragingAttributeTags =
        {
           AttributeTag.LTEACPAveragingEnabled,
           AttributeTag.LTEACPAveragingCount
        };

        private static readonly AttributeTag[] Tier2FFTAttributeTags =
        {
            AttributeTag.LTEACPRBWFilterType,
            AttributeTag.LTEACPFFTWindow
        };

        private static readonly AttributeTag[] Tier2AdvancedTags =
        {
            AttributeTag.LTEACPAutoLOOffset,
            AttributeTag.LTEACPMinimumLOOffset
        };

        /// <summary>
        /// Non-repeated offset settings: the offset enable and the number of offsets of each kind.
        /// They are read from attributeDictionary.
        /// </summary>
        private static readonly string[] OffsetConfigTags =
        {
            AttributeTag.LTEACPOffsetEnable.ToString(),
            AttributeTag.LTEACPNumberOfUTRAOffsets.ToString(),
            AttributeTag.LTEACPNumberOfEUTRAOffsets.ToString(),
            AttributeTag.LTEACPNumberOfGSMOffsets.ToString()
        };

        /// <summary>
        /// Per-offset settings, read from the LTEACPOffset repeated collection rather than from the
        /// flat attribute dictionary.
        /// </summary>
        private static readonly string[] OffsetRepeatedConfigTags =
        {
            AttributeTag.LTEACPOffsetFrequencyDefinition.ToString(),
            AttributeTag.LTEACPFreqLowerOffset.ToString(),
            AttributeTag.LTEACPFreqUpperOffset.ToString(),
            AttributeTag.LTEACPIntegrationBandwidthListMode.ToString(),
            AttributeTag.LTEACPIntegrationBandwidthLower.ToString(),
            AttributeTag.LTEACPIntegrationBandwidthUpper.ToString(),
        };

        /// <summary>
        /// Each key becomes a group header and its list holds the tag strings for that group. The
        /// strings are converted once, when the type is initialized.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> Tier2TagsByGroup = new Dictionary<string, IList<string>>
        {
            {FFTTier2GroupLabel, Tier2FFTAttributeTags.Select(x=>x.ToString()).ToList()},
            {Strings.PowerReferenceSettingsGroupHeaderLabel, new List<string>(new[]{AttributeTag.LTEACPPowerUnits.ToString(), AttributeTag.LTEACPPowerUnitRBW.ToString()}) },
            {AveragingGroup, Tier2AveragingAttributeTags.Select(x=>x.ToString()).ToList()},
            {AdvancedGroup, Tier2AdvancedTags.Select(x=>x.ToString()).ToList()},

        };

        /// <summary>
        /// Takes no arguments, because all layout comes from static fields.
        /// </summary>
        public SettingsPanel() { }

        /// <summary>
        /// Returns a new list holding whatever the builder produces for the tag grid.
        /// </summary>
        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(
            ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary,
            Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            var viewModelAttributes = new List<IViewModelAttribute>();

            // The nested Select is deferred, so the tags are converted to strings only as the
            // builder enumerates each row.
            viewModelAttributes.AddRange(tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(Tier1Tags.Select(
                row => row.Select(
                    column => column.ToString())), attributeDictionary));

            return viewModelAttributes;
        }

        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(
            ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary,
            Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // The lambda captures the builder and both dictionaries. Each invocation builds fresh
            // lists, so later changes to the dictionaries show up the next time it runs.
            ViewModelAttributeListCreatorDelegate tier2ViewModelAttributeListCreator = () =>
            {
                /*****************************Offset Configuration Block***************************************************/
                var finalList = new List<IViewModelAttribute>();
                // Plain offset attributes are added first, then the repeated collection's
                // attributes, and all of them go into one Offset Settings group.
                var offsetConfigurationAttributes = new List<IViewModelAttribute>();

                offsetConfigurationAttributes.AddRange(
                    tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(OffsetConfigTags, attributeDictionary));
                // Looks up the collection under the LTEACPOffset tag and limits it to the tags in
                // OffsetRepeatedConfigTags.
                offsetConfigurationAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromCollection(AttributeTag.LTEACPOffset.ToString(), attributeCollectionDictionary, OffsetRepeatedConfigTags));

                finalList.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(OffsetBlock, offsetConfigurationAttributes));

                /*****************************Other Tier 2 non repeated Tags***************************************************/

                // create a list with RBW attributes, then create a RBW group and put in finalList
                var rbwAttributes = new List<IViewModelAttribute>();
                // Builds the Auto RBW switch together with the RBW bandwidth as a composite, then
                // adds the filter type as a single tag after it.
                rbwAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateAutoCompositeViewModelAttributes(attributeDictionary, Tier2RBWTagsWithAutoSwitch));
                rbwAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(EnumerableHelper.ToEnumerable(AttributeTag.LTEACPRBWFilterType.ToString()), attributeDictionary));
                finalList.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(RBWGroup, rbwAttributes));

                // The sweep time composite gets a group of its own.
                var sweepTimeAttributeList = tierTwoSettingsPanelBuilder.CreateAutoCompositeViewModelAttributes(attributeDictionary, SweepTimeTagsWithAutoSwitch);

                //create a sweep time group and put it into the finalList
                finalList.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(SweepTimeGroup, sweepTimeAttributeList));

                //create the list with the rest of tags and put those in their respective groups in the finalList
                finalList.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(attributeDictionary, Tier2TagsByGroup));

                return finalList;
            };
            // Wraps the delegate in a single tier 2 item titled with Strings.ACP and keyed by
            // Measurement.MeasurementName.
            return new[] { InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(Strings.ACP, Measurement.MeasurementName, tier2ViewModelAttributeListCreator) };
        }
    }
}
