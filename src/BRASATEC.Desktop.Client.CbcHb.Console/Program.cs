/*
 * Runs a line-based command interpreter that builds and estimates a conjoint project through an
 * Automation object. Main reads the culture from the application settings. It then scans the
 * arguments twice: first to open the /out: log, so later messages are copied to it, and then for
 * /?, /in: and /estimate:, which add lines to a shared command queue. The loop takes one line at a
 * time from ReadLine, which empties that queue before reading the console. ParseCommand splits the
 * line, and the loop picks a branch from the lowercased operation. Converters turn arguments into
 * typed values or throw messages that the loop's catch prints.
 */
namespace BRASATEC.Desktop.Client.CbcHb.Console
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing.Imaging;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Text.RegularExpressions;
	using BRASATEC.Analysis.Cbc.Constraints;
	using BRASATEC.Data.Abstractions;
	using BRASATEC.Data.Conjoint.Attributes.Abstractions;
	using BRASATEC.Data.RespondentFilters.Abstractions;
	using BRASATEC.Data.VariableCoding.Abstractions;
	using BRASATEC.Desktop.Console.ConsoleExtensions;
	using BRASATEC.Desktop.Data;
	using BRASATEC.Desktop.WinForms.CbcHb.App;
	using BRASATEC.Shared.OperationResult;

	public class Program
	{
		#region Fields
		/// <summary>
		/// Queue of pending command lines filled by /in:, /estimate: and the run command. ReadLine
		/// removes from the front, so lines added later run after those already waiting.
		/// </summary>
		private static List<string> _inputFileCommands = new List<string>();
		/// <summary>
		/// Log target opened by /out:. While it is null, output goes only to the console. Every
		/// Write helper and ReadLine checks it before writing.
		/// </summary>
		private static TextWriter _writer = null;
		/// <summary>
		/// Current project, assigned only by createproject. Until a create succeeds it is null, so
		/// commands that call into it throw NullReferenceException, which the loop reports as no
		/// open project. estimateproject calls a static method and works without it.
		/// </summary>
		private static Automation _auto = null;
		/// <summary>
		/// When true, each command that ends in a caught exception is followed by a randomly chosen
		/// remark. The sarcasm command sets it.
		/// </summary>
		private static Boolean _sarcasm = false;
		/// <summary>
		/// Culture used for every Double parse (single numbers, arrays, matrices). Under a culture
		/// whose decimal separator is a comma, "0,5" reads as 0.5. Integer and Boolean conversion
		/// do not pass it.
		/// </summary>
		private static CultureInfo _locale = CultureInfo.InvariantCulture;
		#endregion
		#region Methods
		[STAThread]
		private static void Main(String[] args)
		{
			Console.Title = "Example Labs CBC/HB Command Interpreter";

			Program.WriteLine("CBC/HB Command Interpreter v{0}", GetVersion());

			//load application settings for the current culture
			try
			{
				// A failure to load the settings is swallowed and leaves the invariant culture in
				// place.
				var appSettings = new BRASATEC.Desktop.WinForms.CbcHb.App.ApplicationSettings();
				appSettings.Load();
				_locale = appSettings.CurrentCulture;
			}
			catch
			{
				_locale = CultureInfo.InvariantCulture;
			}

			// /out: is handled in a pass of its own so the log also captures the usage text and
			// file errors printed by the second pass, wherever /out: sits among the arguments.
			if (args != null && args.Length >= 1)
			{
				foreach (String arg in args)
				{
					// Prefix tests ignore case, so "/OUT:" matches too. If /out: is given twice,
					// the earlier writer is closed and the last path wins.
					if (arg.StartsWith("/out:", true, null))
					{
						_writer?.Close();
						// Substring(5) strips "/out:" and all quote characters are removed. The
						// file is overwritten rather than appended and written as UTF-8.
						_writer = new StreamWriter(arg.Substring(5).Replace("\"", ""), false, Encoding.UTF8);
						_writer.WriteLine("CBC/HB Command Interpreter v{0}", GetVersion());
					}
				}

				foreach (String arg in args)
				{
					// /? prints usage and ends the program before the loop. Lines already queued
					// by an earlier /in: are discarded.
					if (arg.StartsWith("/?", true, null))
					{
						Program.WriteLine();
						Program.WriteLine("Usage:");
						Program.WriteLine("CBCHBCon [/in:filename] [/out:filename]");
						Program.WriteLine("     /in:filename");
						Program.WriteLine("          (Optional) Processes all commands in a specified text file.  Full");
						Program.WriteLine("          paths should be in quotes, i.e. /in:\"d:\\studies\\in.txt\"");
						Program.WriteLine("     /out:filename");
						Program.WriteLine("          (Optional) Logs all commands in a specified text file.  Full paths");
						Program.WriteLine("          should be in quotes, i.e. /out:\"d:\\studies\\out.txt\"");
						Program.WriteLine("     /estimate:filename");
						Program.WriteLine("          (Optional) Estimates the specified project file.  Full paths");
						Program.WriteLine("          should be in quotes, i.e. /estimate:\"d:\\studies\\project.cbchb\"");
						Program.WriteLine();
						Program.WriteLine("For more information about interpreter commands, please see Appendix N");
						Program.WriteLine("in the documentation.");
						_writer?.Close();
						return;
					}
					else if (arg.StartsWith("/in:", true, null))
					{
						String filePath = arg.Substring(4);

						filePath = filePath.Replace("\"", "");

						if (File.Exists(filePath))
						{
							try
							{
								// Lines from several /in: arguments are appended in argument
								// order. A read failure ends the program, while a missing file is
								// only reported and the loop still starts.
								_inputFileCommands.AddRange(File.ReadAllLines(filePath));
							}
							catch
							{
								Program.WriteLine("An error occurred reading {0}.", filePath);

								if (_writer != null)
								{
									_writer.Close();
								}
								return;
							}
						}
						else
						{
							Program.WriteLine("The input file ({0}) could not be located.", filePath);
						}
					}
					else if (arg.StartsWith("/estimate:", true, null))
					{
						String filePath = arg.Substring(10);

						filePath = filePath.Replace("\"", "");

						if (File.Exists(filePath))
						{
							// The path is requoted so that ParseCommand keeps a path with spaces
							// as one argument: /estimate:"d:\a b\p.cbchb" queues estimateproject
							// "d:\a b\p.cbchb".
							_inputFileCommands.Add(String.Format("estimateproject \"{0}\"", filePath));
						}
						else
						{
							Program.WriteLine("The project file ({0}) could not be located.", filePath);
						}
					}
				}
			}

			// Leaves only through the exit command or end of input.
			while (true)
			{				
				Program.WriteLine();
				Program.Write("CBCHB> ");

				String strOperation = String.Empty;
				String[] astrArguments = null;

				// ParseCommand reports a blank line as "unknown", and that falls through to the
				// "Unknown command" error. Console.ReadLine returns null at the end of redirected
				// input, which ends the program as exit does.
				String line = Program.ReadLine();
				if (line == null)
				{
					_writer?.Close();
					break;
				}
				// The handlers index astrArguments directly. Too few arguments raise
				// IndexOutOfRangeException, which the general catch prints with its own message.
				Program.ParseCommand(line, ref strOperation, ref astrArguments);

				// Set only in the catch blocks, so the remark in finally follows thrown errors and
				// not failures reported directly through WriteError, such as a failed
				// createproject.
				Boolean failed = false;
				try
				{
					if (strOperation == "createproject")
					{
						String strErrorMessage = String.Empty;

						// The field is replaced even when the call returns null. A failed create
						// therefore drops any project that was open before, and later project
						// commands report that none is open.
						_auto = Automation.CreateProjectFromLegacyCho(astrArguments[0], ref strErrorMessage);

						if (_auto != null)
						{
							Program.WriteLine("OK");
						}
						else
						{
							Program.WriteError("Error: " + strErrorMessage);
						}
					}
					else if (strOperation == "estimateproject")
					{
						// Remembers the cursor row so each progress message overwrites the same
						// row. This is skipped when output is redirected, because cursor
						// positioning needs a real console.
						Int32 x = 0, y = 0;
						if (!Console.IsOutputRedirected)
						{
							ConsoleExtensions.GetCursorPosition(ref x, ref y);
							ConsoleExtensions.Write(0, y, "Loading, please wait...");
						}

						String strOutput = null;
						ImageFormat outputImageFormat = null;

						// The optional second argument is an output path. When it is given, PNG is
						// passed as the image format; otherwise both are passed as null.
						if (astrArguments.Length > 1)
						{
							strOutput = astrArguments[1];
							outputImageFormat = ImageFormat.Png;
						}

						//create handler so that we can provide some basic progress updates
						OperationResult result = Automation.EstimateProject(astrArguments[0], strOutput, outputImageFormat,
							delegate(String text)
							{
								// Progress text goes straight to the console and never to the log.
								// Redirected output gets one line per message; otherwise row y is
								// rewritten, padded to 79 characters so a shorter message fully
								// covers a longer one.
								if (Console.IsOutputRedirected)
								{
									Console.WriteLine(text);
								}
								else
								{
									ConsoleExtensions.Write(0, y, text.PadRight(79, ' '));
								}
							});

						// Blanks the status row and puts the cursor back at its start, so "OK" or
						// the error prints where the status was.
						if (!Console.IsOutputRedirected)
						{
							//clear status message
							String space = new String(' ', 79);

							ConsoleExtensions.Write(0, y, space);
							Console.SetCursorPosition(0, y);
						}

						if (result.Status == OperationResultStatus.Success)
						{
							Program.WriteLine("OK");
						}
						else
						{
							Program.WriteError("Error: " + result.Message);
						}
					}
					else if (strOperation == "saveas")
					{
						// "OK" is printed only when SaveAs returns true. A false result prints
						// nothing and does not count as a failure.
						if (_auto.SaveAs(astrArguments[0]))
						{
							Program.WriteLine("OK");
						}
					}
					else if (strOperation == "setdemographicfile")
					{
						_auto.SetDemographicFile(astrArguments[0]);

						Program.WriteLine("OK");
					}
					else if (strOperation == "addinteraction")
					{
						// Attribute and level numbers are 1-based on the command line and passed
						// zero-based: "addinteraction 1 3" passes 0 and 2.
						_auto.AddInteraction(Program.ConvertToInt32(astrArguments[0]) - 1,
							Program.ConvertToInt32(astrArguments[1]) - 1);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setattributecodingmethod")
					{
						// Names are compared case-insensitively. The initial value is only a
						// default, because every branch either assigns or throws, and the throw is
						// reported by the loop's general catch.
						AttributeCodingMethod m = AttributeCodingMethod.PartWorth;

						if (String.Compare(astrArguments[1], "PartWorth", true) == 0)
						{
							m = AttributeCodingMethod.PartWorth;
						}
						else if (String.Compare(astrArguments[1], "Linear", true) == 0)
						{
							m = AttributeCodingMethod.Linear;
						}
						else if (String.Compare(astrArguments[1], "UserSpecified", true) == 0)
						{
							m = AttributeCodingMethod.UserSpecified;
						}
						else if (String.Compare(astrArguments[1], "Excluded", true) == 0)
						{
							m = AttributeCodingMethod.Excluded;
						}
						else
						{
							throw new	Exception(String.Format("The following argument was not recognized: {0}",
								astrArguments[1]));
						}

						_auto.SetAttributeCodingMethod(Program.ConvertToInt32(astrArguments[0]) - 1, m);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setattributelabel")
					{
						_auto.SetAttributeLabel(Program.ConvertToInt32(astrArguments[0]) - 1,
							astrArguments[1]);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setattributelevellabel")
					{
						_auto.SetAttributeLevelLabel(Program.ConvertToInt32(astrArguments[0]) - 1,
							Program.ConvertToInt32(astrArguments[1]) - 1, astrArguments[2]);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setattributelevelvalue")
					{
						// The level value is parsed with the settings culture, while the two
						// indexes use integer conversion.
						_auto.SetAttributeLevelValue(Program.ConvertToInt32(astrArguments[0]) - 1,
							Program.ConvertToInt32(astrArguments[1]) - 1,
							Program.ConvertToDouble(astrArguments[2]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setburniniterations")
					{
						_auto.SetBurnInIterations(Program.ConvertToInt32(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setsaveddraws")
					{
						_auto.SetSavedDraws(Program.ConvertToInt32(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setskipdraws")
					{
						_auto.SetSkipDraws(Program.ConvertToInt32(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setskipgraph")
					{
						_auto.SetSkipGraph(Program.ConvertToInt32(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setskiplog")
					{
						_auto.SetSkipLog(Program.ConvertToInt32(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setsaverandomdraws")
					{
						// Convert.ToBoolean accepts "true" or "false" in any case. Values such as
						// "1" or "yes" fail and are reported as a conversion error.
						_auto.SetSaveRandomDraws(Program.ConvertToBoolean(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "settaskweight")
					{
						_auto.SetTaskWeight(Program.ConvertToDouble(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setestimatenone")
					{
						_auto.SetEstimateNone(Program.ConvertToBoolean(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setvariablecoding")
					{
						VariableCodingMethod m = VariableCodingMethod.Effects;

						if (String.Compare(astrArguments[0], "Effects", true) == 0)
						{
							m = VariableCodingMethod.Effects;
						}
						else if (String.Compare(astrArguments[0], "Dummy", true) == 0)
						{
							m = VariableCodingMethod.Dummy;
						}
						else
						{
							throw new	Exception(String.Format("The following argument was not recognized: {0}",
								astrArguments[0]));
						}

						_auto.SetVariableCoding(m);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setrandomseed")
					{
						_auto.SetRandomSeed(Program.ConvertToInt32(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setuseconstraints")
					{
						_auto.SetUseConstraints(Program.ConvertToBoolean(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "addlevelconstraint")
					{
						// All three arguments are 1-based numbers shifted down by one before the
						// call.
						_auto.AddLevelConstraint(Program.ConvertToInt32(astrArguments[0]) - 1,
							Program.ConvertToInt32(astrArguments[1]) - 1,
							Program.ConvertToInt32(astrArguments[2]) - 1);

						Program.WriteLine("OK");
					}
					else if (strOperation == "addlinearzeroconstraint")
					{
						CbcConstraintComparator comparator = CbcConstraintComparator.GreaterThan;

						if (String.Compare(astrArguments[1], "GreaterThan", true) == 0)
						{
							comparator = CbcConstraintComparator.GreaterThan;
						}
						else if (String.Compare(astrArguments[1], "LessThan", true) == 0)
						{
							comparator = CbcConstraintComparator.LessThan;
						}
						else
						{
							throw new	Exception(String.Format("The following argument was not recognized: {0}",
								astrArguments[1]));
						}

						_auto.AddLinearZeroConstraint(Program.ConvertToInt32(astrArguments[0]) - 1, comparator);

						Program.WriteLine("OK");
					}
					else if (strOperation == "addtwolinearsconstraint")
					{
						CbcConstraintComparator comparator = CbcConstraintComparator.GreaterThan;

						if (String.Compare(astrArguments[1], "GreaterThan", true) == 0)
						{
							comparator = CbcConstraintComparator.GreaterThan;
						}
						else if (String.Compare(astrArguments[1], "LessThan", true) == 0)
						{
							comparator = CbcConstraintComparator.LessThan;
						}
						else
						{
							throw new	Exception(String.Format("The following argument was not recognized: {0}",
								astrArguments[1]));
						}

						// Argument order is first attribute, comparator name, second attribute.
						// The comparator sits in the middle position on the command line as well
						// as in the call.
						_auto.AddTwoLinearsConstraint(Program.ConvertToInt32(astrArguments[0]) - 1, comparator,
							Program.ConvertToInt32(astrArguments[2]) - 1);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setuserespondentfilter")
					{
						_auto.SetUseRespondentFilter(Program.ConvertToBoolean(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "addrespondentfilter")
					{
						RespondentFilterComparator comparator = RespondentFilterComparator.Equal;

						if (String.Compare(astrArguments[1], "Equal", true) == 0)
						{
							comparator = RespondentFilterComparator.Equal;
						}
						else if (String.Compare(astrArguments[1], "NotEqual", true) == 0)
						{
							comparator = RespondentFilterComparator.NotEqual;
						}
						else if (String.Compare(astrArguments[1], "GreaterThan", true) == 0)
						{
							comparator = RespondentFilterComparator.GreaterThan;
						}
						else if (String.Compare(astrArguments[1], "LessThan", true) == 0)
						{
							comparator = RespondentFilterComparator.LessThan;
						}
						else if (String.Compare(astrArguments[1], "GreaterThanOrEqual", true) == 0)
						{
							comparator = RespondentFilterComparator.GreaterThanOrEqual;
						}
						else if (String.Compare(astrArguments[1], "LessThanOrEqual", true) == 0)
						{
							comparator = RespondentFilterComparator.LessThanOrEqual;
						}
						else
						{
							throw new	Exception(String.Format("The following argument was not recognized: {0}",
								astrArguments[1]));
						}

						// The first argument is passed without the minus-one shift the attribute
						// commands apply. The value is parsed with the settings culture.
						_auto.AddRespondentFilter(Program.ConvertToInt32(astrArguments[0]), comparator,
							Program.ConvertToDouble(astrArguments[2]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setpriordegreesoffreedom")
					{
						_auto.SetPriorDegreesOfFreedom(Program.ConvertToInt32(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setpriorvariance")
					{
						_auto.SetPriorVariance(Program.ConvertToDouble(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setusepriorcovariancematrix")
					{
						_auto.SetUsePriorCovarianceMatrix(Program.ConvertToBoolean(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setpriorcovariancematrix")
					{
						_auto.SetPriorCovarianceMatrix(Program.ConvertToMatrix(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setcustompriorcovariancematrix")
					{
						// Builds an x-by-x matrix with d on the diagonal and o everywhere else. "3
						// 2 0.5" gives rows [2,0.5,0.5], [0.5,2,0.5], [0.5,0.5,2]. A size of 0
						// gives an empty matrix, and a negative size throws and is reported.
						Int32 x = Program.ConvertToInt32(astrArguments[0]);
						Double d = Program.ConvertToDouble(astrArguments[1]);
						Double o = Program.ConvertToDouble(astrArguments[2]);
						Double[,] val = new Double[x, x];

						for (Int32 i = 0; i < x; i++)
						{
							for (Int32 j = 0; j < x; j++)
							{
								val[i, j] = (i == j) ? d : o;
							}
						}

						_auto.SetPriorCovarianceMatrix(val);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setalphamatrixtype")
					{
						AlphaMatrixInfo.AlphaMatrixType t = AlphaMatrixInfo.AlphaMatrixType.Default;

						if (String.Compare(astrArguments[0], "Default", true) == 0)
						{
							t = AlphaMatrixInfo.AlphaMatrixType.Default;
						}
						else if (String.Compare(astrArguments[0], "CustomPrior", true) == 0)
						{
							t = AlphaMatrixInfo.AlphaMatrixType.CustomPrior;
						}
						else if (String.Compare(astrArguments[0], "Covariates", true) == 0)
						{
							t = AlphaMatrixInfo.AlphaMatrixType.Covariates;
						}
						else
						{
							throw new	Exception(String.Format("The following argument was not recognized: {0}",
								astrArguments[0]));
						}

						_auto.SetAlphaMatrixType(t);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setcovariate")
					{
						CovariateType t = CovariateType.Categorical;

						if (String.Compare(astrArguments[3], "Categorical", true) == 0)
						{
							t = CovariateType.Categorical;
						}
						else if (String.Compare(astrArguments[3], "Continuous", true) == 0)
						{
							t = CovariateType.Continuous;
						}
						else
						{
							throw new	Exception(String.Format("The following argument was not recognized: {0}",
								astrArguments[3]));
						}

						// Arguments are: 1-based index, flag, text, type name, optional count. The
						// count defaults to 2 and is read only for a categorical type with exactly
						// five arguments; a continuous covariate always passes 2.
						Int32 x = 2;

						if (t == CovariateType.Categorical && astrArguments.Length == 5)
						{
							x = Program.ConvertToInt32(astrArguments[4]);
						}

						_auto.SetCovariate(Program.ConvertToInt32(astrArguments[0]) - 1,
							Program.ConvertToBoolean(astrArguments[1]), astrArguments[2], t, x);

						Program.WriteLine("OK");
					}
					else if (strOperation == "setcustomprioralphameans")
					{
						_auto.SetCustomPriorAlphaMeans(Program.ConvertToArray(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "setcustomprioralphavariances")
					{
						_auto.SetCustomPriorAlphaVariances(Program.ConvertToMatrix(astrArguments[0]));

						Program.WriteLine("OK");
					}
					else if (strOperation == "airspeed")
					{
						// Answers only an exact single argument. Because ParseCommand splits on
						// spaces, the phrase must be quoted; anything else is treated as an
						// unknown command and counts as a failure.
						if (astrArguments.Length == 1
							&& String.Compare(astrArguments[0], "unladen swallow", true) == 0)
						{
							Program.WriteLine("What do you mean, an African or a European swallow?");
						}
						else
						{
							throw new Exception("Unknown command");
						}
					}
					else if (strOperation == "answer")
					{
						if (astrArguments.Length == 1
							&& String.Compare(astrArguments[0], "everything", true) == 0)
						{
							Program.WriteLine("42");
						}
						else
						{
							throw new Exception("Unknown command");
						}
					}
					else if (strOperation == "sarcasm")
					{
						// No "OK" is printed for this command. A bad value throws before the flag
						// changes.
						_sarcasm = Program.ConvertToBoolean(astrArguments[0]);
					}
					else if (strOperation == "exit")
					{
						// The log is closed before leaving the loop. The finally block still runs,
						// but failed is false here.
						if (_writer != null)
						{
							_writer.Close();
						}

						break;
					}
					else if (strOperation == "help")
					{
						Program.WriteLine("Usage:");
						Program.WriteLine("CBCHBCon [/in:filename] [/out:filename]");
						Program.WriteLine("     /in:filename");
						Program.WriteLine("          (Optional) Processes all commands in a specified text file.  Full");
						Program.WriteLine("          paths should be in quotes, i.e. /in:\"d:\\studies\\in.txt\"");
						Program.WriteLine("     /out:filename");
						Program.WriteLine("          (Optional) Logs all commands in a specified text file.  Full paths");
						Program.WriteLine("          should be in quotes, i.e. /out:\"d:\\studies\\out.txt\"");
						Program.WriteLine("     /estimate:filename");
						Program.WriteLine("          (Optional) Estimates the specified project file.  Full paths");
						Program.WriteLine("          should be in quotes, i.e. /estimate:\"d:\\studies\\project.cbchb\"");
						Program.WriteLine();
						Program.WriteLine("For more information about interpreter commands, please see Appendix N");
						Program.WriteLine("in the documentation.");
					}
					else if (strOperation == "run")
					{
						// ParseCommand has already removed the quotes around a quoted path. The
						// file's lines go to the end of the queue and run once ReadLine reaches
						// them, after any lines already waiting.
						String filePath = astrArguments[0];

						if (File.Exists(filePath))
						{
							try
							{
								_inputFileCommands.AddRange(File.ReadAllLines(filePath));
								Program.WriteLine("OK");
							}
							catch
							{
								Program.WriteError("Error: An error occurred reading " + filePath
									+ ".");
							}
						}
						else
						{
							Program.WriteError("Error: The input file (" + filePath + ") could not be located.");
						}
					}
					else if (strOperation != "rem")
					{
						throw new	Exception("Unknown command");
					}
				}
				catch (NullReferenceException)
				{
					Program.WriteError("Error: There is no project open.  Please create one before continuing.");
					failed = true;
				}
				catch (Exception e)
				{
					Program.WriteError("Error: " + e.Message);
					failed = true;
				}
				finally
				{
					if (failed && _sarcasm)
					{
						String[] comments = new String[]
						{
							"Good one, sport!", "Sorry, we don't have a spell checker!",
							"Try typing your command with fewer mistakes.",
							"Sometimes I don't know whether to laugh at you or pity you.",
							"Never won the spelling bee, did you?",
							"Looks like I overestimated the number of your brain cells.",
							"Are your IQ and shoe size the same?",
							"Are you sure you can type?"
						};
						// A new generator is built for each failure, and one of the eight remarks
						// is picked at random.
						Random random = new Random();

						Program.WriteLine(comments[random.Next(comments.Length)]);
					}
				}
			}
		}

		/// <summary>
		/// Uses the thread's current culture, not the settings culture. Any format or overflow
		/// failure is replaced with a message naming the original text, which the loop prints.
		/// </summary>
		private static Int32 ConvertToInt32(String str)
		{
			try
			{
				return Convert.ToInt32(str);
			}
			catch
			{
				throw new Exception(String.Format("The following argument could not be converted to an integer:{0}",
					str));
			}
		}
		private static Double ConvertToDouble(String str)
		{
			try
			{
				// Parsing with the settings culture keeps decimal input consistent with the
				// culture the settings load.
				return Convert.ToDouble(str, _locale);
			}
			catch
			{
				throw new Exception(String.Format("The following argument could not be converted to an number:{0}",
					str));
			}
		}
		private static Boolean ConvertToBoolean(String str)
		{
			try
			{
				return Convert.ToBoolean(str);
			}
			catch
			{
				throw new Exception(String.Format(
					"The following argument could not be converted to true/false:{0}", str));
			}
		}
		/// <summary>
		/// Needs surrounding brackets. "[1, 2.5 3]" loses them, is split on commas, spaces and tabs
		/// with empty pieces dropped, and yields {1, 2.5, 3}. "[]" yields an empty array. On the
		/// command line the whole array must be quoted if it contains spaces.
		/// </summary>
		private static Double[] ConvertToArray(String str)
		{
			try
			{
				if (!str.StartsWith("[") || !str.EndsWith("]"))
				{
					throw new Exception();
				}

				str = str.Substring(1, str.Length - 2);

				var list = new List<Double>();
				foreach (String substr in str.Split(new Char[] { ',', ' ', '\t' },
					StringSplitOptions.RemoveEmptyEntries))
				{
					list.Add(Convert.ToDouble(substr, _locale));
				}
				return list.ToArray();
			}
			catch
			{
				throw new Exception(String.Format(
					"The following argument could not be converted to an array:{0}", str));
			}
		}
		private static Double[,] ConvertToMatrix(String str)
		{
			try
			{
				var list = new List<Double>();
				// Brackets count as separators, so any nesting is ignored and the values are read
				// as one flat list in row-major order. "[[1,0],[0,1]]" gives four values.
				foreach (String substr in str.Split(new Char[] { '[', ']', ',', ' ', '\t' },
					StringSplitOptions.RemoveEmptyEntries))
				{
					list.Add(Convert.ToDouble(substr, _locale));
				}
				// The count must be a perfect square. Three values give a square root of about
				// 1.732, so this throws; four give 2 and a 2x2 matrix. No values give a 0x0
				// matrix.
				if ((Math.Sqrt(list.Count) % 1) != 0)
				{
					throw new Exception();
				}
				Int32 size = Convert.ToInt32(Math.Sqrt(list.Count));
				Double[,] matrix = new Double[size, size];
				Int32 i = 0;
				for (Int32 j = 0; j < size; j++)
				{
					for (Int32 k = 0; k < size; k++)
					{
						// Fills row by row: for 2x2, list[0] and list[1] form row 0, and list[2]
						// and list[3] form row 1.
						matrix[j, k] = list[i];
						i++;
					}
				}
				return matrix;
			}
			catch
			{
				throw new Exception(String.Format(
					"The following argument could not be converted to a matrix:{0}", str));
			}
		}
		
		/// <summary>
		/// Version of the running assembly, shown in the banner on the console and in the log.
		/// </summary>
		private static String GetVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
		/// <summary>
		/// Each match is either a quoted token, whose inner text (spaces allowed, possibly empty)
		/// is group 2, or a run of non-space, non-tab characters in group 3. setattributelabel 2
		/// "Brand Name" yields setattributelabel, 2, Brand Name. A blank line has no matches, so
		/// reading the first element throws and the catch leaves "unknown" with null arguments.
		/// </summary>
		private static void ParseCommand(String strText, ref String strOperation, ref String[] astrArguments)
		{
			strOperation = "unknown";
			astrArguments = null;

			try
			{
				var arguments = new List<String>();

				//parse the line of text
				foreach (Match match in Regex.Matches(strText, "\\s*(\"([^\"]*)\"|([^ \t]+))\\s*"))
				{
					if (!String.IsNullOrEmpty(match.Groups[3].Value))
					{
						arguments.Add(match.Groups[3].Value.Trim());
					}
					else
					{
						arguments.Add(match.Groups[2].Value.Trim());
					}
				}

				//first element is the operation...remainder are the arguments

				strOperation = arguments[0].ToLower();

				// Only the operation is lowercased; arguments keep their case. A bare command gets
				// a zero-length array, so handlers that read index 0 throw.
				astrArguments = new String[arguments.Count - 1];

				for (Int32 i = 0; i < astrArguments.Length; i++)
				{
					astrArguments[i] = arguments[i + 1];
				}
			}
			catch
			{
				strOperation = "unknown";
				astrArguments = null;
			}
		}

		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		private static void Write(String str)
		{
			// Writes without a newline; used for the prompt so typed or echoed input follows it on
			// the same line.
			Console.Write(str);

			if (_writer != null)
			{
				_writer.Write(str);
			}
		}
		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		private static void WriteLine()
		{
			Console.WriteLine();

			if (_writer != null)
			{
				_writer.WriteLine();
			}
		}
		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		private static void WriteLine(String str)
		{
			Console.WriteLine(str);

			if (_writer != null)
			{
				_writer.WriteLine(str);
			}
		}
		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		private static void WriteLine(String str, params Object[] objects)
		{
			// The format string and its arguments go to both the console and the log.
			Console.WriteLine(str, objects);

			if (_writer != null)
			{
				_writer.WriteLine(str, objects);
			}
		}
		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		private static void WriteError(String str)
		{
			// Errors go to standard error on the console but to the same log as ordinary output,
			// so the log keeps them in sequence.
			Console.Error.WriteLine(str);

			if (_writer != null)
			{
				_writer.WriteLine(str);
			}
		}

		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		private static String ReadLine()
		{
			String readText;
			// A queued line is echoed to the console so the transcript looks as if it were typed.
			// Removing from index 0 keeps the file's order.
			if (_inputFileCommands.Count > 0)
			{
				readText = _inputFileCommands[0];
				_inputFileCommands.RemoveAt(0);
				Console.WriteLine(readText);
			}
			else
			{
				readText = Console.ReadLine();
			}

			// Every line read, queued or typed, is copied to the log, making it a full transcript.
			// At end of input the null is written as an empty line before being returned.
			if (_writer != null)
			{
				_writer.WriteLine(readText);
			}

			return readText;
		}
		#endregion
	}
}
