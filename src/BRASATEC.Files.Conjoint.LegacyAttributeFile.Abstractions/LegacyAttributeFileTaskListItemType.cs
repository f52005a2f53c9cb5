/*
 * Defines two task kinds, Random and Fixed; ChoiceTask and FixedTask are aliases with the same
 * values.
 */
using System;

namespace BRASATEC.Files.Conjoint.LegacyAttributeFile.Abstractions
{
    public enum LegacyAttributeFileTaskListItemType
    {
        Random,
        Fixed,
        ChoiceTask = Random,
        FixedTask = Fixed
    }
}
