/*
 * Expands placeholder text used in filter values and function arguments. Solve works in a fixed
 * order: ##name## field references are replaced with values from the context, then "=Name(args)"
 * calls are replaced by results from the registered function list, then numeric target types are
 * evaluated as arithmetic unless the text began with an apostrophe. Function arguments are split
 * on top-level commas and each is fed back into Solve, so nested calls and references inside
 * arguments resolve recursively. SolveDeep applies the same expansion to every filter value in a
 * filter group tree.
 */
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelriVex.Rules
{
    public static class PlaceholderSolver
    {
        /// <summary>
        /// Turns one ##name## match into its replacement text: the field's display value, "0" for
        /// an empty numeric, currency, auto-increment or boolean field, or a marker naming an
        /// unknown field, which stays visible in the output.
        /// </summary>
        private static string ResolveFieldReference(Match match, IPlaceholderContext placeholderContext)
        {
            if (placeholderContext == null || placeholderContext.FieldReferences == null)
            {
                return null;
            }

            // Drops the two leading and two trailing hash signs, so "##amount##" gives "amount";
            // the pattern also accepts "####", which gives an empty name.
            var fieldName = match.Value.Substring(2, match.Value.Length - 4);

            if (placeholderContext.FieldReferences.FieldExists(fieldName))
            {
                object entry = placeholderContext.FieldReferences[fieldName];
                // Default values
                if (entry == null &&
                    (placeholderContext.FieldReferences.GetDataType(fieldName) == DataType.DOUBLE ||
                     placeholderContext.FieldReferences.GetDataType(fieldName) == DataType.INTEGER ||
                     placeholderContext.FieldReferences.GetDataType(fieldName) == DataType.CURRENCY ||
                     placeholderContext.FieldReferences.GetDataType(fieldName) == DataType.AUTOINCREMENT ||
                     placeholderContext.FieldReferences.GetDataType(fieldName) == DataType.BOOLEAN))
                {
                    return "0";
                }

                // A missing display value becomes an empty string, so the reference disappears
                // from the text.
                return placeholderContext.FieldReferences.GetDisplayValue(fieldName) ?? "";
            }
            else
            {
                return "[" + fieldName + " not found ]";
            }
        }

        public static string ReplaceFieldReferences(string input, IPlaceholderContext placeholderContext)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Each run of word characters, dots and hyphens between double hash signs is
                // passed to ResolveFieldReference; surrounding text is kept, and null or empty
                // input gives "".
                return Regex.Replace(input, @"##[\w\.-]*##", a => ResolveFieldReference(a, placeholderContext));
            }

            return "";
        }

        /// <summary>
        /// Resolves placeholders on the group returned by Copy rather than on filterGroup itself,
        /// and returns that copy; a null group gives null.
        /// </summary>
        public static EcmClientFilterGroup SolveDeep(EcmClientFilterGroup filterGroup, IPlaceholderContext placeholderContext)
        {
            if (filterGroup == null)
            {
                return null;
            }

            EcmClientFilterGroup cloned = filterGroup.Copy();
            SolveDeepInternal(cloned, placeholderContext);
            return cloned;
        }

        private static void SolveDeepInternal(EcmClientFilterGroup filterGroup, IPlaceholderContext placeholderContext)
        {
            foreach (EcmClientFilter filter in filterGroup.Filters)
            {
                // Each value is solved with its field's data type; without a field STRING is used,
                // so no arithmetic applies, and a null or empty value comes back as "".
                filter.value1 = Solve(filter.value1, filter.EcmField?.DataType ?? DataType.STRING, placeholderContext);
                filter.value2 = Solve(filter.value2, filter.EcmField?.DataType ?? DataType.STRING, placeholderContext);
            }

            foreach (EcmClientFilterGroup group in filterGroup.Groups)
            {
                // Nested groups are walked recursively, so filters at any depth are solved.
                SolveDeepInternal(group, placeholderContext);
            }
        }

        /// <summary>
        /// Field references are expanded before the apostrophe check, so a field value beginning
        /// with an apostrophe also switches arithmetic off; function calls are expanded before
        /// arithmetic, so their results take part in the calculation.
        /// </summary>
        public static string Solve(string target, DataType targetType, IPlaceholderContext placeholderContext)
        {
            // replaces ## field references
            if (string.IsNullOrEmpty(target))
            {
                return "";
            }

            target = ReplaceFieldReferences(target, placeholderContext);

            // check for literal escape symbols
            bool wasArithemtic = true;
            if (target.StartsWith("'"))
            {
                wasArithemtic = false;
                target = target.Substring(1);
            }

            target = MatchFunctions(target, targetType, placeholderContext);

            // numeric targets are calculated as arithmetical expression
            if (wasArithemtic && (targetType == DataType.CURRENCY || targetType == DataType.DOUBLE || targetType == DataType.INTEGER))
            {
                (double, bool)? arithmeticResult = MathSolver.solve(target);
                // The calculated value replaces the text only when the solver reports success;
                // otherwise the text after function expansion is returned as it is. AUTOINCREMENT
                // targets are never calculated.
                if (arithmeticResult != null && arithmeticResult.Value.Item2)
                {
                    target = arithmeticResult.Value.Item1.ToString();
                }
            }

            return target;
        }

        /// <summary>
        /// Scans for the first complete "=Name(...)" call whose name is registered, replaces it
        /// with the function's result and rescans from the start, stopping once a full pass finds
        /// no known call. Example: in "x=SUM(1,2)" pStart is 1, pEnd is 5 and the call closes at 9,
        /// giving name "SUM" and parameters "1,2".
        /// </summary>
        public static string MatchFunctions(string target, DataType targetType, IPlaceholderContext placeholderContext)
        {
            var contEval = true;

            while (contEval)
            {
                contEval = false;

                var p = 0;

                var pStart = -1;
                var pEnd = -1;

                for (int i = 0; i < target.Length; i++)
                {
                    //func assignment symbol detected without brackets -> pstart
                    if (target[i] == '=' && pEnd == -1 && p == 0)
                    {
                        // Until an opening bracket is seen, each new '=' moves the start, so the
                        // last '=' before the bracket begins the call; an '=' inside the
                        // parameters is ignored.
                        pStart = i;
                    }

                    //func opening bracket
                    if (target[i] == '(')
                    {
                        // Brackets before any '=' are not counted, so plain grouping such as
                        // "(1+2)" never starts a call; only the bracket reaching depth one marks
                        // where the name ends.
                        if (pStart != -1)
                        {
                            p++;
                        }

                        if (p == 1)
                        {
                            pEnd = i;
                        }
                    }

                    // Parameter closing bracket
                    if (target[i] == ')')
                    {
                        if (p > 0)
                        {
                            p--;
                        }

                        // function call is complete
                        if (p == 0 && pStart > -1 && pEnd > -1)
                        {
                            var rawExpression = target.Substring(pStart, i - pStart + 1);
                            // The name is taken verbatim between '=' and '(' with no trimming, so
                            // "= SUM(1)" looks up " SUM".
                            var rawName = target.Substring(pStart + 1, pEnd - pStart - 1);
                            var rawParameters = target.Substring(pEnd + 1, i - pEnd - 1);

                            PlaceholderFunction func = TryGetFunction(rawName);
                            if (func != null)
                            {
                                string functionResult = InvokeRaw(func, rawParameters, targetType, placeholderContext);
                                // string.Replace swaps every identical occurrence of this call,
                                // not only the one just found.
                                target = target.Replace(rawExpression, functionResult);

                                // there might be more function calls to process, as long as we dont get rid of all function calls, the while loop will continue here
                                contEval = true;
                                // The text has changed length, so the indices are stale and the
                                // scan starts over.
                                break;
                            }
                            else
                            {
                                // no fitting function generator was found
                                // so reset pstart and pend indices and continue looking for a function call
                                pStart = -1;
                                pEnd = -1;
                            }
                        }
                    }
                }
            }

            return target;
        }

        private static string InvokeRaw(PlaceholderFunction func, string fParam, DataType targetType, IPlaceholderContext placeholderContext)
        {
            return func.Invoke(placeholderContext, SplitAndSolveParams(fParam, targetType, placeholderContext));
        }

        /// <summary>
        /// Splits parameter text on commas at bracket depth zero that are not inside a quoted
        /// parameter, strips one leading and one trailing apostrophe from each piece, and solves it
        /// with the caller's target type. Example: "'a,b', 3" yields "a,b" and "3".
        /// </summary>
        private static string[] SplitAndSolveParams(string fParam, DataType targetType, IPlaceholderContext placeholderContext)
        {
            if (fParam.Length == 0)
            {
                return new string[0];
            }

            // split and ignore comma within single quotes and function calls
            List<string> res = new List<string>();

            int p = 0; // bracket counter: detects opening and closing brackets
            int i = 0;
            int last_i = 0; // detects the cut index
            bool quoted = false; // quote detector: detects quote character
            bool inString = false; // quote state toggled by a further unescaped quote sign

            for (i = 0; i < fParam.Length; i++)
            {
                if (fParam[i] == '\'')
                {
                    // A quote at the start of a parameter, after any spaces, marks the parameter as
                    // quoted; later unescaped quotes toggle inString, which allows a comma to split.
                    if (string.IsNullOrWhiteSpace(fParam.Substring(last_i, i - last_i)))
                    {
                        // quoted is not cleared after a split: the next quoted parameter resets
                        // inString here, while an unquoted one still sees inString true, so its
                        // commas split.
                        quoted = true;
                        inString = false;
                    }
                    else
                    {
                        if (quoted && !inString)
                        {
                            // A backslash directly before the apostrophe escapes it, keeping
                            // commas protected; the guard above means inString only flips from
                            // false to true.
                            if (i == 0 || fParam[i - 1] != '\\')
                            {
                                inString = !inString;
                            }
                        }
                    }
                }

                // function call opening bracket
                if (fParam[i] == '(')
                {
                    // Brackets are counted even inside quoted text.
                    p++;
                }

                // function call closing bracket
                if (fParam[i] == ')')
                {
                    if (p > 0)
                    {
                        // Depth never drops below zero, so a stray ')' is ignored.
                        p--;
                    }
                }

                // comma is an independent param separator only if we are not in a function param call (not in one or more brackets)
                // and the parameter is either unquoted or its quote has been toggled
                if (fParam[i] == ',' && p == 0 && (!quoted || inString))
                {
                    var rparam = fParam.Substring(last_i, i - last_i).StripWhiteSpace();

                    if (rparam.StartsWith("'"))
                    {
                        // Only one apostrophe is removed, so for "''x'" the text "'x" reaches
                        // Solve and turns arithmetic off there.
                        rparam = rparam.Substring(1);
                    }

                    if (rparam.EndsWith("'"))
                    {
                        rparam = rparam.Substring(0, rparam.Length - 1);
                    }

                    // solve param
                    res.Add(Solve(rparam, targetType, placeholderContext).StripWhiteSpace());

                    last_i = i + 1;
                }
            }

            // remaining parameter without comma separator
            // need to solve this too, with its quotes removed like the others
            if (last_i <= fParam.Length - 1)
            {
                // This branch is skipped when the text ends in a comma, so "a," yields one
                // parameter, not an empty second one.
                var rparam = fParam.Substring(last_i, fParam.Length - last_i).StripWhiteSpace();

                if (rparam.StartsWith("'"))
                {
                    rparam = rparam.Substring(1);
                }

                if (rparam.EndsWith("'"))
                {
                    rparam = rparam.Substring(0, rparam.Length - 1);
                }

                res.Add(Solve(rparam, targetType, placeholderContext).StripWhiteSpace());
            }

            return res.ToArray();
        }

        /// <summary>
        /// Matches the name, then each non-null alias, by comparing upper-cased strings; the first
        /// candidate in list order wins, and a null list or no match gives null, which
        /// MatchFunctions treats as plain text.
        /// </summary>
        private static PlaceholderFunction TryGetFunction(string fName)
        {
            if (PlaceholderFunctions == null)
            {
                return null;
            }

            foreach (PlaceholderFunction candidate in PlaceholderFunctions)
            {
                if (candidate.Name.ToUpper() == fName.ToUpper())
                {
                    return candidate;
                }

                // match fName with any of the function alias
                foreach (string alias in candidate.Alias)
                {
                    if (alias != null && alias.ToUpper() == fName.ToUpper())
                    {
                        return candidate;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The property cannot be reassigned, but the list it holds can be changed, and every
        /// lookup sees its contents at call time.
        /// </summary>
        public static List<PlaceholderFunction> PlaceholderFunctions { get; } = PlaceholderFunction.StandardFunctions;
    }
}
