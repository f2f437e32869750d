/*
 * Defines the two roles in a figure relationship, rtMasterFig (0) and rtDependantFig (1), and the
 * codes for related data, numbered by position: rdcPolylineVertexNo 0, rdcVisible 1, rdcRotation
 * 2.
 */
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.PrimaryObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCommandLine;
using VectorDraw.Professional.vdCommands;
namespace ObroRel.Utilities.FigureRelations
{
    public enum RelationshipType
    {
        rtMasterFig
        , rtDependantFig
    }

    public enum RelationshipDataCode
    {
        rdcPolylineVertexNo
        , rdcVisible
        , rdcRotation
    }
}
