/*
 * Declares the pair of calls through which a vdDocument is loaded into and saved from a drawing.
 * Both calls take the document itself and return nothing, and the interface holds no state of its
 * own.
 */
using System.ServiceModel;
using HostServices;
using static HostServices.Services;
using ILVSLib;
using VectorDraw.Geometry;
using VectorDraw.Professional.Actions.SelectAction;
using VectorDraw.Professional.ActionCol;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using HostServices.Forms;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Project;
using VectorDraw.Professional.PrdDbEntities;
using ObroRel.Drawing;
using exnmdbDLL;

using IMainOperations = ObroRel.Main.IMainFrmOperations;

namespace ObroRel
{
    public interface IDrawingIO
    {
        void LoadDrawing (vdDocument doc);
        void SaveDrawing (vdDocument doc);
    }
}
