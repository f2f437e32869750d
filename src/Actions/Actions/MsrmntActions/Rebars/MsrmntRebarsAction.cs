/*
 * Undo types for rebar measurements. Every class here except MsrmntRebarsNewRebarElmntActionsList
 * is a MsrmntAction subtype, so its undo restores the recorded measurement state exactly as
 * MsrmntAction does. The constructors only forward their parameters.
 */
using HostServices;
using VectorDraw.Geometry;

namespace ObroRel.Actions.Actions.MsrmntActions.Rebars
{
    /// <summary>
    /// Common base for the rebar actions below; it only forwards the parameters.
    /// </summary>
    public class MsrmntRebarsAction : MsrmntAction
    {
        public MsrmntRebarsAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }

    public class MsrmntRebarsDeleteFigureActionNU : MsrmntRebarsAction
    {
        public MsrmntRebarsDeleteFigureActionNU (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }

	public class MsrmntRebarsDeleteRebarElmntAction : MsrmntRebarsAction
	{
		public MsrmntRebarsDeleteRebarElmntAction (MsrmntActionParams prms)
			: base (prms)
		{
		}
	}

    public class MsrmntRebarsEditFigureAction : MsrmntRebarsAction
    {
        public MsrmntRebarsEditFigureAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }

	public class MsrmntRebarsEditRebarElmntAction : MsrmntRebarsAction
	{
		public MsrmntRebarsEditRebarElmntAction (MsrmntActionParams prms)
			: base (prms)
		{
		}
	}

	public class MsrmntRebarsEditStrctrlElmntAction : MsrmntRebarsAction
	{
		public MsrmntRebarsEditStrctrlElmntAction (MsrmntActionParams prms)
			: base (prms)
		{
		}
	}

	public class MsrmntRebarsNewFigureAction : MsrmntRebarsAction
    {
        public MsrmntRebarsNewFigureAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }

	public class MsrmntRebarsNewRebarElmntAction : MsrmntRebarsAction
	{
		public MsrmntRebarsNewRebarElmntAction (MsrmntActionParams prms)
			: base (prms)
		{
		}
	}

	/// <summary>
	/// This is an ActionsList, not an action. It groups several entries so that one Undo on the
	/// outer list reverts them together, newest first.
	/// </summary>
	public class MsrmntRebarsNewRebarElmntActionsList : ActionsList
	{
		public MsrmntRebarsNewRebarElmntActionsList (ActionsList parentActionsList)
			: base (parentActionsList)
		{
		}
	}

	public class MsrmntRebarsNewStrctrlElmntAction : MsrmntRebarsAction
	{
		/// <summary>
		/// The only rebar action here whose mode is mamAdd; the rest inherit mamNone.
		/// </summary>
		public override MsrmntActionMode MsrmntActionMode => MsrmntActionMode.mamAdd;

		public MsrmntRebarsNewStrctrlElmntAction (MsrmntActionParams prms)
			: base (prms)
		{
		}
	}

	public class MsrmntRebarsSetShapesParamsAction : MsrmntRebarsAction
    {
        public MsrmntRebarsSetShapesParamsAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }

	public class MsrmntRebarsSetSideLengthsAction : MsrmntRebarsAction
	{
		public MsrmntRebarsSetSideLengthsAction (MsrmntActionParams prms)
			: base (prms)
		{
		}
	}
}
