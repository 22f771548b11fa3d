using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace MelraZo.AutoCAD.Tests {
  /// <summary>
  /// Die Aufgaben des Programms, über PlotConfigConsole.Main und so, wie der Dialog den Converter aufruft
  /// </summary>
  public class PlotConfigConverterTests : IDisposable {
    private const string Text = "[plot]\nname=\"A3\"\nsize=420,297\n";
    private readonly string strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public PlotConfigConverterTests() {
      Directory.CreateDirectory(strDir);
    }
    public void Dispose() {
      Directory.Delete(strDir, true);
    }

    private string InDir(string strName) {
      return Path.Combine(strDir, strName);
    }
    private string Write(string strName, string strContent) {
      File.WriteAllText(InDir(strName), strContent);
      return InDir(strName);
    }
    /// <summary>
    /// startet PlotConfigConsole.Main wie das Programm
    /// </summary>
    private static void Run(params string[] args) {
      AppDomain.CurrentDomain.ExecuteAssembly(typeof(PlotConfigConverter).Assembly.Location, args);
    }
    private static byte[] Header(DataType type) {
      return new PlotConfigConverter(type, "plot.txt").Header;
    }
    private string Content(string strFile) {
      return new PlotConfigConverter(strFile, InDir("read.txt")).GetContent();
    }

    [Fact]
    public void TypeKeyword_WritesTypeHeaderThenZlibData() {
      Run("ctb", Write("plot.txt", Text));

      var bytes = File.ReadAllBytes(InDir("plot.ctb"));
      Assert.Equal(Header(DataType.CTB), bytes.Take(60));
      Assert.Equal(0x78, bytes[60]);
      // nach dem 2-Byte-Kopf der zlib stehen reine Deflate-Daten
      using (var r = new StreamReader(new DeflateStream(new MemoryStream(bytes, 62, bytes.Length - 62), CompressionMode.Decompress)))
        Assert.Equal(Text, r.ReadToEnd());
    }
  }
}
