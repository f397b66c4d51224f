/*
 * Sources for the initial MCL value, coded from 1.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum InitialMclSourceType
    {
        ARTFit = 1,
        WizART,
        ESRT,
    }
}
