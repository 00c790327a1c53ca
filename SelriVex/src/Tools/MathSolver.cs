using System;
using System.Globalization;

namespace SelriVex.Tools
{
    /// <summary>
    /// Evaluates plain arithmetic: numbers, + - * /, parentheses and unary minus or plus, with
    /// the usual precedence ("2+3*4" is 14). Whitespace between tokens is ignored.
    /// </summary>
    public static class MathSolver
    {
        /// <summary>
        /// An unsigned decimal number as read from text.
        /// </summary>
        public class Number
        {
            public double value;

            public Number(double value)
            {
                this.value = value;
            }

            /// <summary>
            /// Reads the number at the start of text: digits with at most one decimal separator,
            /// '.' or ',' (so "3.5" and "3,5" are both 3.5; ".5" and "5." are allowed). There is
            /// no sign, exponent or thousands separator. Whitespace before and after the number
            /// is skipped. Returns the number and the unread rest, which is "" when the whole
            /// text was a number ("12.5 kg" gives 12.5 and "kg"); null when text does not start
            /// with a number.
            /// </summary>
            public static (Number number, string rest)? ParseGeneric(string text)
            {
                if (text == null)
                {
                    return null;
                }
                int pos = 0;
                var number = Read(text, ref pos);
                if (number == null)
                {
                    return null;
                }
                return (number, text.Substring(pos));
            }

            /// <summary>
            /// Reads a number at pos (skipping whitespace before and after it) and moves pos
            /// behind it; pos is left unchanged when there is no number.
            /// </summary>
            internal static Number Read(string text, ref int pos)
            {
                int i = SkipWhiteSpace(text, pos);
                int start = i;
                int digits = 0;
                bool separator = false;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (c >= '0' && c <= '9')
                    {
                        digits++;
                    }
                    else if ((c == '.' || c == ',') && !separator)
                    {
                        separator = true;
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
                if (digits == 0)
                {
                    return null;
                }
                string literal = text.Substring(start, i - start).Replace(',', '.');
                if (literal.EndsWith("."))
                {
                    literal += "0";
                }
                if (literal.StartsWith("."))
                {
                    literal = "0" + literal;
                }
                if (!double.TryParse(literal, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double value))
                {
                    return null;
                }
                pos = SkipWhiteSpace(text, i);
                return new Number(value);
            }
        }

        /// <summary>
        /// Evaluates expr. Returns null for null or blank input; (0, false) when expr is not a
        /// complete arithmetic expression ("3+", "4 apples", "(1"); (result, false) when the
        /// result is not a finite number (division by zero); otherwise (result, true).
        /// </summary>
        public static (double, bool)? solve(string expr)
        {
            if (string.IsNullOrWhiteSpace(expr))
            {
                return null;
            }
            try
            {
                int pos = 0;
                double result = ParseExpression(expr, ref pos);
                if (SkipWhiteSpace(expr, pos) != expr.Length)
                {
                    return (0, false);
                }
                return (result, !double.IsNaN(result) && !double.IsInfinity(result));
            }
            catch (FormatException)
            {
                return (0, false);
            }
        }

        /// <summary>
        /// expression := term (('+' | '-') term)*
        /// </summary>
        private static double ParseExpression(string text, ref int pos)
        {
            double value = ParseTerm(text, ref pos);
            while (true)
            {
                pos = SkipWhiteSpace(text, pos);
                if (pos >= text.Length)
                {
                    return value;
                }
                char op = text[pos];
                if (op != '+' && op != '-')
                {
                    return value;
                }
                pos++;
                double right = ParseTerm(text, ref pos);
                value = op == '+' ? value + right : value - right;
            }
        }

        /// <summary>
        /// term := factor (('*' | '/') factor)*
        /// </summary>
        private static double ParseTerm(string text, ref int pos)
        {
            double value = ParseFactor(text, ref pos);
            while (true)
            {
                pos = SkipWhiteSpace(text, pos);
                if (pos >= text.Length)
                {
                    return value;
                }
                char op = text[pos];
                if (op != '*' && op != '/')
                {
                    return value;
                }
                pos++;
                double right = ParseFactor(text, ref pos);
                value = op == '*' ? value * right : value / right;
            }
        }

        /// <summary>
        /// factor := ('-' | '+') factor | '(' expression ')' | number.
        /// </summary>
        private static double ParseFactor(string text, ref int pos)
        {
            pos = SkipWhiteSpace(text, pos);
            if (pos >= text.Length)
            {
                throw new FormatException("Unexpected end of expression.");
            }
            char c = text[pos];
            if (c == '-')
            {
                pos++;
                return -ParseFactor(text, ref pos);
            }
            if (c == '+')
            {
                pos++;
                return ParseFactor(text, ref pos);
            }
            if (c == '(')
            {
                pos++;
                double value = ParseExpression(text, ref pos);
                pos = SkipWhiteSpace(text, pos);
                if (pos >= text.Length || text[pos] != ')')
                {
                    throw new FormatException("Missing ')'.");
                }
                pos++;
                return value;
            }
            var number = Number.Read(text, ref pos);
            if (number == null)
            {
                throw new FormatException("Number expected at position " + pos + ".");
            }
            return number.value;
        }

        private static int SkipWhiteSpace(string text, int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
            return pos;
        }
    }
}
