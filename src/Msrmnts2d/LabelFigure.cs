namespace ObroRel.Msrmnts2d
{
    using ObroRel.Msrmnts2d.Common;
    using ObroRel.Utilities;
    using ObroRel.Measurements.Common;
    using ObroRel.Measurements.OperationsMode2d.Actions;
    using VectorDraw.Generics;
    using VectorDraw.Geometry;
    using VectorDraw.Professional.vdCollections;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdPrimaries;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.CharEnum;
    using VectorDraw.Libraries;
}
