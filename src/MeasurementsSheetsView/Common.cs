/*
 * Defines the sort fields for 2d measurement tables, numbered by position: Description 0,
 * MsrmntLabel 1, Value 2.
 */
using System.Security.Cryptography;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdCollections;
using ObroRel.Measurements.Common;
using VectorDraw.Libraries;
using VectorDraw.Professional.vdFigures;

namespace ObroRel.MeasurementsSheetsView
{
    public enum Msrmnts2dTableSortingField
    {
        Description
        , MsrmntLabel
        , Value
    }

}
