/*
 * Contract for main form operations beyond the window itself. It covers opening, creating and
 * closing projects with their closing checks, login and database state, bar button setup, WBS
 * selection forms, tab page handling and temp path cleanup. It links back to the window through
 * MainFrm.
 */
using DevExpress.XtraBars;
using DevExpress.XtraTab;
using HostServices.ExceptionManagement;
using ILVSLib;
using ILVSLib.Datastores;
using exnmdbDLL;
using ObroRel.Project;
using ObroRel.Utilities;
using ObroRel.XtraTab;
using System;
using System.Drawing;
using DevExpress.XtraEditors;

namespace ObroRel.Main
{
    public interface IMainFrmOperations
    {
        ProjectDomain Proj { get; }
        void SetProj (ProjectDomain proj);
        /// <summary>
        /// Both closing checks return bool; ClosingProjectForm also takes whether to send a
        /// message.
        /// </summary>
        bool OnProjectClosing ();
        bool ClosingProjectForm (bool sendMessage);
        bool IsDrawing { get; }

        void AfterLoad ();

        bool UserIsLogged { get; set; }
        bool DBDefined { get; }
        toXtraTab DocsContainer { get; }

		/// <summary>
		/// Close, open and new each report their outcome as a bool.
		/// </summary>
		bool CloseProject ();
		bool OpenProject (string filename);
		bool NewProject ();

		void InitSpec (DatastoreSpec dsSpec);
		/// <summary>
		/// Looks up a bar item by its BarMngrItem key.
		/// </summary>
		BarItem GetBarItem (BarMngrItem item);
        void SetButtonsVisibility ();
        void SetButtons ();
        IMainFrm MainFrm { get; set; }
		void InitProject ();

		bool RebarEnableWBSItem { get; }
        string RebarSelectWBSMsg { get; }
        string RebarElmntWBSCaption { get; }
        Guid RebarElmntNewWBSId { get; }

        ProjectPanel Panels { get; }
        void DeleteTempPath ();
        void SetEventHandlers ();
        void ImportUpdateWBS (bool isImport);
        bool HandleIllegalLogin ();
        ilForm GetWBSSel2dFrm (ProjectDomain proj);
        ilForm GetWBSSelRebarsFrm (ProjectDomain proj);
        void InitLibrary ();

        System.Drawing.Icon SetBackgroundAndIcon (PictureEdit backgroundImage, System.Drawing.Icon icon);
        string PrepareFormCaption (string ProjectName);
        void SetPageHeaderFont (XtraTabPage pg, bool isActive);
        bool ClosePage (XtraTabPage tp);

        MainFrmSpecialOperations MainFrmSpecialOperations { get; set; }
    }
}
