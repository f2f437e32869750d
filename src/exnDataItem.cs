namespace ObroRel
{
    // Data items of this program that are loaded through HostServices.Services.LoadData as a DataItem
    public enum exnDataItem
    {
        /// <summary>
        /// This number is what gets passed to LoadData, so changing it changes what loads.
        /// </summary>
        MeasurementDetailsForWP = 1000
    }
}
