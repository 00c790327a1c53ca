/*
 * Describes named placeholder functions and builds the standard set of them. Each entry pairs a
 * name, an optional example argument string and optional aliases with a delegate that turns a
 * context and an array of string arguments into a string. Invoke runs that delegate.
 * StandardFunctions returns a newly built list on each read, covering user and tenant lookups,
 * file metadata, numeric and string helpers, date and time helpers, and environment values.
 * Arguments arrive only as strings: numbers are read through ParseNice, and dates through the
 * context's value formatter. Missing or unparsable input usually gives a fixed fallback such as
 * "0", "" or the first argument rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SelriVex.Control;
using SelriVex.Tools;
using SelriVex.Tools.Logger;

namespace SelriVex.Rules
{
	/// <summary>
	/// Informmation über Funktionen für Platzhalter ("Verlängerungen" hinter ":")
	/// </summary>
	public class PlaceholderFunction
	{
		/// <summary>
		/// The context supplies user, file, formatting and environment values. The param array can
		/// be empty, so each implementation below checks its length before indexing into it.
		/// </summary>
		public delegate string PlaceholderMethod(IPlaceholderContext context, string[] param);

		/// <summary>
		/// Name is the primary lookup name. It starts as an empty string so Invoke's error text
		/// never contains null.
		/// </summary>
		public string Name        = "";
		public string Example     = "";
		/// <summary>
		/// Extra names for the same function. It is initialised to an empty array rather than null,
		/// so callers can iterate it without a check.
		/// </summary>
		public string[] Alias     = new string[0];
		/// <summary>
		/// Can stay null; Invoke turns that case into an error string instead of throwing.
		/// </summary>
		public PlaceholderMethod Method;


		/// <summary>
		/// Funktion ausführen
		/// </summary>
		/// <param name="context">context</param>
		/// <param name="param">Pararmeter</param>
		public string Invoke(IPlaceholderContext context, string[] param)
		{
			// With no delegate assigned, the result is an inline marker such as "[Error: FOO]",
			// which ends up in the substituted text.
			if (Method != null)
				return Method.Invoke(context, param);
			else
				return "[Error: " + Name + "]";
		}



		/// <summary>
		/// Erzeuge die Standardplatzhalter
		/// </summary>
		public static List<PlaceholderFunction> StandardFunctions
		{
			// Each access creates a new list and new PlaceholderFunction objects, so changes a
			// caller makes to one returned list do not show up in later reads.
			get
			{
				List<PlaceholderFunction> erg = new List<PlaceholderFunction>();

				// BACKENDUSER returns the same context value as USERNAME.
				erg.Add(new PlaceholderFunction() { Name = "BACKENDUSER", Method = (context, param) => context.UserName });
				erg.Add(new PlaceholderFunction() { Name = "USERDISPLAYNAME", Method = (context, param) => context.UserDisplayName });
				erg.Add(new PlaceholderFunction() { Name = "USERGROUPS", Example = "admin", Method = (context, param) =>
				{
					// An argument naming anyone other than the current user cannot be answered
					// from this context. The mismatch is logged on the rule channel, and an error
					// text is returned as the function's value. With no argument, or with the
					// current user's own name, the context's groups are returned.
					if (param.Length != 0 && param[0] != context.UserName)
					{
						Log.Error(LOG_CHANNEL.RULE, "=USERGROUPS(): No user info for: " + param[0]);
						return "No user info for '" + param[0] + "'!";
					}
					return context.UserGroups;
				}
				});

				erg.Add(new PlaceholderFunction() { Name = "USERLOCALE", Method = (context, param) => context.UserLocale});
				erg.Add(new PlaceholderFunction() { Name = "USERMAIL", Method = (context, param) => context.UserMail			});
				erg.Add(new PlaceholderFunction() { Name = "USERMAIL", Method = (context, param) => context.UserMail			});
				erg.Add(new PlaceholderFunction() { Name = "USERNAME", Method = (context, param) => context.UserName			});
				erg.Add(new PlaceholderFunction() { Name = "USERID", Method = (context, param) => context.UserId			});
				erg.Add(new PlaceholderFunction() { Name = "USERDISPLAYNAME", Method = (context, param) => context.UserDisplayName });
				erg.Add(new PlaceholderFunction() { Name = "USERNAMES", Method = (context, param) =>
				{
					// Same rule as USERGROUPS: only the current user's own name, or no argument,
					// yields a real value.
					if (param.Length != 0 && param[0] != context.UserName)
					{
						Log.Error(LOG_CHANNEL.RULE, "=USERNAMES(): No user info for: " + param[0]);
						return "No user info for '" + param[0] + "'!";
					}
					return context.UserName;
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "USERNAMESANDGROUPS", Method = (context, param) =>
				{
					if (param.Length != 0 && param[0] != context.UserName)
					{
						Log.Error(LOG_CHANNEL.RULE, "=USERNAMESANDGROUPS(): No user info for: " + param[0]);
						return "No user info for '" + param[0] + "'!";
					}
					// Name and groups are joined with ";". For user "u1" with groups "g1;g2", the
					// result is "u1;g1;g2".
					return context.UserName + ";" + context.UserGroups;
				}
				});

				// With no parameter name the result is "". Otherwise the context looks up the
				// named user parameter.
				erg.Add(new PlaceholderFunction() { Name = "USERPARAM", Method = (context, param) => param.Length == 0 ? "" : context.GetUserParam(param[0]) });

				erg.Add(new PlaceholderFunction() { Name = "CUSTOMERREFID", Method = (context, param) => context.TenantRefId});

				// Gives "" when the context has no file date. Otherwise the date is formatted by
				// the context's value formatter.
				erg.Add(new PlaceholderFunction() { Name = "FILEDATE", Method = (context, param) => context.FileDate.HasValue ? context.ValueFormatter.FormatDateTime(context.FileDate.Value) : "" });
				erg.Add(new PlaceholderFunction() { Name = "FILENAME", Method = (context, param) => context.FileName });
				// Path.GetExtension keeps the leading dot, so "plan.pdf" gives ".pdf". The
				// EXTENSION function further down drops the dot.
				erg.Add(new PlaceholderFunction() { Name = "FILEEXTENSION", Method = (context, param) => Path.GetExtension(context.FileName) });
				erg.Add(new PlaceholderFunction() { Name = "FILESIZEHR", Method = (context, param) => HRStrings.HRFileSize(context.FileSize) });
				// FILESIZE returns the raw number as text, while FILESIZEHR above formats the same
				// size through HRStrings.
				erg.Add(new PlaceholderFunction() { Name = "FILESIZE", Method = (context, param) => context.FileSize.ToString() });
				erg.Add(new PlaceholderFunction() { Name = "FILETYPE", Method = (context, param) => context.FileType });

				// The result is a flag string: "1" if the first argument parses as a number,
				// otherwise "0". Missing input also gives "0".
				erg.Add(new PlaceholderFunction() { Name = "ISNUMERIC", Example = "156", Method = (context, param) => param.Length == 0 ? "0" : (param[0].ParseNice(out float val) ? "1" : "0") });
				erg.Add(new PlaceholderFunction() { Name = "ABS", Example = "-111", Method = (context, param) => param.Length == 0 ? "0" : (param[0].ParseNice(out float val) ? (Math.Abs(val).ToString()) : "0") });
				// Unparsable items add nothing to the sum but still count in the divisor. "1,x,5"
				// gives (1+0+5)/3 = 2.
				erg.Add(new PlaceholderFunction() { Name = "AVG", Example = "1,2,100", Method = (context, param) => { float val = 0; foreach (string item in param) { if (item.ParseNice(out float inndrval)) val += inndrval; } return param.Length == 0 ? "0" : (val / param.Length).ToString(); } });
				erg.Add(new PlaceholderFunction() { Name = "CEIL", Example = "3.14159", Method = (context, param) => param.Length == 0 ? "0" : (param[0].ParseNice(out float val) ? (Math.Ceiling(val).ToString()) : "0") });
				erg.Add(new PlaceholderFunction() { Name = "CURRENCYWORDS", Example = "10.5,2", Method = (context, param) => param.Length == 0 ? "0" : param[0] });
				// A missing or unparsable argument gives "0", the same as ABS and CEIL.
				erg.Add(new PlaceholderFunction() { Name = "FLOOR", Example = "3.14159", Method = (context, param) => param.Length != 0 && param[0].ParseNice(out float val) ? (Math.Floor(val).ToString()) : "0" });
				// The running value starts from the first argument, or 0 if it does not parse. The
				// loop then goes over all arguments, including the first again. "2,4,-3" gives 4.
				// With "x,-3,-5" the 0 start value stays in the comparison, so the result is 0.
				erg.Add(new PlaceholderFunction() { Name = "MAX", Example = "2,4,-3", Method = (context, param) => { if (param.Length == 0) return "0"; float val = 0; param[0].ParseNice(out val); foreach (string item in param) { if (item.ParseNice(out float inndrval)) val = Math.Max(val, inndrval); } return val.ToString(); } });
				// MIN mirrors MAX. With "2,4,-3" the result is -3, and an unparsable first
				// argument again brings the start value 0 into the comparison.
				erg.Add(new PlaceholderFunction() { Name = "MIN", Example = "2,4,-3", Method = (context, param) => { if (param.Length == 0) return "0"; float val = 0; param[0].ParseNice(out val); foreach (string item in param) { if (item.ParseNice(out float inndrval)) val = Math.Min(val, inndrval); } return val.ToString(); } });
				erg.Add(new PlaceholderFunction() { Name = "PI", Example = "5", Method = (context, param) =>
				{
					// The argument is the number of decimal places, 5 by default. The two extra
					// characters are the leading "3" and the separator, so 5 gives "3.14159". The
					// text is cut off, not rounded. A non-numeric argument sets numDig to 0
					// through TryParse and yields just "3" plus the separator. The separator comes
					// from the current culture's number format.
					int numDig = 5;
					if (param.Length != 0) int.TryParse(param[0], out numDig);
					string formattedPi = Math.PI.ToString();

					if (formattedPi.Length <= (2 + numDig)) return formattedPi;
					else return formattedPi.Substring(0, (2 + numDig));
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "RANDOM", Example = "3", Method = (context, param) =>
				{
					// The argument is the number of random decimal digits, 8 by default. A
					// non-numeric argument parses to 0 and produces an empty string. A new Random
					// instance is created on each call.
					int numDig = 8;
					if (param.Length != 0) int.TryParse(param[0], out numDig);

					StringBuilder sb = new StringBuilder();
					Random rnd = new Random();
					for (int i = 0; i < numDig; ++i)
						sb.Append(rnd.Next(0, 10));
					return sb.ToString();
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "ROUND", Example = "3.13149,2", Method = (context, param) =>
				{
					if (param.Length == 0) return "0";
					// With a single argument the value is returned untouched, without being
					// parsed.
					if (param.Length == 1) return param[0];
					param[0].ParseNice(out float val);
					int.TryParse(param[1], out int round);
					// "3.13149,2" gives 3.13. An unparsable value counts as 0, and an unparsable
					// digit count as 0. Math.Round uses banker's rounding by default, so midpoints
					// go to the even neighbour.
					return Math.Round(val, round).ToString();
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "ROUNDTO", Example = "3.13149,5", Method = (context, param) =>
				{
					if (param.Length == 0) return "0";
					if (param.Length == 1) return param[0];
					param[0].ParseNice(out float val);
					int.TryParse(param[1], out int round);
					// Rounds to the nearest multiple of the second argument: "17,5" gives
					// Round(3.4) * 5 = 15.
					return (Math.Round(val / round) * round).ToString();
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "EVAL", Example = "3+4", Method = (context, param) =>
				{
					if (param.Length != 0)
					{
						// The result is used only when the solver returns a value whose second
						// tuple item is true. In every other case the function falls through to
						// "0".
						var solve = MathSolver.solve(param[0]);
						if (solve.HasValue && solve.Value.Item2) return solve.Value.Item1.ToString();
					}
					return "0";
				}
				});

				erg.Add(new PlaceholderFunction() { Name = "COALESCE", Example = "null,,Test1,null,Test2", Method = (context, param) =>
																																				{
																																					foreach (string item in param)
																																					{
																																						// Blank entries and the literal "null" are skipped
																																						// after whitespace is stripped. The first remaining
																																						// item is returned in its original, unstripped form.
																																						// "null,,Test1,null,Test2" gives "Test1". When
																																						// nothing qualifies, the text "null" is returned.
																																						string stripped = item.StripWhiteSpace();
																																						if (stripped.Length > 0 && stripped != "null")
																																							return item;
																																					}

																																					return "null";
																																				} });
				// Removes every character outside the listed set and keeps the rest. "+Test<String#"
				// becomes "+TestString".
				erg.Add(new PlaceholderFunction() { Name = "DATEV_FORMAT", Example = "+Test<String#", Method = (context, param) => param.Length != 0 ? Regex.Replace(param[0], @"[^\$\%\&\*\/A-Za-z0-9\-\+]", "") : "" });
				// Cuts the text into blocks of the given size joined by a delimiter, a space by
				// default. When the third argument is true, the text is reversed before cutting
				// and reversed again afterwards, so the short block lands at the front. Example
				// "SAMPLETEXT,3,true,-": reversed to "TXETELPMAS", cut into "TXE-TEL-PMA-S", and
				// reversed back to "S-AMP-LET-EXT".
				erg.Add(new PlaceholderFunction() { Name = "BLOCKFORMAT", Example = "SAMPLETEXT,3,true,-", Method = (context, param) =>
				{
					if (param.Length == 0) return "";
					if (param.Length == 1) return param[0];
					int blockSize = 0;
					bool levelForward = false;
					string delimiter = " ";
					// A non-numeric or zero block size returns the text unchanged.
					if ((param.Length > 1) && !int.TryParse(param[1], out blockSize))
						return param[0];
					if ((param.Length > 1) && (blockSize == 0))
						return param[0];
					if (param.Length > 2)
						levelForward = ValueComparator.ParseBoolean(param[2]);
					if (param.Length > 3)
						delimiter = param[3];

					int numberOfBlocks = 0;
					int sindex = 0;
					int rest = param[0].Length % blockSize;
					string erg = "";
					string rerg = "";
					if (levelForward)
						rerg = new string(param[0].Reverse().ToArray());
					else
						rerg = param[0];

					// When the length divides evenly, the last full block is added after the loop
					// without a trailing delimiter, so the loop runs one time fewer. "ABCDEF" with
					// size 3 gives "ABC " from the loop and then "DEF". Empty text gives -1
					// blocks, so the loop is skipped and the result is "".
					if (rest == 0)
						numberOfBlocks = (rerg.Length / blockSize) - 1;
					else
						numberOfBlocks = rerg.Length / blockSize;

					for (int i = 0; i < numberOfBlocks; i++)
					{
						erg = erg + rerg.Substring(sindex, blockSize) + delimiter;
						sindex += blockSize;
					}

					// A remainder becomes the final, shorter block. Otherwise the last full block
					// is appended, provided the text is at least one block long.
					if (rest > 0)
						erg += rerg.Substring(sindex, rest);
					else if (rerg.Length >= blockSize)
						erg += rerg.Substring(sindex, blockSize);

					if (levelForward)
						erg = new string(erg.Reverse().ToArray());

					return erg;
				}
				});

				erg.Add(new PlaceholderFunction() { Name = "DECRYPT", Example = "ToDo", Method = (context, param) => param.Length != 0 ? param[0] : "" });
				erg.Add(new PlaceholderFunction() { Name = "ENCRYPT", Example = "ToDo", Method = (context, param) => param.Length != 0 ? param[0] : "" });
				// Returns the text after the last dot, without the dot: "bauplan.pdf" gives "pdf".
				// Text without a dot comes back whole, and a trailing dot gives "".
				erg.Add(new PlaceholderFunction() { Name = "EXTENSION", Example = "bauplan.pdf", Method = (context, param) =>
																																{
																																	if (param.Length == 0) return "";
																																	int loc = param[0].LastIndexOf('.');
																																	if (loc == -1) return param[0];
																																	if (loc == param[0].Length - 1) return "";
																																	return param[0].Substring(loc + 1);
																																} });
				// Counts UTF-16 code units of the first argument. Missing input gives "0".
				erg.Add(new PlaceholderFunction() { Name = "LENGTH", Example = "SAMPLETEXT", Method = (context, param) => param.Length == 0 ? "0" : param[0].Length.ToString() });
				// Fewer than three arguments return the text unchanged. Otherwise every occurrence
				// of the second argument is replaced by the third.
				erg.Add(new PlaceholderFunction() { Name = "REPLACE", Example = "SAMPLETEXT", Method = (context, param) => param.Length != 0 ? param.Length >= 3 ? param[0].Replace(param[1], param[2]) : param[0] : "" });


				// Uses the current culture's casing rules. As with UPPERCASE, missing input gives
				// "0" rather than "".
				erg.Add(new PlaceholderFunction() { Name = "LOWERCASE", Example = "SAMPLETEXT", Method = (context, param) => param.Length != 0 ? param[0].ToLower() : "0" });
				erg.Add(new PlaceholderFunction() { Name = "NEWLINE", Method = (context, param) => "\n" });

				// The fill string is appended once per missing character, so a multi-character
				// fill repeats whole. "123,5,0" gives "00123", and "7,3,ab" gives "abab7". An
				// unparsable width counts as 0 and adds no padding, and text already at or beyond
				// the width is not shortened.
				erg.Add(new PlaceholderFunction() { Name = "PAD_LEFT", Example = "123,5,0", Method = (context, param) =>
				{
					if (param.Length < 3) return param.Length == 0 ? "" : param[0];
					int numDig = 0;
					int.TryParse(param[1], out numDig);

					StringBuilder sb = new StringBuilder();
					if (param[0].Length < numDig)
						for (int i = 0; i < (numDig - param[0].Length); ++i)
							sb.Append(param[2]);
					sb.Append(param[0]);

					return sb.ToString();
				}
				});
				// Mirrors PAD_LEFT with the fill after the text: "123,5,0" gives "12300".
				erg.Add(new PlaceholderFunction() { Name = "PAD_RIGHT", Example = "123,5,0", Method = (context, param) =>
				{
					if (param.Length < 3) return param.Length == 0 ? "" : param[0];
					int numDig = 0;
					int.TryParse(param[1], out numDig);

					StringBuilder sb = new StringBuilder();
					sb.Append(param[0]);
					if (param[0].Length < numDig)
						for (int i = 0; i < (numDig - param[0].Length); ++i)
							sb.Append(param[2]);

					return sb.ToString();
				}
				});
				// Splits on the first character of the separator argument and rejoins parts from
				// the start index up to, but not including, an optional end index in the fourth
				// argument. "a_b_c_d_e,_,2" gives "c_d_e". Adding ",4" gives "c_d". The end index
				// is used only when it is smaller than the number of parts, and indexes outside
				// the part range are skipped.
				erg.Add(new PlaceholderFunction() { Name = "SPLIT", Example = "a_b_c_d_e,_,2", Method = (context, param) =>
				{
					if (param.Length < 3) return param.Length == 0 ? "" : param[0];
					int index = 0;
					int.TryParse(param[2], out index);
					if (param[1].Length == 0)
						return param[0];
					char split = param[1][0];
					var part = param[0].Split(split);
					int num = part.Length;
					if ((param.Length > 3) && int.TryParse(param[3], out int partNum) && (partNum < num))
						num = partNum;
					StringBuilder erg = new StringBuilder();
					bool first = true;
					for (int i = index; i < num; ++i)
					{
						if (i < 0 || i >= part.Length) continue;
						if (!first) erg.Append(split);
						erg.Append(part[i]);
						first = false;
					}
					return erg.ToString();
				}
				});
				// Returns the zero-based position from IndexOf, or -1 when not found. "ABCD,BC"
				// gives "1".
				erg.Add(new PlaceholderFunction() { Name = "STRPOS", Example = "ABCD,BC", Method = (context, param) => param.Length < 2 ? "0" : (param[0].IndexOf(param[1]).ToString()) });
				erg.Add(new PlaceholderFunction() { Name = "SUBSTR", Example = "ABCDEFG,0,4", Method = (context, param) =>
				{
					if (param.Length < 1) return "";
					if (param.Length < 2) return param[0];
					// With two arguments the text from the start index to the end is returned. A
					// start at or past the end gives "".
					if (param.Length < 3)
					{
						int.TryParse(param[1], out int tmp);
						return tmp >= param[0].Length ? "" : param[0].Substring(tmp);
					}
					int.TryParse(param[1], out int index);
					int.TryParse(param[2], out int length);
					if (index >= param[0].Length) return "";
					// A length reaching the end is clamped to the rest of the text: "ABCDEFG,5,4"
					// gives "FG", while "ABCDEFG,0,4" gives "ABCD".
					if (index + length >= param[0].Length) return param[0].Substring(index);
					return param[0].Substring(index, length);
				}
				});
				// Uppercases only the first character and leaves the rest as it is. UCFIRST below
				// has the identical body.
				erg.Add(new PlaceholderFunction() { Name = "UPPERFIRST", Example = "sample text", Method = (context, param) => param.Length >= 1 ? (param[0].Length == 0 ? "" : (param[0].Substring(0, 1).ToUpper() + param[0].Substring(1))) : "" });
				erg.Add(new PlaceholderFunction() { Name = "UCFIRST", Example = "sample text", Method = (context, param) => param.Length >= 1 ? (param[0].Length == 0 ? "" : (param[0].Substring(0, 1).ToUpper() + param[0].Substring(1))) : "" });
				erg.Add(new PlaceholderFunction() { Name = "UCWORDS", Example = "sample text", Method = (context, param) =>
				{
					if (param.Length < 1) return "";
					if (param[0].Length == 0) return "";
					// Splits on single spaces, so runs of spaces survive as empty items that still
					// receive a separator. "sample  text" gives "Sample  Text".
					var splited = param[0].Split(' ');
					StringBuilder erg = new StringBuilder();
					bool first = true;
					foreach (string item in splited)
					{
						if (!first) erg.Append(' ');
						if (item.Length > 0)
							erg.Append(item.Substring(0, 1).ToUpper() + item.Substring(1));
						first = false;
					}
					return erg.ToString();
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "UPPERCASE", Example = "sample text", Method = (context, param) => param.Length != 0 ? param[0].ToUpper() : "0" });

				erg.Add(new PlaceholderFunction() { Name = "CALC_DATE", Example = "01.01.2012,4,2,9", Method = (context, param) =>
				{
					if (param.Length == 0) return "0";
					if (param.Length > 3)
					{
						// The parse also returns a formatting delegate, which renders the result.
						// The fields are applied as years, then months, then days, and the order
						// matters: from 31.01.2012, one month clamps to 29.02.2012 before a day is
						// added, giving 01.03.2012. The sample adds 9 years, 2 months and 4 days
						// to 1 January 2012, giving 5 March 2021. Fewer than four arguments, or an
						// unparsable date, return the first argument unchanged.
						if (param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime date, out var dateToString))
						{
							int.TryParse(param[1], out int dayCount);
							int.TryParse(param[2], out int monthCount);
							int.TryParse(param[3], out int yearCount);

							return dateToString(date.AddYears(yearCount).AddMonths(monthCount).AddDays(dayCount));
						}
						return param[0];
					}
					return param[0];
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "CALC_DATETIME", Example = "01.01.2012 12:00,1,5,30", Method = (context, param) =>
				{
					if (param.Length == 0) return "0";
					if (param.Length > 3)
					{
						// Like CALC_DATE, but the three numbers are hours, minutes and seconds,
						// applied in that order.
						if (param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime date, out var dateToString))
						{
							int.TryParse(param[1], out int hourCount);
							int.TryParse(param[2], out int minuteCount);
							int.TryParse(param[3], out int seccondCount);

							return dateToString(date.AddHours(hourCount).AddMinutes(minuteCount).AddSeconds(seccondCount));
						}
						return param[0];
					}
					return param[0];
				}
				});

				erg.Add(new PlaceholderFunction() { Name = "DATE_DIFF", Example = "01.01.2012 11:15,01.01.2012 11:45", Method = (context, param) =>
																																							{
																																								if (param.Length < 2) return "0";
																																								string mode = "";
																																								if (param.Length > 2)
																																									mode = param[2]?.ToLower();
																																								// Both dates go through the formatter's
																																								// TryParseDateTime. A failure on either one gives
																																								// "0".
																																								if (context.ValueFormatter.TryParseDateTime(param[0], out DateTime d1) && context.ValueFormatter.TryParseDateTime(param[1], out DateTime d2))
																																								{
																																									// "year" subtracts only the year numbers, so
																																									// 31.12.2011 to 01.01.2012 gives 1.
																																									if (mode == "year") return (d2.Year - d1.Year).ToString();
																																									TimeSpan diff = d2.Subtract(d1);
																																									if (mode == "quarter" || mode == "q")
																																									{
																																										// Integer division truncates toward zero: from
																																										// November 2012 to February 2013 the result is 4 +
																																										// (2-11)/3 = 4 - 3 = 1 quarter.
																																										int erg = (d2.Year - d1.Year) * 4;
																																										erg += (d2.Month - d1.Month) / 3;
																																										return erg.ToString();
																																									}
																																									if (mode == "month" || mode == "m")
																																									{
																																										// Counts calendar month boundaries and ignores the
																																										// day of month.
																																										int erg = (d2.Year - d1.Year) * 12;
																																										erg += d2.Month - d1.Month;
																																										return erg.ToString();
																																									}

																																									if (mode == "dayofyear" || mode == "day" || mode == "d") return diff.TotalDays.ToString();
																																									if (mode == "week" || mode == "w") return (diff.TotalDays / 7).ToString();
																																									if (mode == "hour" || mode == "h") return diff.TotalHours.ToString();
																																									if (mode == "second" || mode == "sec" || mode == "s") return diff.TotalSeconds.ToString();
																																									if (mode == "millisecond" || mode == "milli" || mode == "ms") return diff.TotalMilliseconds.ToString();
																																									// Any other mode, including none, returns total
																																									// minutes. The sample gives "30". The remaining
																																									// modes return fractional totals of the TimeSpan.
																																									return diff.TotalMinutes.ToString();
																																								}
																																								return "0";
																																							} });
				erg.Add(new PlaceholderFunction() { Name = "TIME_DIFF", Example = "31.07.2019 20:00, 31.07.2019 01:00,hour,true", Method = (context, param) =>
				{
					if (param.Length < 2) return "00:00";
					// Only the time of day is compared; the dates themselves are ignored. From
					// 20:00 to 01:00 the difference is -19 hours.
					if (context.ValueFormatter.TryParseDateTime(param[0], out DateTime d1) && context.ValueFormatter.TryParseDateTime(param[1], out DateTime d2))
					{
						TimeSpan diff = d2.TimeOfDay.Subtract(d1.TimeOfDay);

						// Only a fourth argument that is present and not exactly "true" adds a day
						// to a negative difference, turning -19 hours into 5. Without a fourth
						// argument the difference stays negative.
						if ((param.Length > 3) && (param[3] != "true") && (diff.TotalHours < 0))
							diff = diff.Add(new TimeSpan(1, 0, 0, 0));

						// Modes are compared case-sensitively here, and "m" means minutes, unlike
						// DATE_DIFF. An unknown mode falls through to "00:00".
						string mode = (param.Length > 2 ? param[2] : "time");
						if (mode == "hour" || mode == "h") return diff.TotalHours.ToString();
						if (mode == "minute" || mode == "m") return diff.TotalMinutes.ToString();
						if (mode == "second" || mode == "sec" || mode == "s") return diff.TotalSeconds.ToString();
						if (mode == "millisecond" || mode == "milli" || mode == "ms") return diff.TotalMilliseconds.ToString();
						// A custom TimeSpan format shows no minus sign, so -19:00 is rendered as
						// "19:00".
						if (mode == "time") return diff.ToString(@"hh\:mm");
						// Duration adds 24 hours when the first time is still later and shows hours as
						// at least two digits. The minutes are what is left after the whole hours.
						if (mode == "duration")
						{
							TimeSpan dur = diff < TimeSpan.Zero ? diff.Add(new TimeSpan(1, 0, 0, 0)) : diff;
							return ((int)dur.TotalHours).ToString("D2") + ":" + dur.Minutes.ToString("D2");
						}
					}
					return "00:00";
				} });

				erg.Add(new PlaceholderFunction() { Name = "DAYOFMONTH", Example = "01.01.2012", Method = (context, param) =>
																																{
																																	DateTime input = DateTime.Now;
																																	// A missing or unparsable date falls back to the
																																	// current local time. MONTH, YEAR and the other name
																																	// and weekday functions below share this fallback.
																																	if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																		input = i;
																																	return input.Day.ToString();
																																} });
				erg.Add(new PlaceholderFunction() { Name = "DAYOFWEEK", Example = "01.01.2012", Method = (context, param) =>
																																{
																																	DateTime input = DateTime.Now;
																																	if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																		input = i;
																																	// Remaps .NET's Sunday-based numbering (Sunday 0 to
																																	// Saturday 6) to Monday 1 through Sunday 7. Sunday
																																	// gives (0+6)%7+1 = 7.
																																	return ((((int)input.DayOfWeek)+6) % 7 + 1).ToString();
																																} });
				erg.Add(new PlaceholderFunction() { Name = "ISWEEKDAY", Example = "01.01.2012", Method = (context, param) =>
                {
					DateTime input = DateTime.Now;
					if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
						input = i;
					// "1" for Monday to Friday, "0" for Saturday and Sunday.
					return (((input.DayOfWeek == DayOfWeek.Saturday) || (input.DayOfWeek == DayOfWeek.Sunday)) ? "0" : "1");
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "ISWEEKEND", Example = "01.01.2012", Method = (context, param) =>
				{
					DateTime input = DateTime.Now;
					if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
						input = i;
					// The inverse of ISWEEKDAY: "1" only for Saturday and Sunday.
					return (((input.DayOfWeek != DayOfWeek.Saturday) && (input.DayOfWeek != DayOfWeek.Sunday)) ? "0" : "1");
				}
				});
				erg.Add(new PlaceholderFunction() { Name = "ISWORKDAY", Example = "01.01.2012", Method = (context, param) =>
				{
					DateTime input = DateTime.Now;
					if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
						input = i;
					// Only Sunday is excluded, so Saturday counts as a workday.
					return ((input.DayOfWeek == DayOfWeek.Sunday) ? "0" : "1");
				}
				});

				erg.Add(new PlaceholderFunction() { Name = "KW", Example = "01.01.2012", Method = (context, param) =>
				{
					// The week number uses the current culture's calendar and week rule, with
					// Monday fixed as the first day, so results differ between cultures. Unlike
					// the other date functions, an unparsable argument gives "0" instead of
					// falling back to now.
					var cal = DateTimeFormatInfo.CurrentInfo.Calendar;
					if (param.Length < 1)
						return cal.GetWeekOfYear(DateTime.Now, DateTimeFormatInfo.CurrentInfo.CalendarWeekRule, DayOfWeek.Monday).ToString();
					if (param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime test, out var tmp))
						return cal.GetWeekOfYear(test, DateTimeFormatInfo.CurrentInfo.CalendarWeekRule, DayOfWeek.Monday).ToString();
					return "0";
				}
				});



				erg.Add(new PlaceholderFunction() { Name = "MERGE_DATETIME", Example = "27.02.2018 11:15,01.01.2012 09:30", Method = (context, param) =>
																																								{
																																									// No arguments give the formatted DateTime.MinValue,
																																									// a single argument is returned as it is, and a
																																									// parse failure returns the first argument.
																																									if (param.Length < 1) return DateTime.MinValue.Format(context.ValueFormatter);
																																									if (param.Length < 2) return param[0];
																																									if (context.ValueFormatter.TryParseDateTime(param[0], out DateTime d1) && context.ValueFormatter.TryParseDateTime(param[1], out DateTime d2))
																																									{
																																										// Takes the date part from the first value and the
																																										// time from the second, down to seconds. The sample
																																										// gives 27.02.2018 09:30.
																																										return (new DateTime(d1.Year, d1.Month, d1.Day, d2.Hour, d2.Minute, d2.Second)).Format(context.ValueFormatter);
																																									}
																																									return param[0];
																																								} });
				erg.Add(new PlaceholderFunction() { Name = "MONTH", Example = "01.01.2012", Method = (context, param) =>
																														{
																															DateTime input = DateTime.Now;
																															if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																input = i;
																															// Returns the month as a number from 1 to 12 with no
																															// leading zero.
																															return input.Month.ToString();
																														} });
				erg.Add(new PlaceholderFunction() { Name = "MONTHFULL", Example = "01.01.2012", Method = (context, param) =>
																																{
																																	DateTime input = DateTime.Now;
																																	if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																		input = i;
																																	// Converts the month number to a name through
																																	// HRStrings; MONTHSHORT does the same with the short
																																	// form.
																																	return HRStrings.GetMonthFull(input.Month);
																																} });
				erg.Add(new PlaceholderFunction() { Name = "MONTHSHORT", Example = "01.01.2012", Method = (context, param) =>
																																{
																																	DateTime input = DateTime.Now;
																																	if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																		input = i;
																																	return HRStrings.GetMonthShort(input.Month);
																																} });
				// Both aliases resolve to the same delegate. The full date and time are formatted
				// through the context's value formatter.
				erg.Add(new PlaceholderFunction() { Name = "NOW", Alias = new string[] { "JETZT", "JETZE" }, Method = (context, param) => DateTime.Now.Format(context.ValueFormatter) });
				// Date only, through FormatDate, in contrast to NOW.
				erg.Add(new PlaceholderFunction() { Name = "TODAY", Alias = new string[] { "HEUTE" }, Method = (context, param) => context.ValueFormatter.FormatDate(DateTime.Now) });
				erg.Add(new PlaceholderFunction() { Name = "WEEKDAYFULL", Example = "01.01.2012", Method = (context, param) =>
																																{
																																	DateTime input = DateTime.Now;
																																	if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																		input = i;
																																	// The name comes from HRStrings for the .NET
																																	// DayOfWeek value. WEEKDAYSHORT uses the short form.
																																	return HRStrings.GetWeekDayFull(input.DayOfWeek);
																																} });
				erg.Add(new PlaceholderFunction() { Name = "WEEKDAYSHORT", Example = "01.01.2012", Method = (context, param) =>
																																{
																																	DateTime input = DateTime.Now;
																																	if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																		input = i;
																																	return HRStrings.GetWeekDayShort(input.DayOfWeek);
																																} });
				erg.Add(new PlaceholderFunction() { Name = "YEAR", Example = "01.01.2012", Alias = new string[] { "JAHR" }, Method = (context, param) =>
																																	{
																																		DateTime input = DateTime.Now;
																																		if (param.Length != 0 && param[0].TryParseAnyDateTime(context.ValueFormatter, out DateTime i, out var tmp))
																																			input = i;
																																		return input.Year.ToString();
																																	} });

				//Internal Functions
				erg.Add(new PlaceholderFunction() { Name = "ITERATOR", Method = (context, param) => context.Iterator.ToString() });
				// ARCH, OS and VERSION pass context values through unchanged.
				erg.Add(new PlaceholderFunction() { Name = "ARCH", Method = (context, param) => context.Architecture });
				erg.Add(new PlaceholderFunction() { Name = "OS", Method = (context, param) => context.OS });
				erg.Add(new PlaceholderFunction() { Name = "VERSION", Method = (context, param) => context.Version });


				// Without a parameter name the result is "". Otherwise the context supplies the
				// named global parameter.
				erg.Add(new PlaceholderFunction() { Name = "GLOBALPARAM", Method = (context, param) => param.Length != 0 ? context.GetGlobalParam(param[0]) : "" });

				return erg;
			}
		}
	}
}
