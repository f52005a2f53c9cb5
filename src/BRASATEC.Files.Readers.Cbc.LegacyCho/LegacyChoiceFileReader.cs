using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Readers.TokenFileReader;

namespace BRASATEC.Files.Readers.Cbc.LegacyCho
{
	/// <summary>
	/// Reads one respondent at a time from a token stream. The first respondent fixes the attribute
	/// count and none option that every later respondent must match.
	/// </summary>
	public class LegacyChoiceFileReader : ICbcDataFile, IDisposable
	{
		public static readonly string FileFilter = "Choice Data (*.cho;*.chs)|*.cho;*.chs";
		public static readonly string ChoFileFilter = "Choice Data (*.cho)|*.cho";

		public static readonly string ChoFileExtension = ".cho";
		public static readonly string ChsFileExtension = ".chs";

		TokenFileReader.TokenFileReader _datafile;
		bool _constantSum;
		int _numAttributes;

		public bool IsOpen => (_datafile != null);
		public CbcChoiceTaskNoneOption NoneOption { get; private set; }

		string _filename = string.Empty;

		/// <summary>
		/// Hidden constructor.  Use the static Open method to create and open LegacyChoiceFileReader objects.
		/// </summary>
		LegacyChoiceFileReader()
		{
			NoneOption = CbcChoiceTaskNoneOption.NoOption;
		}

		/// <summary>
		/// Opens a choice data file, and returns a LegacyChoiceFileReader object to read it.
		/// </summary>
		/// <param name="strFile">The full path and filename of the choice file.</param>
		/// <returns>A new LegacyChoiceFileReader object</returns>
		public static LegacyChoiceFileReader Open(string strFile)
		{
			var datafile = new LegacyChoiceFileReader();
			datafile._filename = strFile;
			datafile._datafile = TokenFileReader.TokenFileReader.Open(strFile);
			// Constant sum versus discrete choice is decided only by the file extension, never by
			// the file contents.
			datafile._constantSum = GetResponseType(datafile._filename) == CbcChoiceTaskResponseType.ConstantSum;
			return datafile;
		}

		/// <summary>
		/// Close the data file handle.  Continue to read respondents is no longer possible.  To
		/// continue, call open.
		/// </summary>
		public void Close()
		{
			if (_datafile != null)
			{
				_datafile.Close();
				_datafile = null;
			}
		}

		/// <summary>
		/// Seek to the begining of the data file, so we can start reading from the top.
		/// </summary>
		public void SeekToBegin()
		{
			_datafile.SeekToBegin();
		}

		/// <summary>
		/// Reads the next respondent from the data file
		/// </summary>
		/// <returns>A CbcRespondent object.  Returns null if there are no more respondents</returns>
		public CbcRespondent ReadNextRespondent()
		{
			if (_datafile == null)
			{
				return null;
			}

			var resp = new CbcRespondent();

			// First, the respondent record number.
			var strrecnum = _datafile.GetNextToken();
			if (strrecnum == null)
			{
				return null; // No more respondents
			}

			if (strrecnum.IsPositiveInteger() == false)
			{
				throw new Exception(string.Format("The respondent number {0} on line {1}, position {2} is not valid.", strrecnum, _datafile.Line, _datafile.Token));
			}

			resp.ID = strrecnum;

			// Now the number of demographics attributes
			var strnumdemos = _datafile.GetNextToken();
			if (strnumdemos.IsPositiveInteger() == false)
			{
				throw new Exception(string.Format("The number of demographics {0} on line {1}, position {2} is not valid.", strnumdemos, _datafile.Line, _datafile.Token));
			}
			// Sizing Demographics here sets DemographicCount, which drives the demographic read
			// loop below. Zero demographics leaves an empty array and reads nothing.
			resp.Demographics = new double[Convert.ToInt32(strnumdemos)];

			// Now the number of attributes per concept.  This is also checked against the constant
			// _numAttributes.  If _numAttributes is zero, we haven't read a respondent yet.  If it's >0
			// it must match or we have a problem.
			var strnumattrib = _datafile.GetNextToken();
			if (strnumattrib.IsPositiveInteger() == false)
			{
				throw new Exception(string.Format("The number of attributes {0} on line {1}, position {2} is not valid.", strnumattrib, _datafile.Line, _datafile.Token));
			}
			var dataSetStart = false;
			// A zero count means no respondent has been read yet. The header parse rejects zero as
			// an attribute count only if IsPositiveInteger rejects it; otherwise the first
			// non-zero count read becomes the fixed value.
			if (_numAttributes == 0)
			{
				_numAttributes = Convert.ToInt32(strnumattrib);
				dataSetStart = true;
			}
			else if (Convert.ToInt32(strnumattrib) != _numAttributes)
			{
				throw new Exception(string.Format("The number of attributes {0} on line {1}, position {2} does not match the previous respondents.", strnumattrib, _datafile.Line, _datafile.Token));
			}

			// Now the number of tasks.
			var strnumtask = _datafile.GetNextToken();
			if (strnumtask.IsPositiveInteger() == false)
			{
				throw new Exception(string.Format("The number of tasks {0} on line {1}, position {2} is not valid.", strnumtask, _datafile.Line, _datafile.Token));
			}
			var numtasks = Convert.ToInt32(strnumtask);

			var strnonelevel = _datafile.GetNextToken();
			if (strnonelevel.IsPositiveInteger() == false)
			{
				throw new Exception(string.Format("The none option {0} on line {1}, position {2} is not valid.", strnonelevel, _datafile.Line, _datafile.Token));
			}
			var noneOption = CbcChoiceTaskNoneOption.NoOption;
			var noneOptionInt = Convert.ToInt32(strnonelevel);
			// A code of 1 means implicit none and 2 means dual response none. A code of 0, or any
			// other non-negative value, leaves NoOption.
			switch (noneOptionInt)
			{
				case 1:
					noneOption = CbcChoiceTaskNoneOption.ImplicitNoOption;
					break;
				case 2:
					noneOption = CbcChoiceTaskNoneOption.DualResponseNoOption;
					break;
				case 0:
					break;
			}
			// The none option is stored from the first respondent only. Every later respondent
			// must carry the same code or reading stops with an exception.
			if (dataSetStart)
			{
				NoneOption = noneOption;
			}
			else if (NoneOption != noneOption)
			{
				throw new Exception($"The none option ({strnonelevel}) on line {_datafile.Line}, position {_datafile.Token} does not match the previous respondents.");
			}

			// Demographics are optional. Read only if they exist.
			if (resp.DemographicCount > 0)
			{
				var demolst = new List<double>();
				for (var i = 0; i < resp.DemographicCount; i++)
				{
					var strDemo = _datafile.GetNextToken();
					if (strDemo.IsNumber(CultureInfo.InvariantCulture) == false)
					{
						throw new Exception(string.Format("The demographic ({0}) on line {1}, position {2} is not valid.", strDemo, _datafile.Line, _datafile.Token));
					}

					demolst.Add(Convert.ToDouble(strDemo, CultureInfo.InvariantCulture));
				}
				resp.Demographics = demolst.ToArray();
			}

			// Now start reading tasks.
			for (var tasknum = 0; tasknum < numtasks; tasknum++)
			{
				// First line within a task is num concepts.  Validate it.
				var strnumconcept = _datafile.GetNextToken();
				if (strnumconcept.IsIntegerGreaterThanZero() == false)
				{
					throw new Exception(string.Format("The number of concepts ({0}) on line {1}, position {2} is not valid.", strnumconcept, _datafile.Line, _datafile.Token));
				}
				var numconcepts = Convert.ToInt32(strnumconcept);

				// Create a new CbcChoiceTask and add it to the respondent after reading it's contents
				var task = new CbcChoiceTask();
				// Constant sum layout: for each concept, its attribute values followed by that
				// concept's share. There is no response count, time or none handling.
				if (_constantSum)
				{
					task.Concepts = MatrixExtensions.AllocateMatrix<double>(numconcepts, _numAttributes);
					task.Responses = new double[numconcepts];
					for (var i = 0; i < numconcepts; i++)
					{
						// Read the attributes
						for (var j = 0; j < _numAttributes; j++)
						{
							var strAttr = _datafile.GetNextToken();
							if (strAttr.IsNumber(CultureInfo.InvariantCulture) == false)
							{
								throw new Exception(string.Format("The value {0} on line {1}, position {2} is not valid.", strAttr, _datafile.Line, _datafile.Token));
							}
							task[i][j] = Convert.ToDouble(strAttr, CultureInfo.InvariantCulture);
						}

						// Read the response %
						var strChosen = _datafile.GetNextToken();
						if (strChosen.IsNumber(CultureInfo.InvariantCulture) == false)
						{
							throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.", strChosen, _datafile.Line, _datafile.Token));
						}

						task.Responses[i] = Convert.ToDouble(strChosen, CultureInfo.InvariantCulture);
					}
				}
				else
				{
					// First, count the number of responses
					switch (NoneOption)
					{
						case CbcChoiceTaskNoneOption.NoOption:
						case CbcChoiceTaskNoneOption.DualResponseNoOption:
							task.Concepts = MatrixExtensions.AllocateMatrix<double>(numconcepts, _numAttributes);
							task.Responses = new double[numconcepts];
							break;
						case CbcChoiceTaskNoneOption.ImplicitNoOption:
							// Implicit none adds one extra concept row whose attributes stay zero.
							// Choosing index numconcepts + 1 marks that row. For example, with 3
							// concepts a response of 4 sets Responses[3] = 1.
							task.Concepts = MatrixExtensions.AllocateMatrix<double>(numconcepts + 1, _numAttributes);
							task.Responses = new double[numconcepts + 1];
							task.NoneConceptIndex = numconcepts;
							break;
					}

					// Read the number of responses
					var strnumresponses = _datafile.GetNextToken();
					if (strnumresponses.IsPositiveInteger() == false)
					{
						throw new Exception(string.Format("The number of responses {0} on line {1}, position {2} is not valid.", strnumresponses, _datafile.Line, _datafile.Token));
					}
					var numResponses = Convert.ToInt32(strnumresponses);

					// Read the attributes
					for (var concept = 0; concept < numconcepts; concept++)
					{
						for (var attr = 0; attr < _numAttributes; attr++)
						{
							var strAttr = _datafile.GetNextToken();
							if (strAttr.IsNumber(CultureInfo.InvariantCulture) == false)
							{
								throw new Exception(string.Format("The value {0} on line {1}, position {2} is not valid.", strAttr, _datafile.Line, _datafile.Token));
							}
							task[concept][attr] = Convert.ToDouble(strAttr, CultureInfo.InvariantCulture);
						}
					}

					// Read which one was chosen.
					var strChosen = _datafile.GetNextToken();
					if (strChosen.IsPositiveInteger() == false)
					{
						throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.", strChosen, _datafile.Line, _datafile.Token));
					}
					var chosen = Convert.ToInt32(strChosen);

					switch (NoneOption)
					{
						case CbcChoiceTaskNoneOption.NoOption:
						case CbcChoiceTaskNoneOption.DualResponseNoOption:
							// A response of 0 is accepted and leaves every entry of Responses at
							// zero, meaning nothing was chosen. Only values above the concept
							// count throw.
							if (chosen >= 1 && chosen <= numconcepts)
							{
								task.Responses[chosen - 1] = 1;
							}
							else if (chosen > numconcepts)
							{
								throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.", strChosen, _datafile.Line, _datafile.Token));
							}
							break;
						case CbcChoiceTaskNoneOption.ImplicitNoOption:
							if (chosen >= 1 && chosen <= (numconcepts + 1))
							{
								task.Responses[chosen - 1] = 1;
							}
							else if (chosen > (numconcepts + 1))
							{
								throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.", strChosen, _datafile.Line, _datafile.Token));
							}
							break;
					}

					// Read the response time.
					var strChosenTime = _datafile.GetNextToken();
					if (strChosenTime.IsNumber(CultureInfo.InvariantCulture) == false)
					{
						throw new Exception(string.Format("The time {0} on line {1}, position {2} is not valid.", strChosenTime, _datafile.Line, _datafile.Token));
					}
					task.ResponseTime = Convert.ToInt32(Convert.ToDouble(strChosenTime, CultureInfo.InvariantCulture));

					// Now skip any other responses (if there are more)
					for (var i = 1; i < numResponses; i++)
					{
						_datafile.GetNextToken(); // response
						_datafile.GetNextToken(); // resp time
					}

					// The dual response pair comes after all the skipped responses, so it must be
					// read after the skip loop.
					if (NoneOption == CbcChoiceTaskNoneOption.DualResponseNoOption)
					{
						var dualResp = _datafile.GetNextToken(); // dual resp
						// The code is matched as the literal text "0", "1" or "2". A numerically
						// equal form such as "1.0" is rejected.
						switch (dualResp)
						{
							case "0":
								task.DualResponseChoice = CbcDualNoneResponse.NoWouldBuy;
								break;
							case "1":
								task.DualResponseChoice = CbcDualNoneResponse.NoWouldNotBuy;
								break;
							case "2":
								task.DualResponseChoice = CbcDualNoneResponse.AlwaysChoose;
								break;
							default:
								throw new Exception(string.Format("The dual none response {0} on line {1}, position {2} is not valid.", dualResp, _datafile.Line, _datafile.Token));
						}

						var strDualResponseTime = _datafile.GetNextToken();
						if (strDualResponseTime.IsNumber(CultureInfo.InvariantCulture) == false)
						{
							throw new Exception(string.Format("The dual resposne time {0} on line {1}, position {2} is not valid.", strDualResponseTime, _datafile.Line, _datafile.Token));
						}
						task.DualResponseTime = Convert.ToInt32(Convert.ToDouble(strDualResponseTime, CultureInfo.InvariantCulture));
					}
				}

				resp.AddTask(task);
			} // Next task

			return resp;
		}

		#region IDisposable Pattern

		public void Dispose()
		{
			Close();
		}

		#endregion

		public static CbcChoiceTaskResponseType GetResponseType(string strFile)
		{
			// The comparison ignores case and uses the current culture, because the culture
			// argument is null. Both ".CHS" and ".chs" count as constant sum.
			if (strFile.EndsWith(".chs", true, null))
			{
				return CbcChoiceTaskResponseType.ConstantSum;
			}
			return CbcChoiceTaskResponseType.Choice;
		}

		public static bool HasLegacyChoiceFileExtension(string strFile)
		{
			if (strFile.EndsWith(".chs", true, null))
			{
				return true;
			}

			if (strFile.EndsWith(".cho", true, null))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the first respondent is read, since that respondent sets NoneOption. Any failure,
		/// including a missing file, a wrong extension or a bad record, yields NoOption.
		/// </summary>
		public static CbcChoiceTaskNoneOption GetQuickNoneOption(string strFile)
		{
			try
			{
				if (File.Exists(strFile) && HasLegacyChoiceFileExtension(strFile))
				{
					using (var data = Open(strFile))
					{
						data.ReadNextRespondent();
						return data.NoneOption;
					}
				}
			}
			catch (System.Exception) { }
			return CbcChoiceTaskNoneOption.NoOption;
		}

		/// <summary>
		/// This method opens a .cho/.chs file and scans for unique attributes and maximum attribute levels.
		/// </summary>
		public static void BuildAttributeTable(string fileName, out int[] levelCounts, out AttributeCodingMethod[] attributeCodings)
		{
			var numAttributes = 0;
			levelCounts = null;
			attributeCodings = null;

			using (var datafile = Open(fileName))
			{
				var resp = datafile.ReadNextRespondent();
				while (resp != null)
				{
					// Set these once when we know how many attributes we have
					if (numAttributes == 0)
					{
						// The attribute count is taken from the first task of the first
						// respondent, so that respondent must have at least one task.
						numAttributes = resp.Tasks[0].NumAttributes;
						levelCounts = new int[numAttributes];
						attributeCodings = new AttributeCodingMethod[numAttributes];

						attributeCodings.Initialize(AttributeCodingMethod.Dummy);
					}

					//now loop through the tasks and attributes and build levelcounts and check for continuous previous attributes
					foreach (var task in resp.Tasks)
					{
						for (var c = 0; c < task.NumConcepts; c++)
						{
							for (var a = 0; a < task.NumAttributes; a++)
							{
								if (attributeCodings[a] != AttributeCodingMethod.Continuous)
								{
									var attrLevel = task.Concepts[c][a];
									// A level must be a non-negative whole number. For example,
									// values 1, 2 and 3 give a count of 3. A single value such as
									// 2.5 makes the attribute continuous with count 0, and the
									// later loops skip it for good.
									if (attrLevel >= 0 && attrLevel % 1 == 0)
									{
										levelCounts[a] = Math.Max(levelCounts[a], Convert.ToInt32(attrLevel));
									}
									else
									{
										attributeCodings[a] = AttributeCodingMethod.Continuous;
										levelCounts[a] = 0;
									}
								}
							}
						}
					}
					resp = datafile.ReadNextRespondent();
				}
			}

			// Now search for dummy coded attributes, and make them continuous
			var allDummy = true;
			for (var a = 0; a < numAttributes && allDummy; a++)
			{
				if (levelCounts[a] > 1 || attributeCodings[a].IsOneOf(AttributeCodingMethod.PriceSlope, AttributeCodingMethod.Slope))
				{
					allDummy = false;
				}
			}

			if (allDummy)
			{
				levelCounts.Initialize(0);
				attributeCodings.Initialize(AttributeCodingMethod.Continuous);
			}
		}

		/// <summary>
		/// Uses the same scan and dummy-to-continuous rule as the overload above, returned as an
		/// attribute model.
		/// </summary>
		public static IAttributeModel BuildAttributeTable(string fileName)
		{
			var numAttributes = 0;
			int[] levelCounts = null;
			AttributeCodingMethod[] attributeCodings = null;

			using (var datafile = Open(fileName))
			{
				var resp = datafile.ReadNextRespondent();
				while (resp != null)
				{
					// Set these once when we know how many attributes we have
					if (numAttributes == 0)
					{
						numAttributes = resp.Tasks[0].NumAttributes;
						levelCounts = new int[numAttributes];
						attributeCodings = new AttributeCodingMethod[numAttributes];

						attributeCodings.Initialize(AttributeCodingMethod.Dummy);
					}

					//now loop through the tasks and attributes and build levelcounts and check for continuous previous attributes
					foreach (var task in resp.Tasks)
					{
						for (var c = 0; c < task.NumConcepts; c++)
						{
							for (var a = 0; a < task.NumAttributes; a++)
							{
								if (attributeCodings[a] != AttributeCodingMethod.Continuous)
								{
									var attrLevel = task.Concepts[c][a];
									if (attrLevel >= 0 && attrLevel % 1 == 0)
									{
										levelCounts[a] = Math.Max(levelCounts[a], Convert.ToInt32(attrLevel));
									}
									else
									{
										attributeCodings[a] = AttributeCodingMethod.Continuous;
										levelCounts[a] = 0;
									}
								}
							}
						}
					}
					resp = datafile.ReadNextRespondent();
				}
			}

			// Now search for dummy coded attributes, and make them continuous
			var allDummy = true;
			for (var a = 0; a < numAttributes && allDummy; a++)
			{
				if (levelCounts[a] > 1 || attributeCodings[a].IsOneOf(AttributeCodingMethod.PriceSlope, AttributeCodingMethod.Slope))
				{
					allDummy = false;
				}
			}

			if (allDummy)
			{
				levelCounts.Initialize(0);
				attributeCodings.Initialize(AttributeCodingMethod.Continuous);
			}

			return new AttributeModel(levelCounts, null, null, null, null, attributeCodings, null);
		}

		/// <summary>
		/// Checks if the attribute coding is everything set to be continuous.  If so, this is maxdiff data.
		/// </summary>
		/// <param name="fileName">Path to cho/chs file to scan</param>
		/// <returns></returns>
		public static bool IsMaxDiffData(string fileName)
		{
			var numAttributes = 0;
			int[] levelCounts = null;
			AttributeCodingMethod[] attributeCodings = null;

			using (var datafile = Open(fileName))
			{
				var resp = datafile.ReadNextRespondent();
				while (resp != null)
				{
					// Set these once when we know how many attributes we have
					if (numAttributes == 0)
					{
						numAttributes = resp.Tasks[0].NumAttributes;
						levelCounts = new int[numAttributes];
						attributeCodings = new AttributeCodingMethod[numAttributes];

						attributeCodings.Initialize(AttributeCodingMethod.Dummy);
					}

					//now loop through the tasks and attributes and build levelcounts and check for continuous previous attributes
					foreach (CbcChoiceTask task in resp.Tasks)
					{
						for (var c = 0; c < task.NumConcepts; c++)
						{
							for (var a = 0; a < task.NumAttributes; a++)
							{
								if (attributeCodings[a] != AttributeCodingMethod.Continuous)
								{
									var attrLevel = task.Concepts[c][a];
									if (attrLevel >= 0 && attrLevel % 1 == 0)
									{
										levelCounts[a] = Math.Max(levelCounts[a], Convert.ToInt32(attrLevel));
									}
									else
									{
										attributeCodings[a] = AttributeCodingMethod.Continuous;
										levelCounts[a] = 0;
									}
								}
							}
						}
					}

					// Once every attribute is continuous no later respondent can change the
					// result, so the scan stops early.
					if (attributeCodings.All(x => x == AttributeCodingMethod.Continuous))
					{
						return true;
					}

					resp = datafile.ReadNextRespondent();
				}
			}

			// A file without respondents has no codings and is not MaxDiff data.
			return attributeCodings != null && attributeCodings.All(x => x == AttributeCodingMethod.Continuous);
		}

		/// <summary>
		/// The summary is built from a full read of the file. A cancellation returns only the
		/// cancel message. A read error appends the error message after the header already written.
		/// </summary>
		public static string GetSummary(string fileName, CancellationToken cancellationToken)
		{
			var bldr = new StringBuilder();
			bldr.AppendFormat("Analysis of '{0}'", fileName);
			bldr.AppendLine();

			try
			{
				var numRespondents = 0;
				var numTasks = 0;
				var numConcepts = 0;
				var numAttributes = 0;

				using (var datafile = Open(fileName))
				{
					var resp = datafile.ReadNextRespondent();
					while (resp != null)
					{
						// The totals keep the respondents read before any failure, but once an
						// exception is thrown none of the counts are printed.
						numTasks += resp.TaskCount;

						foreach (var t in resp.Tasks)
						{
							numConcepts += t.NumConcepts;
						}

						if (resp.TaskCount > 0)
						{
							// The attribute count is summed once per respondent that has tasks,
							// then divided by the number of respondents below. For example, 2
							// respondents with 5 attributes each give 10 / 2 = 5.
							numAttributes += resp.Tasks[0].NumAttributes;
						}

						numRespondents++;

						// Cancellation is checked once per respondent, so a single long respondent
						// is read to the end before the check.
						cancellationToken.ThrowIfCancellationRequested();

						resp = datafile.ReadNextRespondent();
					}

					if (numRespondents == 0)
					{
						bldr.AppendLine("No respondents could be read.  Please check the data file is valid.");
					}
					else
					{
						bldr.AppendFormat("\tNumber of respondents: {0}", numRespondents);
						bldr.AppendLine();

						bldr.AppendFormat("\tTotal number of tasks: {0}", numTasks);
						bldr.AppendLine();

						if (numTasks > 0)
						{
							// Averages are printed with the current culture's default double
							// format.
							var average = (double)numTasks / numRespondents;
							bldr.AppendFormat("\tAverage tasks per respondent: {0}", average);
							bldr.AppendLine();
						}

						if (numTasks > 0 && numConcepts > 0)
						{
							var average = (double)numConcepts / numTasks;
							bldr.AppendFormat("\tAverage concepts per task: {0}", average);
							bldr.AppendLine();
						}

						if (numAttributes > 0)
						{
							var average = (double)numAttributes / numRespondents;
							bldr.AppendFormat("\tAverage attributes per concept: {0}", average);
							bldr.AppendLine();
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				return "The operation was canceled.";
			}
			catch (Exception exc)
			{
				bldr.AppendFormat("**Error: The data file could not be read, or the file is not a valid data file.  More Info: {0}", exc.Message);
				bldr.AppendLine();
			}


			return bldr.ToString();
		}
	}
}
