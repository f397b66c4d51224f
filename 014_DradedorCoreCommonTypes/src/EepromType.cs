/*
 * Names the kinds of EEPROM that other code can refer to.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum EepromType
    {
        AT24CM01UUMT,
        I2CBus,
    }
}
