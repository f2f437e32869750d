// Stands in for EvaluateOnXls (the maker's evaluator of Excel-style formulas over the application's fields),
// on the evaluator of the EvalExp stand-in: a formula names a field by its Code.
using System;
using System.Collections.Generic;
using ILVSLib;

namespace EvaluateOnXls
{
    public class EvalOnXlsAppFld
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class EvalOnXls
    {
        readonly string m_Formula;
        readonly List<EvalOnXlsAppFld> m_Fields;

        public EvalOnXls(string formula, List<EvalOnXlsAppFld> fields)
        {
            m_Formula = formula;
            m_Fields = fields;
        }

        // The user's form (decimal point of the culture) to the stored one; fields is the original's list of
        // fields to translate, unused as formulas hold the fields' codes
        public static string UI2Stored(string expr, object fields = null)
        {
            return ilLIB.Func2Calc(expr);
        }

        // A double or a text; fields (or the constructor's list) give the values of the fields
        public object Calc(List<EvalOnXlsAppFld> fields)
        {
            List<EvalOnXlsAppFld> flds = fields ?? m_Fields ?? new List<EvalOnXlsAppFld>();
            return EvalExp.Evaluator.Evaluate(m_Formula, name =>
            {
                EvalOnXlsAppFld f = flds.Find(x => string.Compare(x.Code, name, StringComparison.OrdinalIgnoreCase) == 0);
                if (f == null) return null;
                if (f.Value == null || f.Value == DBNull.Value) return "";
                return f.Value is string ? f.Value : Convert.ToDouble(f.Value);
            });
        }
    }
}
