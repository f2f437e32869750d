/*
 * Orders rebar elements alphabetically by MRECode, ignoring case, and a null code sorts before any
 * non-null one.
 */
using System.Collections.Generic;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Tables
{
    public class OrderRebars : IComparer<RebarElmnt>
    {
        public int Compare(RebarElmnt x, RebarElmnt y)
        {
            int res = string.Compare(x.MRECode, y.MRECode, true);

            return res;
        }
    }
}
