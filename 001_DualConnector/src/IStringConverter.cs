/*
 * Declares a COM-visible interface, with a fixed Guid, that writes a string's code page 1251 bytes
 * into a caller-supplied buffer.
 */
using System.Runtime.InteropServices;

namespace DualConnector
{
    [ComVisible(true)]
    [Guid("5B0E0F4A-8C3D-4E57-9A1B-2D6F7C8E9A10")]
    public interface IStringConverter
    {
        int Get1251Bytes(string source, [Out] byte[] result, int lengthOfResult);
    }
}
