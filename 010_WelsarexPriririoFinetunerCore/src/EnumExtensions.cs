/*
 * Converts implant type values into the processors' ImplantType: strings by an exact lookup in a
 * fixed table of member names, and the common-types enum by a plain numeric cast.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using System;
using System.Collections.Generic;
using CommonEnum = Dradedor.Core.CommonTypes;

static class EnumExtensions
{
    /// <summary>
    /// Keys are the member names, so only exact, case-sensitive names match.
    /// </summary>
    static readonly IReadOnlyDictionary<string, ImplantType> _string2ImplantType = new Dictionary<string, ImplantType>()
    {
        { nameof(ImplantType.ND), ImplantType.ND },
        { nameof(ImplantType.C1), ImplantType.C1 },
        { nameof(ImplantType.Helmholtz), ImplantType.Helmholtz },
        { nameof(ImplantType.Gamma), ImplantType.Gamma },
        { nameof(ImplantType.Waikiki), ImplantType.Waikiki },
        { nameof(ImplantType.Athena), ImplantType.Athena },
        { nameof(ImplantType.EpicCit), ImplantType.EpicCit },
        { nameof(ImplantType.EpicSti), ImplantType.EpicSti }
    };

    public static ImplantType ToImplantType(this string implantTypeString)
    {
        try
        {
            return _string2ImplantType[implantTypeString];
        }
        catch (KeyNotFoundException)
        {
            // A missing key becomes ArgumentOutOfRangeException naming the parameter; a null
            // string is not caught here, since the dictionary indexer throws ArgumentNullException
            // for it.
            throw new ArgumentOutOfRangeException(nameof(implantTypeString), "Implant Type out of range.");
        }
    }

    public static ImplantType ToImplantType(this CommonEnum.ImplantType signalProcessingImplantType)
    {
        // The cast keeps the number unchecked, so it maps correctly only while both enums give
        // matching members the same values; an unmatched number gives an undefined ImplantType.
        return (ImplantType) signalProcessingImplantType;
    }
}
