// Stand-in for the maker's LicenseLib, which is not to be had here.
// It decodes nothing: every call says that the text is encoded by the maker's LicenseLib.
using System;

namespace LicenseLib
{
    public static class LicenseOperations
    {
        public static string StringDeCrypt(string Key, string Text)
        {
            throw new NotSupportedException("This text is encoded by the maker's LicenseLib, which is not here: " + Text);
        }
    }
}
