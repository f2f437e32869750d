namespace ObroRel.Msrmnts2d
{
    using ObroRel.Measurements.Common;
    using ObroRel.Utilities.FigureRelations;
    using VectorDraw.Generics;
    using VectorDraw.Geometry;
    using VectorDraw.Professional.ConstDefinitions;
    using VectorDraw.Professional.vdCommandLine;
    using VectorDraw.Professional.vdCommands;
    using VectorDraw.Professional.vdCollections;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;
    using VectorDraw.Professional.MathUtilities;
}
