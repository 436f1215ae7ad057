/*
 * Drives one measurement through settings, commit, readback and printing. The constructor builds
 * the trace list once from the measurement's settings and repeated collections. Shown() gathers
 * the attributes currently reachable by tag, and its dictionary feeds every state, units and
 * display lookup used by Apply and Print. Commit and Read walk the same tree through Visit, which
 * handles each collection's count before its instances so that the instance list is resized to the
 * count just handled. Read takes settings first and then results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Lte.Acp;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace LteAcpExample
{
    /// <summary>
    /// Plays the host application: loads the measurement, applies settings to the shown attributes,
    /// commits them to the analyzer session, reads the rest back and prints panel, results and trace.
    /// </summary>
    public sealed class Host
    {
        public Host()
        {
            // The trace list is built once and gets a null marker collection, so later settings
            // changes do not add or remove traces.
            Traces = Measurement.CreateTraces(Measurement.Attributes, Measurement.RepeatedAttributesCollections, null).ToList();
        }

        public Measurement Measurement { get; } = new Measurement();
        public AnalyzerSession Session { get; } = new AnalyzerSession();
        public SettingsPanelBuilder PanelBuilder { get; } = new SettingsPanelBuilder();
        public IReadOnlyList<ITrace> Traces { get; }

        /// <summary>
        /// The shown settings by tag (the measurement's, then each collection's count, index and
        /// shown instance), and the collections by their index attribute's tag.
        /// </summary>
        public (Dictionary<string, IDriverAttribute> Attributes, Dictionary<string, IRepeatedAttributesCollection> Collections) Shown()
        {
            // ToDictionary throws if two top-level settings share a tag. AddShown writes through
            // the indexer instead, so a nested attribute with a repeated tag replaces the earlier
            // entry.
            Dictionary<string, IDriverAttribute> attributes = Measurement.Attributes.ToDictionary(attribute => attribute.Tag);
            Dictionary<string, IRepeatedAttributesCollection> collections = new Dictionary<string, IRepeatedAttributesCollection>();
            AddShown(Measurement.RepeatedAttributesCollections, attributes, collections);
            return (attributes, collections);
        }

        /// <summary>Sets the shown setting of that display name; throws with the reason when it is refused.</summary>
        public void Apply(string name, string value)
        {
            // Only shown attributes are searched, and names must match exactly. To set a setting
            // of another instance, an earlier argument must first set that collection's index
            // attribute.
            IDriverAttribute setting = Shown().Attributes.Values.FirstOrDefault(attribute => attribute.Name == name);
            if (setting == null)
            {
                throw new ArgumentException($"no shown setting is named \"{name}\"");
            }
            setting.SetValue(value);
        }

        public void Commit()
        {
            // Visit applies Commit to every instance of every collection, not only the shown ones.
            Visit(Measurement.Attributes, Measurement.RepeatedAttributesCollections, attribute => attribute.Commit(Session));
        }

        public void Read()
        {
            Visit(Measurement.Attributes, Measurement.RepeatedAttributesCollections, attribute => attribute.Read(Session));
            // Results are read after settings, so result state checks see settings that have just
            // been read. Each result collection's count is read before its instances are sized.
            Visit(Measurement.Results, Measurement.ResultsCollections, attribute => attribute.Read(Session));
        }

        public void Print(TextWriter output)
        {
            (Dictionary<string, IDriverAttribute> attributes, Dictionary<string, IRepeatedAttributesCollection> collections) = Shown();
            output.WriteLine("Tier 1");
            // Both tiers get the same shown dictionary, so enable states follow the values most
            // recently applied or read.
            PrintViewModels(output, Measurement.SettingsPanel.CreateTier1ViewModelAttributes(PanelBuilder, attributes, collections), attributes, "  ");
            foreach (IInstrumentPanelsTierTwoListItem item in Measurement.SettingsPanel.CreateTierTwoListItems(PanelBuilder, attributes, collections))
            {
                output.WriteLine($"Tier 2: {item.Label}");
                PrintViewModels(output, item.CreateViewModelAttributes(), attributes, "  ");
            }
            output.WriteLine("Settings");
            PrintTree(output, Measurement.Attributes, Measurement.RepeatedAttributesCollections, attributes, "  ");
            output.WriteLine("Results");
            PrintTree(output, Measurement.Results, Measurement.ResultsCollections, attributes, "  ");
            foreach (ITrace trace in Traces)
            {
                output.WriteLine($"Trace {trace.Label}: {(trace.IsAvailable ? "available" : "unavailable")}");
                foreach (KeyValuePair<string, float[]> data in trace.Fetch(Session, Measurement.RepeatedAttributesCollections))
                {
                    // Points are printed with the invariant culture, which keeps the decimal point
                    // the same on every machine.
                    output.WriteLine($"  {data.Key}: {data.Value.Length} points" + string.Concat(data.Value.Select(point => " " + point.ToString(CultureInfo.InvariantCulture))));
                }
            }
        }

        private static void AddShown(IEnumerable<IRepeatedAttributesCollection> collections, Dictionary<string, IDriverAttribute> attributes, Dictionary<string, IRepeatedAttributesCollection> shownCollections)
        {
            foreach (IRepeatedAttributesCollection collection in collections)
            {
                // Every collection's count and index are added, even when it has no shown
                // instance, so they remain settable.
                shownCollections[collection.IndexAttribute.Tag] = collection;
                attributes[collection.CountAttribute.Tag] = collection.CountAttribute;
                attributes[collection.IndexAttribute.Tag] = collection.IndexAttribute;
                IRepeatedAttributeGroup shown = collection.ShownInstance;
                // ShownInstance is null when the index is at or past the instance count, for
                // example index 2 with a count of 2. That branch is then skipped.
                if (shown != null)
                {
                    shown.Attributes.ToList().ForEach(attribute => attributes[attribute.Tag] = attribute);
                    // The recursion follows only the shown instance, so attributes of the other
                    // instances stay out of the dictionary.
                    AddShown(shown.Collections, attributes, shownCollections);
                }
            }
        }

        /// <summary>Each attribute, then each collection's count before its instances (which the count sizes).</summary>
        public static void Visit(IEnumerable<IDriverAttribute> attributes, IEnumerable<IRepeatedAttributesCollection> collections, Action<IRFmxAttribute> action)
        {
            // Each attribute must also be an IRFmxAttribute. The cast throws for any that is not.
            attributes.Cast<IRFmxAttribute>().ToList().ForEach(action);
            foreach (IRepeatedAttributesCollection collection in collections)
            {
                // The count goes first because the Instances getter sizes the list from the
                // count's value. If a count of 3 is read while 1 instance exists, instances 1 and
                // 2 are created before the loop reaches them.
                action((IRFmxAttribute)collection.CountAttribute);
                foreach (IRepeatedAttributeGroup instance in collection.Instances)
                {
                    Visit(instance.Attributes, instance.Collections, action);
                }
            }
        }

        private static void PrintViewModels(TextWriter output, IEnumerable<IViewModelAttribute> viewModels, Dictionary<string, IDriverAttribute> attributes, string indent)
        {
            foreach (IViewModelAttribute viewModel in viewModels)
            {
                // A view model with an attribute, or one with no label, becomes a single row. For
                // an unlabeled one, the row is made of its children's attributes. A labeled view
                // model without an attribute is a heading whose children are printed one level
                // deeper.
                if (viewModel.Attribute != null || viewModel.Label == null)
                {
                    IEnumerable<IDriverAttribute> row = viewModel.Attribute != null ? new[] { viewModel.Attribute } : viewModel.Children.Select(child => child.Attribute);
                    output.WriteLine(indent + string.Join(" | ", row.Select(attribute => Describe(attribute, attributes))));
                }
                else
                {
                    output.WriteLine(indent + viewModel.Label);
                    PrintViewModels(output, viewModel.Children, attributes, indent + "  ");
                }
            }
        }

        private static string Describe(IDriverAttribute attribute, Dictionary<string, IDriverAttribute> attributes)
        {
            // For example, "Name = 10 (Enabled)": the display value and the state both come from
            // the shown dictionary.
            return $"{attribute.Name} = {attribute.GetDisplayValue(attributes)} ({attribute.GetState(attributes)})";
        }

        /// <summary>
        /// The attributes that are not hidden, a folder the results formatter subgroups as its
        /// columns, then each instance of the collections whose index is not hidden.
        /// </summary>
        private void PrintTree(TextWriter output, IEnumerable<IDriverAttribute> tree, IEnumerable<IRepeatedAttributesCollection> collections, Dictionary<string, IDriverAttribute> attributes, string indent)
        {
            // GroupBy keeps folders in the order they first appear.
            foreach (IGrouping<string, IDriverAttribute> folder in tree.Where(attribute => attribute.GetState(attributes) != AttributeState.Hidden).GroupBy(attribute => attribute.Folder))
            {
                List<string> subgroups = Measurement.ResultsFormatter.GetRepeatedAttributesSubgrouping(folder.Key).ToList();
                foreach (string subgroup in subgroups)
                {
                    IEnumerable<string> columns = Measurement.ResultsFormatter.GetAttributeIdentifierAndDisplayNamePairListForSubGroup(subgroup)
                        .Select(column => $"{column.Item2} {AttributeUtility.GetAttributeFromTag(folder, column.Item1)?.GetDisplayValue(attributes)}");
                    output.WriteLine($"{indent}{subgroup}: {string.Join(", ", columns)}");
                }
                // A folder with no subgroups from the formatter is printed one attribute per line.
                if (subgroups.Count == 0)
                {
                    folder.ToList().ForEach(attribute => output.WriteLine(indent + Describe(attribute, attributes)));
                }
            }
            // A collection is left out entirely when its index attribute is hidden.
            foreach (IRepeatedAttributesCollection collection in collections.Where(collection => collection.IndexAttribute.GetState(attributes) != AttributeState.Hidden))
            {
                output.WriteLine(indent + Describe(collection.CountAttribute, attributes));
                for (int index = 0; index < collection.Instances.Count; index++)
                {
                    // Every "Index" in the index attribute's name is replaced by the instance
                    // number, so a name "Offset Index" prints "Offset 2" for index 2.
                    output.WriteLine(indent + "  " + collection.IndexAttribute.Name.Replace("Index", index.ToString()));
                    PrintTree(output, collection.Instances[index].Attributes, collection.Instances[index].Collections, attributes, indent + "    ");
                }
            }
        }
    }
}
