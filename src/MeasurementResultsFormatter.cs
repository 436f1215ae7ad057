/*
 * Describes how ACP offset results are split into display columns. The group identifier "Offset"
 * maps to the subgroups "Lower" and "Upper". Each subgroup maps to an ordered list of pairs: an
 * attribute tag string and the column header label for that attribute. A caller asks for the
 * subgroups of a group, then asks for the attribute pairs of each subgroup name it receives. An
 * unknown identifier gives an empty sequence at either step.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte.Acp.Internal
{
    internal class MeasurementResultsFormatter : BaseMeasurementResultsFormatter
    {
        /// <summary>
        /// These names are looked up again in SubGroupDictionary with its default case-sensitive
        /// comparer, so each entry must match a key there exactly or its subgroup yields no
        /// columns.
        /// </summary>
        private static readonly string[] OffsetSubGroups = new string[] { "Lower", "Upper" };

        private static readonly Dictionary<string, string[]> GroupDictionary = new Dictionary<string, string[]>
         {
             { "Offset", OffsetSubGroups }
         };

        /// <summary>
        /// Item1 is the attribute tag and Item2 the header label. The upper list uses the same four
        /// labels in the same order and differs only in its tags.
        /// </summary>
        private static readonly List<Tuple<string, string>> LowerOffsetAttributeList = new List<Tuple<string, string>>
         {
             new Tuple<string,string>(AttributeTag.LTEACPFreqLowerOffset.ToString(), Strings.OffsetFrequencyColumnHeaderLabel),
             new Tuple<string,string>(AttributeTag.LTEACPIntegrationBandwidthLower.ToString(), Strings.OffsetIntegrationBandWidthColumnHeaderLabel),
             new Tuple<string,string>(AttributeTag.LTEACPAbsolutePowerLower.ToString(), Strings.OffsetAbsolutePowerColumnHeaderLabel),
             new Tuple<string,string>(AttributeTag.LTEACPRelativePowerLower.ToString(), Strings.OffsetRelativePowerColumnHeaderLabel)
         };

        private static readonly List<Tuple<string, string>> UpperOffsetAttributeList = new List<Tuple<string, string>>
         {
             new Tuple<string,string>(AttributeTag.LTEACPFreqUpperOffset.ToString(), Strings.OffsetFrequencyColumnHeaderLabel),
             new Tuple<string,string>(AttributeTag.LTEACPIntegrationBandwidthUpper.ToString(), Strings.OffsetIntegrationBandWidthColumnHeaderLabel),
             new Tuple<string,string>(AttributeTag.LTEACPAbsolutePowerUpper.ToString(), Strings.OffsetAbsolutePowerColumnHeaderLabel),
             new Tuple<string,string>(AttributeTag.LTEACPRelativePowerUpper.ToString(), Strings.OffsetRelativePowerColumnHeaderLabel)
         };

        /// <summary>
        /// Static initializers run in text order, so both offset lists must stay declared above
        /// this dictionary; otherwise it would capture null values.
        /// </summary>
        private static readonly Dictionary<string, List<Tuple<string, string>>> SubGroupDictionary = new Dictionary<string, List<Tuple<string, string>>>
         {
             { "Lower", LowerOffsetAttributeList },
             { "Upper", UpperOffsetAttributeList }
         };

        public override IEnumerable<string> GetRepeatedAttributesSubgrouping(string groupIdentifier)
        {
            if (GroupDictionary.ContainsKey(groupIdentifier))
            {
                // Returns the shared static array itself rather than a copy.
                return GroupDictionary[groupIdentifier];
            }
            else
            {
                // A null identifier does not reach this branch, because Dictionary.ContainsKey
                // throws ArgumentNullException for a null key.
                return Enumerable.Empty<string>();
            }
        }

        public override IEnumerable<Tuple<string, string>> GetAttributeIdentifierAndDisplayNamePairListForSubGroup(string subGroupIdentifier)
        {
            if (SubGroupDictionary.ContainsKey(subGroupIdentifier))
            {
                // Returns the shared static list, in the column order it was declared with.
                return SubGroupDictionary[subGroupIdentifier];
            }
            else
            {
                return Enumerable.Empty<Tuple<string, string>>();
            }
        }
    }
}
