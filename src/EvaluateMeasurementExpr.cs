/*
 * A recursive-descent evaluator with one method per precedence level: sum, then product, then
 * power, then unary, then operand. Calculate calls TryEvaluate, which resets the cursor fields
 * shared by all the parse methods. Malformed input raises FormatException or ArgumentException,
 * and these become "NAN". Trailing text, NaN and infinite results also give "NAN". The parser
 * state lives in the instance, so one instance must not evaluate two expressions at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ObroRel
{
    // Evaluates the expression of a measurement (calc form: '.' decimals, ';' or ',' between arguments),
    // e.g. "2*(3.5+4)", "SQRT(9)", "ROUND(1/COS(RADIANS(30));2)". The result is the rounded value as text, or "NAN".
    public partial class EvaluateMeasurementExpr
    {
        /// <summary>
        /// The expression being parsed and the index of the next unread character.
        /// </summary>
        private string m_Expr;
        private int m_Pos;

        public string Calculate(string expr, int decimalsNo)
        {
            double value;
            if (!TryEvaluate(expr, out value))
                return "NAN";
            // Decimals are clamped to 0..15, the range Math.Round accepts. For example, 2.5 with 0
            // decimals gives 3 and -2.5 gives -3. ToString follows the current culture.
            return Math.Round(value, Math.Max(0, Math.Min(15, decimalsNo)), MidpointRounding.AwayFromZero).ToString();
        }

        private bool TryEvaluate(string expr, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(expr))
                return false;
            m_Expr = expr;
            m_Pos = 0;
            try
            {
                value = ParseSum();
                SkipBlanks();
                // Text left over fails the whole expression, e.g. "2 3" parses 2 and stops at the
                // 3.
                if (m_Pos != m_Expr.Length)
                    return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            // For example, "1/0" gives infinity and "SQRT(-1)" gives NaN, and both end as "NAN".
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        private void SkipBlanks()
        {
            while (m_Pos < m_Expr.Length && char.IsWhiteSpace(m_Expr[m_Pos]))
                m_Pos++;
        }

        private bool Take(char c)
        {
            SkipBlanks();
            if (m_Pos < m_Expr.Length && m_Expr[m_Pos] == c)
            {
                m_Pos++;
                return true;
            }
            return false;
        }

        private double ParseSum()
        {
            double value = ParseProduct();
            while (true)
            {
                // The loop makes + and - left-associative: "8-3-2" is (8-3)-2 = 3.
                if (Take('+')) value += ParseProduct();
                else if (Take('-')) value -= ParseProduct();
                else return value;
            }
        }

        private double ParseProduct()
        {
            double value = ParsePower();
            while (true)
            {
                if (Take('*')) value *= ParsePower();
                else if (Take('/')) value /= ParsePower();
                else return value;
            }
        }

        private double ParsePower()
        {
            double value = ParseUnary();
            if (Take('^'))
                value = Math.Pow(value, ParsePower());
            return value;
        }

        private double ParseUnary()
        {
            // Unary signs bind tighter than ^: "-2^2" negates 2 first and gives 4.
            if (Take('-')) return -ParseUnary();
            if (Take('+')) return ParseUnary();
            return ParseOperand();
        }

        private double ParseOperand()
        {
            SkipBlanks();
            if (Take('('))
            {
                double value = ParseSum();
                if (!Take(')')) throw new FormatException();
                return value;
            }
            int start = m_Pos;
            // Digits and dots are scanned freely; "1.2.3" or a bare "1e" makes double.Parse throw
            // FormatException.
            if (m_Pos < m_Expr.Length && (char.IsDigit(m_Expr[m_Pos]) || m_Expr[m_Pos] == '.'))
            {
                while (m_Pos < m_Expr.Length && (char.IsDigit(m_Expr[m_Pos]) || m_Expr[m_Pos] == '.'))
                    m_Pos++;
                if (m_Pos < m_Expr.Length && (m_Expr[m_Pos] == 'E' || m_Expr[m_Pos] == 'e'))
                {
                    m_Pos++;
                    if (m_Pos < m_Expr.Length && (m_Expr[m_Pos] == '+' || m_Expr[m_Pos] == '-')) m_Pos++;
                    while (m_Pos < m_Expr.Length && char.IsDigit(m_Expr[m_Pos])) m_Pos++;
                }
                return double.Parse(m_Expr.Substring(start, m_Pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            // A function name is letters only and case-insensitive, and it must be followed by
            // '('. A bare "PI" fails, so "PI()" is needed.
            while (m_Pos < m_Expr.Length && char.IsLetter(m_Expr[m_Pos]))
                m_Pos++;
            string name = m_Expr.Substring(start, m_Pos - start).ToUpperInvariant();
            if (name == "" || !Take('('))
                throw new FormatException();
            List<double> args = new List<double>();
            if (!Take(')'))
            {
                // Both ';' and ',' separate arguments, e.g. "ROUND(2.5;0)" gives 3.
                do args.Add(ParseSum()); while (Take(';') || Take(','));
                if (!Take(')')) throw new FormatException();
            }
            return CallFunction(name, args);
        }

        private static double CallFunction(string name, List<double> args)
        {
            switch (name)
            {
                case "PI": if (args.Count == 0) return Math.PI; break;
                case "SQRT": if (args.Count == 1) return Math.Sqrt(args[0]); break;
                case "ABS": if (args.Count == 1) return Math.Abs(args[0]); break;
                case "SIN": if (args.Count == 1) return Math.Sin(args[0]); break;
                case "COS": if (args.Count == 1) return Math.Cos(args[0]); break;
                case "TAN": if (args.Count == 1) return Math.Tan(args[0]); break;
                case "RADIANS": if (args.Count == 1) return args[0] * Math.PI / 180; break;
                // The digits are cast to int; outside 0..15 Math.Round throws
                // ArgumentOutOfRangeException, which is caught as ArgumentException and gives
                // "NAN".
                case "ROUND": if (args.Count == 2) return Math.Round(args[0], (int)args[1], MidpointRounding.AwayFromZero); break;
                // SUM takes any number of arguments; "SUM()" is 0.
                case "SUM":
                    double sum = 0;
                    foreach (double a in args) sum += a;
                    return sum;
            }
            // An unknown name or a wrong argument count ends as "NAN".
            throw new FormatException();
        }
    }
}
