// Stand-in for the host framework's traces, which cannot be had here: the trace the plug-in
// describes, made by TraceFactory, that knows when it is available and fetches its data through
// the attributes' fetches. Written from the plug-in's calls; only the members it calls.
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    /// <summary>The host's markers on a trace; this stand-in has none.</summary>
    public interface IMarkerCollection
    {
    }

    /// <summary>A trace the host shows.</summary>
    public interface ITrace
    {
        string Label { get; }
        bool IsAvailable { get; }
        /// <summary>The trace data by selector string, the spectrum first; none while unavailable.</summary>
        Dictionary<string, float[]> Fetch(AnalyzerSession session, IEnumerable<IRepeatedAttributesCollection> repeatedAttributesCollections);
    }

    /// <summary>Names of the host's trace configurations.</summary>
    public static class ConfigurationLexicon
    {
        public const string ACPTrace = "ACPTrace";
    }

    /// <summary>Makes traces.</summary>
    public static class TraceFactory
    {
        /// <summary>
        /// An ACP trace: the spectrum plus one absolute power trace per selector its builder gives,
        /// available while every attribute that determines availability is true. The center
        /// frequency, RBW, power units, markers and the flag and number passed through are the
        /// host's display matters, which this stand-in has no use for.
        /// </summary>
        public static ITrace CreateAcpTrace(IDriverAttribute spectrum, IDriverAttribute absolutePower, IDriverAttribute centerFrequency, IDriverAttribute rbw, IEnumerable<IDriverAttribute> attributesDeterminingAvailability, IDriverAttribute powerUnits, bool flag, IMarkerCollection markerCollection, long number, string label, string configurationName)
        {
            return new AcpTrace(label, (RFmxAttribute)spectrum, (RFmxAttribute)absolutePower, attributesDeterminingAvailability.ToList());
        }

        private sealed record AcpTrace(string Label, RFmxAttribute Spectrum, RFmxAttribute AbsolutePower, List<IDriverAttribute> AttributesDeterminingAvailability) : ITrace
        {
            public bool IsAvailable => AttributesDeterminingAvailability.All(attribute => true.Equals(attribute?.Value));

            public Dictionary<string, float[]> Fetch(AnalyzerSession session, IEnumerable<IRepeatedAttributesCollection> repeatedAttributesCollections)
            {
                Dictionary<string, float[]> traces = new Dictionary<string, float[]>();
                if (IsAvailable)
                {
                    traces[Spectrum.SelectorString] = Spectrum.Fetch(session, Spectrum.SelectorString);
                    foreach (string selectorString in AbsolutePower.SelectorStringsBuilder.Build(repeatedAttributesCollections))
                    {
                        traces[selectorString] = AbsolutePower.Fetch(session, selectorString);
                    }
                }
                return traces;
            }
        }
    }
}
