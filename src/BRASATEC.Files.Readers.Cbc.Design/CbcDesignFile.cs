using System;
using System.Collections.Generic;
using System.Globalization;
using BRASATEC.Data.Conjoint.Design;
using BRASATEC.Files.Readers.Legacy.Csv;

namespace BRASATEC.Files.Readers.Cbc.Design
{
    /// <summary>
    /// Design file for CBC (an attribute design) where it is assumed that
    /// each line is, from left-to-right,
    /// 1) The block number (starting at 1, or 0 for fixed),
    /// 2) The task within the block (starting at 1),
    /// 3) The concept of the task (starting at 1),
    /// and then the design (one attribute level per column).
    /// </summary>
    public class CbcDesignFile : IDisposable
    {
	    private readonly string _fileName;
        private NumericCsvFileReader _reader;
        /// <summary>
        /// Holds one record of lookahead: the first row of the next block, read but not yet used,
        /// so the next read starts with it.
        /// </summary>
        private string[] _lastLine;

        /// <summary>
        /// The number of attributes. Must be greater than 0.
        /// </summary>
        public int NumAttributes { get; private set; }

        /// <summary>
        /// The names of the attributes.
        /// </summary>
        public string[] AttributeLabels { get { return _attributeLabels.ToArray(); } }

        /// <summary>
        /// The number of fixed design tasks that have been read (at least 0).
        /// </summary>
        public int FixedTaskCount { get { return _fixedDesign.Count; } }

        #region Private data members

        private List<ConjointTask> _fixedDesign = new List<ConjointTask>();
        private readonly List<string> _attributeLabels = new List<string>();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates and initializes and instance of the CBC Design File.
        /// </summary>
        /// <param name="fileName">The file containing the design.</param>
        /// <param name="locale">The culture where the file was created.</param>
        public CbcDesignFile(string fileName, CultureInfo locale)
        {
            // -1 means not yet known; it is set by the fixed tasks or by the first version read.
            NumAttributes = -1;
            _fileName = fileName;
            _reader = new NumericCsvFileReader(fileName, locale);
            try
            {
                string[] columns = _reader.ColumnLabels;
                if (columns != null)
                {
                    _attributeLabels.Clear();
                    _attributeLabels.AddRange(columns);
                    // Drops the block, task and concept headings so the labels line up with the
                    // attribute columns; a header with fewer than three columns makes RemoveRange
                    // throw.
                    _attributeLabels.RemoveRange(0, 3);
                }
                ReadFixedDesigns();
            }
            catch
            {
                // A file that cannot be read is closed at once, not left open until finalization.
                Close();
                throw;
            }
        }

        ~CbcDesignFile()
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Close()
        {
            if (_reader != null)
            {
                _reader.Close();
                // Nulling the reader makes later Close, Dispose or finalizer calls do nothing.
                // After this, ReadNextVersion throws.
                _reader = null;
            }
        }

        /// <summary>
        /// Reads the next version (presumably the next line in the design file).
        /// </summary>
        /// <param name="ver">The next design version.</param>
        /// <returns>True if the read operation is successful.</returns>
        public bool ReadNextVersion(out ConjointDesignVersion ver)
        {
            ver = null;
            if (_reader == null)
            {
                throw new Exception("The file has not been opened.");
            }
            try
            {
                var lines = new List<DesignFileLine>();
                // Add any lines we had trouble with before
                if (_lastLine != null && _lastLine.Length > 0)
                {
                    lines.Add(DesignFileLine.Create(_lastLine));
                }

                while (true)
                {
                    _lastLine = _reader.ReadRecord();
                    // A null or empty record is treated as the end of the file.
                    if (_lastLine == null || _lastLine.Length == 0)
                    {
                        break;
                    }
                    var line = DesignFileLine.Create(_lastLine);
                    // A change of block number ends this version; that row is kept in _lastLine,
                    // not added here.
                    if (lines.Count >= 1 && lines[0].Version != line.Version)
                    {
                        break;
                    }
                    lines.Add(line);
                }
                if (lines.Count > 0)
                {
                    // Create the return value
                    ver = new ConjointDesignVersion {Version = lines[0].Version};
                    // The fixed tasks come first in every version, and the same task objects are
                    // added to each one.
                    ver.AddRange(_fixedDesign);
                    ver.AddRange(ConvertToTaskList(lines));

                    // Verify that all the versions use the same number of attributes
                    if (NumAttributes == -1)
                    {
                        // ver[0] is the first fixed task when there are any, so only the first
                        // task of each version is checked against the first one seen.
                        NumAttributes = ver[0].AttributeCount;
                    }
                    else if (NumAttributes != ver[0].AttributeCount)
                    {
                        throw new Exception("Two design versions have different numbers of attributes.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Keeps only the message of the inner error and adds the file name and the
                // reader's line.
                throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", _fileName, _reader.Line, ex.Message));
            }
            // False only at end of file, when no rows remain.
            return (ver != null);
        }

        private void ReadFixedDesigns()
        {
            try
            {
                var lines = new List<DesignFileLine>();
                // Add any lines we had trouble with before
                if (_lastLine != null && _lastLine.Length > 0)
                {
                    lines.Add(DesignFileLine.Create(_lastLine));
                }

                while (true)
                {
                    _lastLine = _reader.ReadRecord();
                    if (_lastLine == null || _lastLine.Length == 0)
                    {
                        break;
                    }
                    var line = DesignFileLine.Create(_lastLine);
                    // The first non-zero block row ends the fixed tasks and stays in _lastLine for
                    // the first ReadNextVersion call. If there are no block 0 rows, _fixedDesign
                    // stays empty.
                    if (line.Version != 0)
                    {
                        break;
                    }
                    lines.Add(line);
                }
                if (lines.Count > 0)
                {
                    _fixedDesign = ConvertToTaskList(lines);
                    NumAttributes = _fixedDesign[0].AttributeCount;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", _fileName, _reader.Line, ex.Message));
            }
        }

        private List<ConjointTask> ConvertToTaskList(IList<DesignFileLine> design)
        {
            var tasks = new List<ConjointTask>();
            var latestTask = new List<double[]>();
            // Collect the lines into tasks (sets of concepts)
            int currentTask = design[0].Task;
            for (int i = 0; i < design.Count; i++)
            {
                // Groups consecutive rows by task number. The concept column is ignored, and
                // concepts keep file order. For task numbers 1,1,2,2,2 this gives two tasks with 2
                // and 3 concepts. A task number that comes back after another one starts a new
                // task.
                if (design[i].Task != currentTask)
                {
                    var newTask = new ConjointTask {Concepts = latestTask.ToArray()};
                    tasks.Add(newTask);
                    latestTask.Clear();
                    currentTask = design[i].Task;
                }
                latestTask.Add(design[i].Attributes);
            }
            if (latestTask.Count > 0)
            {
                var newTask = new ConjointTask {Concepts = latestTask.ToArray()};
                tasks.Add(newTask);
            }
            return tasks;
        }

        public void Dispose()
        {
            Close();
        }
    }

    internal class DesignFileLine
    {
        #region Data members

        public int Version = -1;
        public int Task = -1;
        public int Concept = -1;
        public double[] Attributes;

        #endregion

        /// <summary>
        /// Creates a DesignFileLine.
        /// </summary>
        /// <param name="astrTokens">The tokens.</param>
        /// <returns>The DesignFileLine.</returns>
        public static DesignFileLine Create(string[] astrTokens)
        {
            if (astrTokens == null)
            {
                return null;
            }
            // Three id columns plus at least one attribute level are needed.
            if (astrTokens.Length < 4)
            {
                throw new Exception("There are not enough tokens to create a task.");
            }

            var line = new DesignFileLine();
            try
            {
                // Read the dummy version the task and the concept
                int iToken = 0;
                line.Version = Convert.ToInt32(astrTokens[iToken++]);
                line.Task = Convert.ToInt32(astrTokens[iToken++]);
                line.Concept = Convert.ToInt32(astrTokens[iToken++]);
                // Read the attribute levels (of which there may or may not be labels)
                line.Attributes = new double[astrTokens.Length - 3];
                for (int i = 0; i < line.Attributes.Length; i++)
                {
                    line.Attributes[i] = Convert.ToDouble(astrTokens[iToken++]);
                }
                if (iToken != astrTokens.Length)
                {
                    throw new Exception();
                }
            }
            catch
            {
                // Any parse error is replaced by this generic message.
                throw new Exception("There was an error parsing a line.");
            }
            return line;
        }
    }
}
