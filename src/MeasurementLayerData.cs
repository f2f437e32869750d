namespace ObroRel
{
    // XProps of a measurement layer
    public enum MeasurementLayerData
    {
        /// <summary>
        /// This holds the measurement GUID that is matched against MSRMNTGID in the project's
        /// measurements.
        /// </summary>
        MSRMNTGID
    }
}
