// Stands in for EvalExp (the maker's expression evaluator) for the measurement and shape formulas:
// numbers ("." decimal point), + - * / ^, parentheses, variables set by "Name:=expression", and the functions
// ROUND, SQRT, ABS, SIN, COS, TAN, ATAN, RADIANS, DEGREES, PI, MIN, MAX, POWER, INT (";" or "," between arguments).
// EvaluateOnXls uses the same evaluator, with text in double quotes, "&" to join text and TEXT(value;format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EvalExp
{
    public class Expression
    {
        // Variables are shared by the expressions evaluated one after the other (parameters, then formulas)
        static readonly Dictionary<string, object> s_Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        readonly string m_Text;

        public List<Exception> Errors { get; } = new List<Exception>();

        // clearVariables starts a new set of variables; standalone is the original's flag for an expression that
        // stands alone, with no effect here
        public Expression(string expression, bool clearVariables, bool standalone)
        {
            if (clearVariables) s_Variables.Clear();
            m_Text = expression ?? "";
        }

        // The value as a double; null, with the reason in Errors, when the expression cannot be evaluated
        public object Eval()
        {
            try
            {
                string text = m_Text, name = null;
                int i = text.IndexOf(":=", StringComparison.Ordinal);
                if (i >= 0)
                {
                    name = text.Substring(0, i).Trim();
                    text = text.Substring(i + 2);
                }
                object v = Evaluator.Evaluate(text, n => { object o; return s_Variables.TryGetValue(n, out o) ? o : null; });
                double d = Evaluator.Num(v);
                if (name != null) s_Variables[name] = d;
                return d;
            }
            catch (Exception ex)
            {
                Errors.Add(ex);
                return null;
            }
        }
    }

    internal class Evaluator
    {
        readonly string m_S;
        readonly Func<string, object> m_Vars;
        int m_Pos;

        Evaluator(string s, Func<string, object> vars)
        {
            m_S = s;
            m_Vars = vars;
        }

        // Evaluates text (a leading "=" is allowed); vars gives the value of a name, null when unknown
        public static object Evaluate(string text, Func<string, object> vars)
        {
            text = text.Trim();
            if (text.StartsWith("=")) text = text.Substring(1);
            if (text.Trim() == "") throw new FormatException("Empty expression");
            Evaluator e = new Evaluator(text, vars);
            object v = e.Concat();
            e.Skip();
            if (e.m_Pos < e.m_S.Length) throw new FormatException(string.Format("Unexpected '{0}' at {1}", e.m_S[e.m_Pos], e.m_Pos + 1));
            return v;
        }

        public static double Num(object v)
        {
            if (v is double) return (double)v;
            double d;
            if (v is string && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            if (v is string) throw new FormatException(string.Format("'{0}' is not a number", v));
            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }

        static string Str(object v)
        {
            return v is double ? ((double)v).ToString(CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        void Skip()
        {
            while (m_Pos < m_S.Length && char.IsWhiteSpace(m_S[m_Pos])) m_Pos++;
        }

        bool Take(char c)
        {
            Skip();
            if (m_Pos < m_S.Length && m_S[m_Pos] == c) { m_Pos++; return true; }
            return false;
        }

        object Concat()
        {
            object v = Sum();
            while (Take('&')) v = Str(v) + Str(Sum());
            return v;
        }

        object Sum()
        {
            object v = Term();
            for (;;)
            {
                if (Take('+')) v = Num(v) + Num(Term());
                else if (Take('-')) v = Num(v) - Num(Term());
                else return v;
            }
        }

        object Term()
        {
            object v = Power();
            for (;;)
            {
                if (Take('*')) v = Num(v) * Num(Power());
                else if (Take('/'))
                {
                    double d = Num(Power());
                    if (d == 0) throw new DivideByZeroException("Division by zero");
                    v = Num(v) / d;
                }
                else return v;
            }
        }

        object Power()
        {
            object v = Unary();
            while (Take('^')) v = Math.Pow(Num(v), Num(Unary()));
            return v;
        }

        object Unary()
        {
            if (Take('-')) return -Num(Unary());
            if (Take('+')) return Num(Unary());
            return Primary();
        }

        object Primary()
        {
            Skip();
            if (m_Pos >= m_S.Length) throw new FormatException("Unexpected end of the expression");
            char c = m_S[m_Pos];
            if (Take('('))
            {
                object v = Concat();
                if (!Take(')')) throw new FormatException("Missing ')'");
                return v;
            }
            if (c == '"')
            {
                int end = m_S.IndexOf('"', m_Pos + 1);
                if (end < 0) throw new FormatException("Missing '\"'");
                string s = m_S.Substring(m_Pos + 1, end - m_Pos - 1);
                m_Pos = end + 1;
                return s;
            }
            if (char.IsDigit(c) || c == '.')
            {
                int start = m_Pos;
                while (m_Pos < m_S.Length && (char.IsDigit(m_S[m_Pos]) || m_S[m_Pos] == '.')) m_Pos++;
                if (m_Pos < m_S.Length && (m_S[m_Pos] == 'e' || m_S[m_Pos] == 'E'))
                {
                    int save = m_Pos++;
                    if (m_Pos < m_S.Length && (m_S[m_Pos] == '+' || m_S[m_Pos] == '-')) m_Pos++;
                    if (m_Pos < m_S.Length && char.IsDigit(m_S[m_Pos])) while (m_Pos < m_S.Length && char.IsDigit(m_S[m_Pos])) m_Pos++;
                    else m_Pos = save;
                }
                return double.Parse(m_S.Substring(start, m_Pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            if (char.IsLetter(c) || c == '_')
            {
                int start = m_Pos;
                while (m_Pos < m_S.Length && (char.IsLetterOrDigit(m_S[m_Pos]) || m_S[m_Pos] == '_')) m_Pos++;
                string name = m_S.Substring(start, m_Pos - start);
                if (Take('('))
                {
                    List<object> args = new List<object>();
                    if (!Take(')'))
                    {
                        do args.Add(Concat()); while (Take(';') || Take(','));
                        if (!Take(')')) throw new FormatException("Missing ')'");
                    }
                    return Function(name, args);
                }
                object v = m_Vars(name);
                if (v == null) throw new FormatException(string.Format("Unknown name '{0}'", name));
                return v;
            }
            throw new FormatException(string.Format("Unexpected '{0}' at {1}", c, m_Pos + 1));
        }

        static object Function(string name, List<object> args)
        {
            Func<int, double> a = i =>
            {
                if (i >= args.Count) throw new FormatException(string.Format("{0}: missing argument", name));
                return Num(args[i]);
            };
            switch (name.ToUpperInvariant())
            {
                case "ROUND": return Math.Round(a(0), args.Count > 1 ? (int)a(1) : 0, MidpointRounding.AwayFromZero);
                case "SQRT": return Math.Sqrt(a(0));
                case "ABS": return Math.Abs(a(0));
                case "SIN": return Math.Sin(a(0));
                case "COS": return Math.Cos(a(0));
                case "TAN": return Math.Tan(a(0));
                case "ATAN": return Math.Atan(a(0));
                case "RADIANS": return a(0) * Math.PI / 180;
                case "DEGREES": return a(0) * 180 / Math.PI;
                case "PI": return Math.PI;
                case "MIN": return args.Select(Num).Min();
                case "MAX": return args.Select(Num).Max();
                case "POWER": return Math.Pow(a(0), a(1));
                case "INT": return Math.Floor(a(0));
                case "TEXT": return args[0] is double ? ((double)args[0]).ToString(args.Count > 1 ? Str(args[1]) : "G", CultureInfo.CurrentCulture) : Str(args[0]);
            }
            throw new FormatException(string.Format("Unknown function '{0}'", name));
        }
    }
}
