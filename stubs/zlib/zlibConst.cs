// Stand-in for zlibConst of the zlib library (zlib.net), which no registry here serves.
namespace zlib {
  /// <summary>
  /// Konstanten der zlib, nur die verwendeten
  /// </summary>
  public static class zlibConst {
    public const int Z_BEST_COMPRESSION = 9;
  }
}
