// Stand-in for the signal analyzer and its driver session (a device, which cannot be had here):
// values by (selector string, attribute id) and traces by (selector string, name). The host
// commits settings into it and reads the rest out of it; what the analyzer measured comes from
// a readings file that it replays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    /// <summary>
    /// The analyzer session. A readings line is "selector id value" for a value, or
    /// "selector name value value ..." for a trace; blank lines and lines from '#' are skipped.
    /// </summary>
    public class AnalyzerSession
    {
        private readonly Dictionary<(string, int), double> values = new Dictionary<(string, int), double>();
        private readonly Dictionary<(string, string), float[]> traces = new Dictionary<(string, string), float[]>();

        public void SetValue(string selectorString, int id, double value)
        {
            values[(selectorString, id)] = value;
        }

        /// <summary>The value at the selector, or null when the analyzer has none.</summary>
        public double? GetValue(string selectorString, int id)
        {
            return values.TryGetValue((selectorString, id), out double value) ? value : null;
        }

        /// <summary>The trace at the selector; empty when the analyzer has none.</summary>
        public float[] FetchTrace(string selectorString, string name)
        {
            return traces.TryGetValue((selectorString, name), out float[] trace) ? trace : Array.Empty<float>();
        }

        public void Replay(IEnumerable<string> readings)
        {
            foreach (string line in readings)
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0 || fields[0].StartsWith('#'))
                {
                    continue;
                }
                if (int.TryParse(fields[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int id))
                {
                    SetValue(fields[0], id, double.Parse(fields[2], CultureInfo.InvariantCulture));
                }
                else
                {
                    traces[(fields[0], fields[1])] = fields.Skip(2).Select(field => float.Parse(field, CultureInfo.InvariantCulture)).ToArray();
                }
            }
        }
    }
}
