using System;
using System.Collections.Generic;

namespace ObroRel.InterfacesToApps.nmtxPluginInterface
{
    /// <summary>
    /// Project - related data shared with neoMetrixplugins
    /// </summary>
    public class nmtxProjectSpec
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public nmtxProjectSpec()
        {
            ProjCode = "";
            dsSpec = null;
            ExnMainFrm = null;
            Proj = null;
            MeasurementsToBOQTableFrm = null;
            MeasurementsOfAssemblyFrm = null;
            MeasurementsViewCtrl = null;
            MeasurementsOfAssemblyFrmOpenSheets = "";
            MeasurementsToBOQTableFrmOpenSheets = "";
            AssemblyParametersIds = new Dictionary<String, Guid>();
            int vUnitType = ObroRel.MeasurementSettings.MsrmntSettings.UnitsType;
            DefaultUnitsSystem = ILStandardLIB.UnitsLIB.UnitsSystemStr(vUnitType);
        }

        /// <summary>
        /// Project code
        /// </summary>
        public String ProjCode { get; set; }

        /// <summary>
        /// Project spec
        /// </summary>
        public ILVSLib.Datastores.DatastoreSpec dsSpec { get; set; }

        /// <summary>
        /// Project Main form
        /// </summary>
        public nmtxExnMainFrm ExnMainFrm { get; set; }

        /// <summary>
        /// Amount form
        /// </summary>
        public nmtxMeasurementsToBOQTableFrm MeasurementsToBOQTableFrm { get; set; }

        /// <summary>
        /// Ids of instantiated editor pallets for sheets in OBQ form
        /// </summary>
        public String MeasurementsToBOQTableFrmOpenSheets { get; set; }

        /// <summary>
        /// Assembly form
        /// </summary>
        public nmtxMeasurementsOfAssemblyFrm MeasurementsOfAssemblyFrm { get; set; }

        /// <summary>
        /// Ids of instantiated editor pallets for sheets in Assembly form
        /// </summary>
        public String MeasurementsOfAssemblyFrmOpenSheets { get; set; }

        /// <summary>
        /// Assembly parameter IDs
        /// </summary>
        public Dictionary<String, Guid> AssemblyParametersIds { get; set; }

        /// <summary>
        /// The Project
        /// </summary>
        public ProjectDomain Proj { get; set; }

        /// <summary>
        /// Project measurements view cntrl
        /// </summary>
        public ILVSLib.ilUserControl MeasurementsViewCtrl { get; set; }

        /// <summary>
        /// Default units system
        /// </summary>
        public String DefaultUnitsSystem { get; set; }
    }

}
