/*
 * Holds a CBC/HB project as a plain object that XmlSerializer writes and reads whole, with the
 * property initialisers as its defaults. CreateProjectFromLegacyCho builds one from a choice
 * file's attributes, levels and none option, and the .att, .eff and .con files of the same base
 * name then replace labels, codings, interactions and constraints. The Set and Add methods check
 * their 0-based attribute and level numbers against the current attributes through GetAttribute
 * and GetLevel, and reject out-of-range counts through AtLeast. GetAttributeModel turns the
 * attributes and interactions into the model by which the estimation codes the tasks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Data.Abstractions;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core;
using BRASATEC.Data.RespondentFilters.Abstractions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Desktop.Data.Cbc.ConstraintInfo;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Files.Readers.Cbc;
using BRASATEC.Files.Readers.Cbc.LegacyCho;
using BRASATEC.Files.Readers.Conjoint.LegacyAtt;
using BRASATEC.Files.Readers.Conjoint.LegacyEffects;

namespace BRASATEC.Desktop.WinForms.CbcHb.App
{
    /// <summary>
    /// A CBC/HB project: a choice file and the settings of its estimation. The setters take 0-based
    /// attribute and level numbers; SaveAs writes the project as XML (.cbchb), which
    /// EstimateProject reads back.
    /// </summary>
    [XmlRoot("CbcHbProject")]
    public partial class Automation
    {
        /// <summary>
        /// Stored as a full path by CreateProjectFromLegacyCho, so a saved project does not depend
        /// on the working directory.
        /// </summary>
        public string ChoiceFile { get; set; }

        public CbcChoiceTaskNoneOption NoneOption { get; set; }

        /// <summary>
        /// The position in this list is the attribute number used by every setter, interaction and
        /// constraint.
        /// </summary>
        public List<ProjectAttribute> Attributes { get; set; } = new List<ProjectAttribute>();

        /// <summary>
        /// Pairs of 0-based attribute numbers.
        /// </summary>
        public List<ProjectInteraction> Interactions { get; set; } = new List<ProjectInteraction>();

        /// <summary>
        /// Sets the coding of the tasks and, when no user matrix is given, the kind of default
        /// prior covariance that Estimate builds.
        /// </summary>
        public VariableCodingMethod VariableCoding { get; set; } = VariableCodingMethod.Effects;

        /// <summary>
        /// Takes effect only when NoneOption is not NoOption.
        /// </summary>
        public bool EstimateNone { get; set; }

        public int BurnInIterations { get; set; } = 10000;

        /// <summary>
        /// The iterations after the burn-in; every SkipDraws-th of them is a saved draw.
        /// </summary>
        public int SavedDraws { get; set; } = 10000;

        /// <summary>
        /// With the defaults, 10000 saved iterations kept every 10th give 1000 draws per
        /// respondent.
        /// </summary>
        public int SkipDraws { get; set; } = 10;

        public int SkipGraph { get; set; } = 10;

        public int SkipLog { get; set; } = 100;

        /// <summary>
        /// Passed to the sampler as SaveDraws; WriteResults writes the _draws.csv file when the
        /// sampler holds draws.
        /// </summary>
        public bool SaveRandomDraws { get; set; }

        /// <summary>
        /// The weight of each task in a respondent's likelihood.
        /// </summary>
        public double TaskWeight { get; set; } = 1;

        /// <summary>
        /// The seed of the random draws; 0 takes one from the clock.
        /// </summary>
        public int RandomSeed { get; set; }

        /// <summary>
        /// The constraints are kept while this is off; Estimate then passes an empty set.
        /// </summary>
        public bool UseConstraints { get; set; }

        public ConstraintInfo Constraints { get; set; } = new ConstraintInfo();

        public DemographicData Demographics { get; set; } = new DemographicData();

        public RespondentFilterInfo RespondentFilters { get; set; } = new RespondentFilterInfo();

        public int PriorDegreesOfFreedom { get; set; } = 5;

        public double PriorVariance { get; set; } = 1;

        /// <summary>
        /// When set, PriorCovariances is used as it is and must be map.Count square; otherwise
        /// Estimate builds the prior from PriorVariance.
        /// </summary>
        public bool UsePriorCovarianceMatrix { get; set; }

        /// <summary>
        /// Jagged because XmlSerializer cannot write a two-dimensional array; the Set methods
        /// convert from rectangular arrays.
        /// </summary>
        public double[][] PriorCovariances { get; set; }

        /// <summary>
        /// CustomPrior needs CustomPriorAlphaMeans and CustomPriorAlphaVariances; Covariates uses
        /// the included entries of Covariates.
        /// </summary>
        public AlphaMatrixInfo.AlphaMatrixType AlphaMatrixType { get; set; }

        public List<CovariateInfo> Covariates { get; set; } = new List<CovariateInfo>();

        /// <summary>
        /// Must hold map.Count values, which is checked only when AlphaMatrixType is CustomPrior.
        /// </summary>
        public double[] CustomPriorAlphaMeans { get; set; }

        public double[][] CustomPriorAlphaVariances { get; set; }

        /// <summary>
        /// A project on a .cho or .chs file: its attributes and level counts as the file shows them,
        /// its none option, and what the companion files of the same name (.att labels and values,
        /// .eff codings and interactions, .con constraints) add. Null, with the reason, when the
        /// file cannot be read.
        /// </summary>
        public static Automation CreateProjectFromLegacyCho(string choiceFile, ref string errorMessage)
        {
            try
            {
                if (!LegacyChoiceFileReader.HasLegacyChoiceFileExtension(choiceFile))
                {
                    throw new Exception($"The choice file ({choiceFile}) must have the extension .cho or .chs.");
                }
                if (!File.Exists(choiceFile))
                {
                    throw new Exception($"The choice file ({choiceFile}) could not be located.");
                }
                var auto = new Automation { ChoiceFile = Path.GetFullPath(choiceFile) };
                using (var reader = LegacyChoiceFileReader.Open(choiceFile))
                {
                    // A file with no respondents fails here, and the reader's none option is taken
                    // only after the first respondent has been read.
                    if (reader.ReadNextRespondent() == null)
                    {
                        throw new Exception($"The choice file ({choiceFile}) holds no respondents.");
                    }
                    auto.NoneOption = reader.NoneOption;
                }
                // The none alternative is estimated by default whenever the file has one; an .eff
                // file may turn that off.
                auto.EstimateNone = auto.NoneOption != CbcChoiceTaskNoneOption.NoOption;
                // The companion files may later replace these labels, values and codings.
                var model = LegacyChoiceFileReader.BuildAttributeTable(choiceFile);
                for (var a = 0; a < model.Count; a++)
                {
                    auto.Attributes.Add(new ProjectAttribute
                    {
                        Label = model[a].Label,
                        CodingMethod = model.AttributeCodingMethods[a],
                        Levels = model[a].Select(l => new ProjectLevel { Label = l.Label, Value = l.Value }).ToList(),
                    });
                }
                // The base name is the full choice path without its extension, so data\study.cho
                // gives data\study.
                auto.ReadCompanionFiles(Path.ChangeExtension(auto.ChoiceFile, null));
                return auto;
            }
            catch (Exception e)
            {
                // Every failure, including reader and I/O errors, becomes the message and a null
                // project.
                errorMessage = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Each companion file is optional, and they are applied in the order .att, .eff, .con.
        /// Interactions and constraints go through the checking Add methods, so an out-of-range
        /// entry throws and CreateProjectFromLegacyCho fails.
        /// </summary>
        private void ReadCompanionFiles(string baseName)
        {
            if (File.Exists(baseName + ".att"))
            {
                var table = new LegacyAttributeFileReader(baseName + ".att").AttributeTable;
                // Only the attributes and levels that both sources have are relabelled, so an .att
                // file with 5 levels for an attribute of 4 changes the first 4.
                for (var a = 0; a < Math.Min(table.Count, Attributes.Count); a++)
                {
                    Attributes[a].Label = table[a].Label;
                    for (var l = 0; l < Math.Min(table[a].Count, Attributes[a].Levels.Count); l++)
                    {
                        // The level is replaced, not edited, so both its label and its value come
                        // from the .att file.
                        Attributes[a].Levels[l] = new ProjectLevel { Label = table[a][l].Label, Value = table[a][l].Value };
                    }
                }
            }
            if (File.Exists(baseName + ".eff"))
            {
                var effects = new LegacyEffectsFileReader(baseName + ".eff");
                for (var a = 0; a < Attributes.Count; a++)
                {
                    // Attributes beyond the .eff file's codings are excluded from estimation.
                    Attributes[a].CodingMethod = a < effects.Codings.Length ? effects.Codings[a] : AttributeCodingMethod.Excluded;
                }
                foreach (var interaction in effects.Interactions)
                {
                    // AddInteraction skips a pair that is already present in either order.
                    AddInteraction(interaction.FirstAttribute, interaction.SecondAttribute);
                }
                // The .eff file decides EstimateNone, which still holds only when the choice file
                // has a none option.
                EstimateNone = effects.EstimateNone && NoneOption != CbcChoiceTaskNoneOption.NoOption;
            }
            if (File.Exists(baseName + ".con"))
            {
                // The file numbers attributes and levels from 1, and a level of 0 marks the level
                // constraint that stands beside a linear one.
                foreach (var constraint in new LegacyConstraintFileReader(baseName + ".con").Constraints)
                {
                    // Only level constraints with both levels set are taken, shifted to 0-based;
                    // one with a 0 level stands beside a linear constraint and is passed over.
                    if (constraint is CbcLevelConstraint level && level.Level1 > 0 && level.Level2 > 0)
                    {
                        AddLevelConstraint(level.Attribute - 1, level.Level1 - 1, level.Level2 - 1);
                    }
                    else if (constraint is CbcLinearZeroConstraint linear)
                    {
                        // The attribute is shifted to 0-based.
                        AddLinearZeroConstraint(linear.Attribute - 1, linear.Comparator);
                    }
                }
                // Constraints are switched on when the list holds at least one after reading.
                UseConstraints = Constraints.Constraints.Length > 0;
            }
        }

        /// <summary>
        /// Fields missing from the XML keep their initial defaults.
        /// </summary>
        public static Automation Load(string projectFile)
        {
            using (var stream = File.OpenRead(projectFile))
            {
                return (Automation)new XmlSerializer(typeof(Automation)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Overwrites any existing file; it returns true or throws, and never returns false.
        /// </summary>
        public bool SaveAs(string projectFile)
        {
            using (var stream = File.Create(projectFile))
            {
                new XmlSerializer(typeof(Automation)).Serialize(stream, this);
            }
            return true;
        }

        /// <summary>
        /// The attribute model the estimation codes the tasks by.
        /// </summary>
        public IAttributeModel GetAttributeModel()
        {
            // A level's number is its position in its attribute's Levels list, and the
            // interactions keep their stored order of attributes.
            return new AttributeModel(Attributes.Select(a => a.Levels.Count).ToArray(), Attributes.Select(a => a.Label).ToArray(),
                Attributes.Select(a => a.Levels.Select(l => l.Label).ToArray()).ToArray(),
                Attributes.Select(a => a.Levels.Select(l => l.Value).ToArray()).ToArray(), null,
                Attributes.Select(a => a.CodingMethod).ToArray(),
                Interactions.Select(i => new AttributeInteraction(i.First, i.Second)).ToArray());
        }

        public bool SetDemographicFile(string demographicsFile)
        {
            // A relative path is made full; a null or empty path is passed on unchanged.
            return Demographics.SetDemographicFile(string.IsNullOrEmpty(demographicsFile) ? demographicsFile : Path.GetFullPath(demographicsFile));
        }

        public void AddInteraction(int firstAttribute, int secondAttribute)
        {
            // Both attributes are range-checked first, so a bad number throws before the
            // self-interaction check.
            GetAttribute(firstAttribute);
            GetAttribute(secondAttribute);
            if (firstAttribute == secondAttribute)
            {
                throw new ArgumentException("An attribute cannot interact with itself.");
            }
            // Pairs are compared without regard to order, so (2, 0) matches a stored (0, 2) and is
            // not added again.
            if (!Interactions.Any(i => Math.Min(i.First, i.Second) == Math.Min(firstAttribute, secondAttribute) &&
                                       Math.Max(i.First, i.Second) == Math.Max(firstAttribute, secondAttribute)))
            {
                Interactions.Add(new ProjectInteraction { First = firstAttribute, Second = secondAttribute });
            }
        }

        public void SetAttributeCodingMethod(int attribute, AttributeCodingMethod method) => GetAttribute(attribute).CodingMethod = method;

        public void SetAttributeLabel(int attribute, string label) => GetAttribute(attribute).Label = label;

        public void SetAttributeLevelLabel(int attribute, int level, string label) => GetLevel(attribute, level).Label = label;

        public void SetAttributeLevelValue(int attribute, int level, double value) => GetLevel(attribute, level).Value = value;

        /// <summary>
        /// Burn-in may be 0, while saved draws and every skip factor must be at least 1.
        /// </summary>
        public void SetBurnInIterations(int iterations) => BurnInIterations = AtLeast(iterations, 0, "number of burn-in iterations");

        public void SetSavedDraws(int draws) => SavedDraws = AtLeast(draws, 1, "number of saved draws");

        public void SetSkipDraws(int skip) => SkipDraws = AtLeast(skip, 1, "skip factor");

        public void SetSkipGraph(int skip) => SkipGraph = AtLeast(skip, 1, "skip factor");

        public void SetSkipLog(int skip) => SkipLog = AtLeast(skip, 1, "skip factor");

        public void SetSaveRandomDraws(bool save) => SaveRandomDraws = save;

        /// <summary>
        /// The task weight and the prior variance must be strictly positive, so 0 is rejected.
        /// </summary>
        public void SetTaskWeight(double weight) => TaskWeight = weight > 0 ? weight : throw new ArgumentException("The task weight must be above 0.");

        public void SetEstimateNone(bool estimate) => EstimateNone = estimate;

        public void SetVariableCoding(VariableCodingMethod coding) => VariableCoding = coding;

        public void SetRandomSeed(int seed) => RandomSeed = seed;

        public void SetUseConstraints(bool use) => UseConstraints = use;

        public void AddLevelConstraint(int attribute, int level1, int level2)
        {
            // Both levels must exist in the same attribute, and the constraint takes 0-based
            // numbers.
            GetLevel(attribute, level1);
            GetLevel(attribute, level2);
            Constraints.Add(new CbcLevelConstraint(attribute, level1, level2));
        }

        public void AddLinearZeroConstraint(int attribute, CbcConstraintComparator comparator)
        {
            GetAttribute(attribute);
            Constraints.Add(new CbcLinearZeroConstraint(attribute, comparator));
        }

        public void AddTwoLinearsConstraint(int attribute1, CbcConstraintComparator comparator, int attribute2)
        {
            GetAttribute(attribute1);
            GetAttribute(attribute2);
            Constraints.Add(new CbcTwoLinearsConstraint(attribute1, comparator, attribute2));
        }

        public void SetUseRespondentFilter(bool use) => RespondentFilters.Enabled = use;

        /// <summary>
        /// The variable is 1-based, as RespondentFilterInfo takes it.
        /// </summary>
        public void AddRespondentFilter(int variable, RespondentFilterComparator comparator, double value)
        {
            // Unlike attribute numbers and covariate variables, this variable is 1-based, so 0 is
            // rejected.
            RespondentFilters.AddRespondentFilter(AtLeast(variable, 1, "filter variable"), comparator, value);
        }

        public void SetPriorDegreesOfFreedom(int degreesOfFreedom) => PriorDegreesOfFreedom = AtLeast(degreesOfFreedom, 1, "prior degrees of freedom");

        public void SetPriorVariance(double variance) => PriorVariance = variance > 0 ? variance : throw new ArgumentException("The prior variance must be above 0.");

        public void SetUsePriorCovarianceMatrix(bool use) => UsePriorCovarianceMatrix = use;

        /// <summary>
        /// The matrix's size is checked only at estimation.
        /// </summary>
        public void SetPriorCovarianceMatrix(double[,] matrix) => PriorCovariances = ToJagged(matrix);

        public void SetAlphaMatrixType(AlphaMatrixInfo.AlphaMatrixType type) => AlphaMatrixType = type;

        /// <summary>
        /// Sets how the 0-based demographic variable enters the upper-level model; a categorical
        /// one with the given number of categories.
        /// </summary>
        public void SetCovariate(int variable, bool include, string label, CovariateType type, int levels)
        {
            // Levels must be at least 2 even for a continuous covariate, for which CovariateRow
            // does not use it.
            var covariate = new CovariateInfo
            {
                Variable = AtLeast(variable, 0, "covariate variable"), Include = include, Label = label, Type = type,
                Levels = AtLeast(levels, 2, "number of covariate categories"),
            };
            // Replaces any earlier setting for the same variable, so each variable appears once.
            Covariates.RemoveAll(c => c.Variable == variable);
            Covariates.Add(covariate);
        }

        public void SetCustomPriorAlphaMeans(double[] means) => CustomPriorAlphaMeans = means;

        public void SetCustomPriorAlphaVariances(double[,] variances) => CustomPriorAlphaVariances = ToJagged(variances);

        private ProjectAttribute GetAttribute(int attribute)
        {
            // Messages give the number 1-based, so index 3 is reported as attribute 4.
            if (attribute < 0 || attribute >= Attributes.Count)
            {
                throw new ArgumentException($"The project has no attribute {attribute + 1}.");
            }
            return Attributes[attribute];
        }

        private ProjectLevel GetLevel(int attribute, int level)
        {
            var levels = GetAttribute(attribute).Levels;
            if (level < 0 || level >= levels.Count)
            {
                throw new ArgumentException($"Attribute {attribute + 1} has no level {level + 1}.");
            }
            return levels[level];
        }

        /// <summary>
        /// Returns the value so that a setter can check and assign in one expression.
        /// </summary>
        private static int AtLeast(int value, int minimum, string name)
        {
            return value >= minimum ? value : throw new ArgumentException($"The {name} must be at least {minimum}.");
        }

        private static double[][] ToJagged(double[,] matrix)
        {
            // Copies row by row into arrays of GetLength(1) values, so a 2x3 array becomes two
            // arrays of three.
            return Enumerable.Range(0, matrix.GetLength(0)).Select(i => Enumerable.Range(0, matrix.GetLength(1)).Select(j => matrix[i, j]).ToArray()).ToArray();
        }
    }

    /// <summary>
    /// Written as XML with the label and coding as attributes and each level as a Level element, in
    /// order.
    /// </summary>
    public class ProjectAttribute
    {
        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public AttributeCodingMethod CodingMethod { get; set; }

        [XmlElement("Level")]
        public List<ProjectLevel> Levels { get; set; } = new List<ProjectLevel>();
    }

    public class ProjectLevel
    {
        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public double Value { get; set; }
    }

    /// <summary>
    /// Holds 0-based attribute numbers, kept in the order given to AddInteraction.
    /// </summary>
    public class ProjectInteraction
    {
        [XmlAttribute]
        public int First { get; set; }

        [XmlAttribute]
        public int Second { get; set; }
    }

    /// <summary>
    /// A demographic variable (0-based) as a covariate of the upper-level model.
    /// </summary>
    public class CovariateInfo
    {
        [XmlAttribute]
        public int Variable { get; set; }

        [XmlAttribute]
        public bool Include { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public CovariateType Type { get; set; }

        /// <summary>
        /// The number of categories of a categorical covariate; it is at least 2 through
        /// SetCovariate.
        /// </summary>
        [XmlAttribute]
        public int Levels { get; set; }
    }
}
