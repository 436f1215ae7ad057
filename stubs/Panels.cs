// Stand-in for the host application's settings panel builders, which cannot be had here: view
// models of a label, an attribute and children. Tags that are not found are left out, and so are
// groups left empty. Written from the plug-in's calls; only the members it calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    /// <summary>A row of the panel: an attribute, or a group of children (unlabelled for a row or composite).</summary>
    public interface IViewModelAttribute
    {
        string Label { get; }
        IDriverAttribute Attribute { get; }
        IReadOnlyList<IViewModelAttribute> Children { get; }
    }

    /// <summary>Builds tier 2 view models when the host asks for them.</summary>
    public delegate IEnumerable<IViewModelAttribute> ViewModelAttributeListCreatorDelegate();

    /// <summary>A measurement's entry in the tier 2 list.</summary>
    public interface IInstrumentPanelsTierTwoListItem
    {
        string Label { get; }
        string MeasurementName { get; }
        ViewModelAttributeListCreatorDelegate CreateViewModelAttributes { get; }
    }

    /// <summary>Makes tier 2 list items.</summary>
    public static class InstrumentPanelsTierTwoListItemFactory
    {
        public static IInstrumentPanelsTierTwoListItem CreateInstrumentPanelsTierTwoListItem(string label, string measurementName, ViewModelAttributeListCreatorDelegate createViewModelAttributes)
        {
            return new TierTwoListItem(label, measurementName, createViewModelAttributes);
        }

        private sealed record TierTwoListItem(string Label, string MeasurementName, ViewModelAttributeListCreatorDelegate CreateViewModelAttributes) : IInstrumentPanelsTierTwoListItem;
    }

    /// <summary>A measurement's settings panel, given the host's attributes and collections by tag.</summary>
    public interface IMeasurementSettingsPanelMultipleMeasurements
    {
        IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);

        IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    /// <summary>Builds tier 1: rows of attributes.</summary>
    public interface ITierOneSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> rows, Dictionary<string, IDriverAttribute> attributeDictionary);
    }

    /// <summary>Builds tier 2: groups of attributes, auto composites and a collection's shown instance.</summary>
    public interface ITierTwoSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateAutoCompositeViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, List<(string FlagTag, string PropertyTag)> tagsWithAutoSwitch);

        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<string> tags, Dictionary<string, IDriverAttribute> attributeDictionary);

        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string collectionKey, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary, IEnumerable<string> tags);

        IEnumerable<IViewModelAttribute> CreateGroupWithAttributes(string label, IEnumerable<IViewModelAttribute> attributes);

        IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> tagsByGroup);
    }

    /// <summary>The host's builder of both tiers.</summary>
    public class SettingsPanelBuilder : ITierOneSettingsPanelBuilder, ITierTwoSettingsPanelBuilder
    {
        /// <summary>One unlabelled composite per pair: the auto switch with the setting it drives.</summary>
        public IEnumerable<IViewModelAttribute> CreateAutoCompositeViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, List<(string FlagTag, string PropertyTag)> tagsWithAutoSwitch)
        {
            return CreateViewModelAttributesFromTags(tagsWithAutoSwitch.Select(pair => new[] { pair.FlagTag, pair.PropertyTag }), attributeDictionary);
        }

        /// <summary>One unlabelled row per inner list.</summary>
        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> rows, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return rows.SelectMany(row => Group(null, Leaves(attributeDictionary, row))).ToList();
        }

        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<string> tags, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return Leaves(attributeDictionary, tags);
        }

        /// <summary>The attributes of the tags among the shown instance of the collection of that key.</summary>
        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string collectionKey, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary, IEnumerable<string> tags)
        {
            IRepeatedAttributeGroup shown = attributeCollectionDictionary.TryGetValue(collectionKey, out IRepeatedAttributesCollection collection) ? collection.ShownInstance : null;
            return shown == null ? Array.Empty<IViewModelAttribute>() : Leaves(shown.Attributes.ToDictionary(attribute => attribute.Tag), tags);
        }

        public IEnumerable<IViewModelAttribute> CreateGroupWithAttributes(string label, IEnumerable<IViewModelAttribute> attributes)
        {
            return Group(label, attributes);
        }

        public IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> tagsByGroup)
        {
            return tagsByGroup.SelectMany(group => Group(group.Key, Leaves(attributeDictionary, group.Value))).ToList();
        }

        private static List<IViewModelAttribute> Leaves(IReadOnlyDictionary<string, IDriverAttribute> attributes, IEnumerable<string> tags)
        {
            return tags.Where(attributes.ContainsKey).Select(tag => (IViewModelAttribute)new ViewModelAttribute(attributes[tag].Name, attributes[tag], Array.Empty<IViewModelAttribute>())).ToList();
        }

        private static IViewModelAttribute[] Group(string label, IEnumerable<IViewModelAttribute> children)
        {
            List<IViewModelAttribute> list = children.ToList();
            return list.Count == 0 ? Array.Empty<IViewModelAttribute>() : new IViewModelAttribute[] { new ViewModelAttribute(label, null, list) };
        }

        private sealed record ViewModelAttribute(string Label, IDriverAttribute Attribute, IReadOnlyList<IViewModelAttribute> Children) : IViewModelAttribute;
    }
}
