namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Record periods of the kind <see cref="PeriodKind.Custom"/>.
    /// </summary>
    public static class CustomRecordPeriods
    {
        /// <summary>
        /// Codes of the custom record periods, as used in the "ALTEVO-WebAPI-Period" header.
        /// </summary>
        public static class Codes
        {
            /// <summary>
            /// Human resources period; its value is a date.
            /// </summary>
            public const string HumanResources = "HumanResources";
        }
    }
}
