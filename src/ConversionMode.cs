/*
 * Selects whether a conversion runs Decompress or Compress; Decompress is the default.
 */
namespace MelraZo.AutoCAD
{
    internal enum ConversionMode
    {
        Decompress = 0,
        Compress = 1
    }
}
