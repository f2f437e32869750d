namespace ObroRel
{
    // A variable of a measurement formula (instance values R, C, L, A, ..., parameters P1.., MFactor) with its value
    public class MsrmntFuncVar
    {
        public MsrmntFuncVar(string name, double value, bool isResult = false)
        {
            Name = name;
            Value = value;
            IsResult = isResult;
        }

        public string Name { get; private set; }
        public double Value { get; private set; }
        public bool IsResult { get; private set; }
        /// <summary>
        /// The only member callers may change after construction; Name, Value and IsResult are set
        /// once.
        /// </summary>
        public bool AlreadyAdded { get; set; }
    }
}
