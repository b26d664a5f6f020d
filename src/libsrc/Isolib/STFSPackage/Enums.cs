/*
 * Gives fixed uint codes to package signature kinds, content kinds and languages, and names a byte
 * order; the explicit values pin each name to one number.
 */
namespace Isolib.STFSPackage
{
    public enum SignatureType : uint
    {
        Con = 0x434f4e20,
        Live = 0x4C495645,
        Pirs = 0x50495253,
        Unknown = 0xFFFFFFFF
    }

    public enum ContentType : uint
    {
        SavedGame = 1,
        HddInstalledGame = 0x4000,
        OriginalXboxGame = 0x5000,
        SocialTitle = 0x6000,
        GamesOnDemand = 0x7000
    }

    public enum LanguagesType : uint
    {
        English = 0x0,
        Japanese = 0x1,
        German = 0x2,
        French = 0x3,
        Spanish = 0x4,
        Italian = 0x5,
        Korean = 0x6,
        Chinese = 0x7,
        Portuguese = 0x8
    }

    /// <summary>
    /// This is a separate type from PackageIO.Endian despite having the same members, so converting
    /// between the two needs a cast.
    /// </summary>
    public enum Endian
    {
        Big,
        Little
    }
}
