/*
 * Each method fetches a named trace at the given selector from the session. The session returns an
 * empty array when it has no such trace.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Lte
{
    /// <summary>
    /// Fetches of the LTE traces from the analyzer session.
    /// </summary>
    public static class StaticModeOperations
    {
        public static float[] FetchAcpSpectrum(AnalyzerSession session, string selectorString)
        {
            return session.FetchTrace(selectorString, "AcpSpectrum");
        }

        public static float[] FetchAbsolutePowerTrace(AnalyzerSession session, string selectorString)
        {
            return session.FetchTrace(selectorString, "AcpAbsolutePowerTrace");
        }
    }
}
