/*
 * Turns a text file of integer triples into an array of Cbc constraints, all inside the
 * constructor, which exposes the result through Constraints. Each non-empty line must hold exactly
 * three integer tokens or the constructor throws, and every valid line yields a level constraint.
 */
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Extensions.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRASATEC.Files.Readers.Cbc
{
    public class LegacyConstraintFileReader
    {
        public CbcConstraint[] Constraints { get; private set; }

        public LegacyConstraintFileReader(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The file '" + fileName + "' could not be located.");
            }
            var constraints = new List<CbcConstraint>();
            foreach (var line in File.ReadAllLines(fileName))
            {
                if (!String.IsNullOrEmpty(line))
                {
                    var tokens = line.Tokenize();
                    // The count check runs first, so numbers[0] through numbers[2] are always in
                    // range below.
                    if (tokens.Length != 3)
                    {
                        throw new Exception("A constraints file must have 3 numbers on each line.");
                    }
                    if (!Array.TrueForAll(tokens, token => token.IsInteger()))
                    {
                        throw new Exception("A constraints file must have 3 integers on each line.");
                    }
                    var numbers = tokens.Select(token => Convert.ToInt32(token)).ToArray();
                    // A zero third number adds a linear-zero constraint before the level one. Its
                    // comparator follows the sign of the second number: "4 -1 0" gives LessThan on
                    // 4, and a second number of 0 also gives LessThan.
                    if (numbers[2] == 0)
                    {
                        constraints.Add(new CbcLinearZeroConstraint(numbers[0], numbers[1] > 0 ? CbcConstraintComparator.GreaterThan : CbcConstraintComparator.LessThan));
                    }
                    // Runs for every valid line, including lines that already added a linear-zero
                    // constraint.
                    constraints.Add(new CbcLevelConstraint(numbers[0], numbers[1], numbers[2]));
                }
            }
            Constraints = constraints.ToArray();
        }



    }
}
