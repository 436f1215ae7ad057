namespace NationalInstruments.InstrumentFramework.RFmx.Lte
{
    /// <summary>
    /// Selector specifiers and display digit counts shared by the LTE measurements.
    /// </summary>
    public static class LTEMxConstants
    {
        public const string ResultSpecifier = "LTEResult";
        public const string LTECarrierSelector = "LTEcarrier";
        public const string LTECarrierResultSelector = "LTEcarrierResult";
        public const string LTEOffsetResultSelector = "LTEoffsetResult";
        public const int DefaultSignificantDigitsCount = 6;
        public const int DefaultDecimalDigitsCount = 2;
    }
}
