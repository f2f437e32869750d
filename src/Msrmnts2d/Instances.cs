/*
 * Loads a measurement's instance rows into a bindable list and copies edited values back into
 * matching entries. The constructor fills the list at once. Lookups scan the list by id, and
 * saving goes through that lookup before delegating to the stored instance.
 */
using System;
using System.Data;
using System.Linq;
using VectorDraw.Professional.PropertyGrid;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Actions;
using VectorDraw.Professional.Lists;
using VectorDraw.Professional.Geometry;
using VectorDraw.Professional.ActionUtilities;
using ILVSLib;
using exnGenerateXLS;
using HostServices;
using exnHost;
using VectorDraw.Serialize;
using MUM;
using InputParams;
using CloudServices;
using Extensions;
using System.ComponentModel;
using RsrcMngr;

namespace ObroRel.Msrmnts2d
{
    public class Instances
    {
        Msrmnt2d m_Measurement = null;

        public Instances(Msrmnt2d msrmnt)
        {
            m_Measurement = msrmnt;
            LoadInstances();            
        }

        public BindingList<Instance> MsrmntInstances
        {
            get;
            set;
        }
        
        private void LoadInstances()
        {
            MsrmntInstances= new BindingList<Instance>();

            // Only rows with MIId above zero are taken, sorted by id ascending, so list order
            // follows id and no loaded instance has id 0.
            DataRow[] instances = m_Measurement.TblMeasurementInstances.Select("MIId > 0","MIId ASC");
            foreach (DataRow instRow in instances)
            {
                Instance instance = new Instance(m_Measurement);
                instance.Descr = instRow["MIDescr"].ToString();
                // MISign goes through Convert.ToInt32 on its text, so a non-numeric value raises a
                // FormatException and stops the load.
                instance.Sign = Convert.ToInt32(instRow["MISign"].ToString());
                instance.Id = instRow[MsrmntInstncFields.MIId.ToString()].ToString().toInt(false);
                instance.Data = instRow["MIData"].ToString();
                instance.Params = instRow["MIParams"].ToString();
                MsrmntInstances.Add(instance);
            }
        }

        /// <summary>
        /// Returns the first instance with a matching id. If none matches and throwException is
        /// true, ilLIB.ThrowExceptionSNH is called; otherwise null comes back.
        /// </summary>
        public Instance GetInstanceById(int id, bool throwException = true)
        {
            foreach (Instance inst in MsrmntInstances)
                if (inst.Id == id)
                    return inst;
            if (throwException)
                ilLIB.ThrowExceptionSNH("Instance not found");
            return null;
        }

        public bool SaveInstanceToList(Instance instToSave)
        {
            // Id 0 means there is no list entry to update, so nothing is saved and false is
            // reported.
            if (instToSave.Id == 0)
                return false;
            else
            {
                // Uses the throwing lookup, so an id missing from the list does not quietly return
                // false.
                Instance inst = GetInstanceById(instToSave.Id);
                return inst.SetInstanceValues(instToSave);
            }
        }
    }
}
