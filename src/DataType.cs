/*
 * Kinds of plot configuration file; unknown marks an argument that matched no kind.
 */
namespace MelraZo.AutoCAD
{
    public enum DataType
    {
        unknown = 0,
        PC3 = 1,
        PMP = 2,
        CTB = 3,
        STB = 4
    }
}
