namespace ObroRel.Msrmnts2d
{
    using ObroRel.Measurements.Common;
    using ObroRel.Msrmnts2d.Common;
    using ObroRel.Utilities.FigureRelations;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using VectorDraw.Generics;
    using VectorDraw.Geometry;
    using VectorDraw.Professional.vdCollections;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;
    using VectorDraw.Professional.MathUtilities;
    using VectorDraw.Professional.ConstDefinitions;
    using VectorDraw.Professional.vdCommands;
    using VectorDraw.Professional.vdCommandLine;
    using VectorDraw.Libraries;
}
