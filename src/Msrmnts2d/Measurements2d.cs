namespace ObroRel.Msrmnts2d
{
    using ObroRel.Measurements.Common;
    using VectorDraw.Generics;
    using VectorDraw.Geometry;
    using VectorDraw.Professional.vdPrimaries;
    using VectorDraw.Professional.vdCollections;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Render;
    using VectorDraw.Libraries;
	using ObroRel.Utilities;
    using VectorDraw.Professional.PrimaryObjects;
}
