using ObroRel;
using Xunit;

namespace ObroRel.Tests
{
    // Unit conversions (ILStandardLIB.UnitsLIB over the library's unit tables) and formula values (EvaluateOnXls
    // on EvalExp's evaluator) as the program's own classes reach them.
    public class UnitsAndFormulasTests
    {
        // Msrmnt2dInputParams.Load turns the line width kept for metres into the drawing's unit.
        [Fact]
        public void LineWidthFollowsTheDrawingUnit()
        {
            TestEnv.StartServices();
            // The expected widths come from what Store kept in the settings, not from the 0.01
            // given here.
            new Msrmnt2dInputParams { Unit = "m", LineWidth = 0.01 }.Store();
            double widthInM = ILVSLib.ilAppSettings.AppSettings.LineWidth;

            var p = new Msrmnt2dInputParams();
            // The second argument is the number of decimals, matching the rounding of the expected
            // value. If Store keeps 0.01 m, cm gives 1 and in gives 0.3937.
            Assert.True(p.Load("cm", 4));
            Assert.Equal("cm", p.Unit);
            Assert.Equal(System.Math.Round(widthInM * 100, 4), p.LineWidth);

            Assert.True(p.Load("in", 4));
            Assert.Equal(System.Math.Round(widthInM / 0.0254, 4), p.LineWidth);
        }

        // A drawing's unit is kept as the unit's own name, whatever case it is typed in.
        [Fact]
        public void DrawingUnitIsKeptByItsName()
        {
            TestEnv.StartServices();
            var props = new DrawingProperties { UnitView = "CM" };
            Assert.Equal("cm", props.Unit);
            Assert.Equal("cm", props.UnitView);
            props.Unit = "Ft";
            Assert.Equal("ft", props.Unit);
        }

        // The expressions of a figure's analysis give their values, rounded to the measurement's decimals.
        [Fact]
        public void FigureAnalysisExpressionsAreEvaluated()
        {
            // Worked values: 2*4.75 = 9.5; 1/cos 60° = 2, times 2.5 is 5, and ROUND (arguments
            // split by ';') keeps 5, times 3 is 15; sqrt(25)/3 = 1.666…, which becomes 1.67 at the
            // 2 decimals given.
            var a = new Msrmnt2dFigAnalysisV2(FigItemAnalysisType.Surface, 2)
            {
                ExprL = "2*(3.5+1.25)",
                ExprA = "ROUND(1/COS(RADIANS(60))*(2.5);2)*3",
                ExprR = "SQRT(3^2+4^2)/3",
            };
            Assert.Equal(9.5, a.ValueL);
            Assert.Equal(15.0, a.ValueA);
            Assert.Equal(1.67, a.ValueR);

            // An unbalanced expression yields 0 rather than an exception.
            a.ExprR = "2*(3+";
            Assert.Equal(0.0, a.ValueR);
        }
    }
}
