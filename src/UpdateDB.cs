using System;

using HostServices;
using ILVSLib.Datastores;

namespace ObroRel.UpdateDB
{
    // Moves the measurement data that ExtrAXION 3.x kept on the drawing layers into the measurement rows
    public class PassDataFromLayerToMeasurement
    {
        public void Execute(ExnDataStores dataStores)
        {
            throw new NotSupportedException("Databases of ExtrAXION 3.x are not converted by this version: its datastores are made with the current schema.");
        }
    }

    // Adjusts the sheet figures of databases that AceERP made with its own drawing engine
    public class AdjustSheetFigures_AceERP
    {
        public void Execute(Datastore datastore)
        {
            throw new NotSupportedException("Databases made by AceERP are not converted by this version: its datastores are made with the current schema.");
        }
    }
}
