namespace ObroRel.OperationsMode
{
    // MSRMNTType of a measurement of ALC elements and the MIJobType values of its instances
    public static class MsrmntDef
    {
        public const int Alc = 10;

        /// <summary>
        /// Instance job types read through MIJobType; EditFigData sends all three to the parameter
        /// form.
        /// </summary>
        public static class MsrmntElementJobType
        {
            public const int Rebar = 1;
            public const int DrawnSection = 2;
            public const int Parametric = 3;
        }
    }
}
