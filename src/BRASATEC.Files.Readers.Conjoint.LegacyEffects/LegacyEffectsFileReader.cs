/*
 * Parses an effects file entirely in the constructor: the first line sets a coding method per
 * attribute, and every later non-blank line names one interaction between two attributes. The
 * first line's tokens are attribute numbers, optionally marked with "-" or "#", plus a possible 0
 * token. Results sit in properties that are set only during construction, so the constructor
 * either fills them all or throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Files.Readers.Conjoint.LegacyEffects
{
    /// <summary>
    /// Class to read and store an effects file in memory
    /// </summary>
    public class LegacyEffectsFileReader
    {
        /// <summary>
        /// Indexed by attribute number minus one; its length equals the largest number on the first
        /// line, and attributes not listed there stay Exclude.
        /// </summary>
        public AttributeCodingMethod[] Codings { get; private set; }

        public AttributeInteraction[] Interactions { get; private set; }


        /// <summary>
        /// True only when the first line contains a plain 0 token.
        /// </summary>
        public bool EstimateNone { get; private set; }

        public LegacyEffectsFileReader(string fileName)
        {
            #region Check if the file exists
            if(!File.Exists(fileName)) throw new Exception("The effects file does not exist.");
            #endregion
            // Read the lines
            string[] lines = File.ReadAllLines(fileName);
            // check that there was at least one line to read.
            if(lines == null || lines.Length == 0) throw new Exception("The effects file is empty.");
            // split the first line into the subspaces
            string[] subspaceIndices = lines[0].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            #region Aggregate the attributes
            // Markers are stripped before parsing so "-3" and "#3" both count as 3; a non-numeric
            // token makes Convert throw a FormatException.
            int maxIndex = 0;
            for (int i = 0; i < subspaceIndices.Length; i++)
            {
                maxIndex = Math.Max(maxIndex, Convert.ToInt32(subspaceIndices[i].Replace("-", "").Replace("#", "")));
            }

            Codings = new AttributeCodingMethod[maxIndex];
            EstimateNone = false;

            // Every slot starts as Exclude so gaps in the listed numbers have a defined coding.
            for (int i = 0; i < maxIndex; i++)
            {
                Codings[i] = AttributeCodingMethod.Exclude;
            }

            for (int i = 0; i < subspaceIndices.Length; i++)
            {
                string subspaceIndex = subspaceIndices[i];
                int index = Convert.ToInt32(subspaceIndex.Replace("-", "").Replace("#", "")) - 1;
                // "-" is checked before "#"; for "1 -2 #4 0", maxIndex is 4, Codings becomes
                // DoNotRecode, DummyCode, Exclude, EffectsCode, and 0 sets EstimateNone without
                // touching the array.
                if (subspaceIndex.Contains("-"))
                {
                    Codings[index] = AttributeCodingMethod.DummyCode;
                }
                else if (subspaceIndex.Contains("#"))
                {
                    Codings[index] = AttributeCodingMethod.EffectsCode;
                }
                else if(index >= 0)
                {
                    Codings[index] = AttributeCodingMethod.DoNotRecode;
                }
                else if(index == -1)
                {
                    EstimateNone = true;
                }
            }

            #endregion

            #region Aggregate the interactions
            List<AttributeInteraction> interactions = new List<AttributeInteraction>();
            for (int row = 1; row < lines.Length; row++)
            {
                // Whitespace-only lines are skipped, so blank lines anywhere after the first are
                // allowed.
                if(string.IsNullOrEmpty(lines[row].Trim())) continue;
                subspaceIndices = lines[row].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if(subspaceIndices.Length != 2) throw new Exception("The effects file has an invalid interaction specified.");
                // Numbers in the file are one-based and are stored minus one, the same shift used
                // for Codings.
                int subspaceOne = Convert.ToInt32(subspaceIndices[0]) - 1;
                int subspaceTwo = Convert.ToInt32(subspaceIndices[1]) - 1;
                interactions.Add(new AttributeInteraction(subspaceOne, subspaceTwo));
            }
            this.Interactions = interactions.ToArray();
            #endregion
        }
    }
}
