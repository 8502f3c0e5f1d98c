/*
 * Declares the boot emulation modes and boot platform identifiers as enums with fixed, explicit
 * numeric values.
 */
namespace SolteLin.Burner
{
    #region BootEmulation enum

    public enum BootEmulation
    {
        NoEmulation  = 0x0,
        Diskette120  = 0x1,
        Diskette144  = 0x2,
        Diskette288  = 0x3,
        HardDisk     = 0x4,
    }
    #endregion


    public enum BootPlatformID
    {
        x86 = 0x0,
        PowerPC = 0x1,
        Mac = 0x2,
        EFI = 0xef
    }
}
