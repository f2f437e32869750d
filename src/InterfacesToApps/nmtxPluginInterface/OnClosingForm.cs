/*
 * Declares a delegate for handlers told about an ilForm that is closing.
 */
using System.Data.SqlClient;
using System.Data.OleDb;

using ILVSLib;
using VectorDraw.Geometry;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.ActionCol;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Serialize;
using HostServices.Forms;
using HostServices;
using HostServices.EventNotification;
using static HostServices.Services;
using System.ServiceModel;
using ObroRel.InterfacesToApps;
using ObroRel.Project;
using HostServices.ExceptionManagement;
using RsrcMngr;
using ExtrAXIONDocAndProjProps;
using ObroRel.Drawing;
using exnmdbDLL;

namespace ObroRel.InterfacesToApps.nmtxPluginInterface
{
    /// <summary>
    /// It returns nothing, so a handler cannot cancel the close or report a result through this
    /// signature.
    /// </summary>
    public delegate void OnClosingForm (ilForm frm);
}
