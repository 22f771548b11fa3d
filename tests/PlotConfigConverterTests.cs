/*
 * Runs the program's entry point with command-line arguments, as a user would, and uses
 * PlotConfigConverter directly, as the dialog does, to check both directions between text and plot
 * configuration files. Each test gets its own temporary folder, created in the constructor and
 * deleted in Dispose. Most tests first create a configuration from Text, then check its 60-byte
 * type header, its zlib data, or the text read back through the converter.
 */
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
    /// <summary>
    /// Line endings are LF only, so tests can show that CRLF shown in the editor is stored as LF.
    /// </summary>
    private const string Text = "[plot]\nname=\"A3\"\nsize=420,297\n";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test works in its own random folder.
    /// </summary>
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
      // Tests compare against the header the converter builds for a type, not against literal
      // bytes.
      return new PlotConfigConverter(type, "plot.txt").Header;
    }
    private string Content(string strFile) {
      // read.txt serves only as the converter's text path while reading the content back.
      return new PlotConfigConverter(strFile, InDir("read.txt")).GetContent();
    }

    [Fact]
    public void TypeKeyword_WritesTypeHeaderThenZlibData() {
      Run("ctb", Write("plot.txt", Text));

      var bytes = File.ReadAllBytes(InDir("plot.ctb"));
      Assert.Equal(Header(DataType.CTB), bytes.Take(60));
      // 0x78 is the zlib header byte for deflate with a 32 KB window and directly follows the 60
      // header bytes.
      Assert.Equal(0x78, bytes[60]);
      // nach dem 2-Byte-Kopf der zlib stehen reine Deflate-Daten
      using (var r = new StreamReader(new DeflateStream(new MemoryStream(bytes, 62, bytes.Length - 62), CompressionMode.Decompress)))
        Assert.Equal(Text, r.ReadToEnd());
    }

    [Fact]
    public void ConfigThenText_DecompressesIntoText() {
      Run("pc3", Write("plot.txt", Text));
      Run(InDir("plot.pc3"), InDir("back.txt"));

      Assert.Equal(Text, File.ReadAllText(InDir("back.txt")));
    }

    [Fact]
    public void TextThenExistingConfig_CompressesAndKeepsItsHeader() {
      Run("stb", Write("plot.txt", Text));
      File.Copy(InDir("plot.stb"), InDir("plot.pc3"));

      Run(Write("new.txt", "name=neu\n"), InDir("plot.pc3"));

      Assert.Equal(Header(DataType.STB), File.ReadAllBytes(InDir("plot.pc3")).Take(60));
      Assert.Equal("name=neu\n", Content(InDir("plot.pc3")));

      // eine neue Konfiguration bekommt den Header ihres Typs
      Run(InDir("new.txt"), InDir("new.ctb"));
      Assert.Equal(Header(DataType.CTB), File.ReadAllBytes(InDir("new.ctb")).Take(60));
    }

    [Fact]
    public void ConfigAlone_WritesTextBesideIt_UnknownExtensionThrows() {
      Run("pmp", Write("plot.txt", Text));
      Run(InDir("plot.pmp"));

      Assert.Equal(Text, File.ReadAllText(InDir("plot.pmp.txt")));
      Assert.Throws<ArgumentException>(() => Run(InDir("plot.txt")));
    }

    [Fact]
    public void OpenAndSave_ShowsCrLfAndStoresLfOnlyEdit() {
      Run("pc3", Write("plot.txt", Text));
      var cvt = new PlotConfigConverter(InDir("plot.pc3"), InDir("temp.txt"));

      // Display turns each LF into CRLF, and SetContent turns CRLF back into LF before
      // compressing.
      Assert.Equal(Text.Replace("\n", "\r\n"), cvt.GetContentForDisplay());
      cvt.SetContent("name=neu\r\n");
      Assert.Equal("name=neu\n", Content(InDir("plot.pc3")));
    }

    [Fact]
    public void SaveAs_WritesNewFileOfSameTypeOnly() {
      Run("pc3", Write("plot.txt", Text));
      var cvt = new PlotConfigConverter(InDir("plot.pc3"), InDir("temp.txt"));

      Assert.Throws<ArgumentException>(() => cvt.SaveAs(InDir("copy.ctb"), "name=neu\r\n"));
      Assert.False(File.Exists(InDir("copy.ctb")));

      cvt.SaveAs(InDir("copy.pc3"), "name=neu\r\n");
      Assert.Equal("name=neu\n", Content(InDir("copy.pc3")));
      cvt.SetContent("name=zwei\r\n");
      Assert.Equal("name=zwei\n", Content(InDir("copy.pc3")));
      Assert.Equal(Text, Content(InDir("plot.pc3")));
    }

    [Fact]
    public void StaticDecompressAndCompress_WriteTarget_MissingSourceThrows() {
      Run("ctb", Write("plot.txt", Text));

      PlotConfigConverter.Decompress(InDir("plot.ctb"), InDir("back.txt"));
      Assert.Equal(Text, File.ReadAllText(InDir("back.txt")));
      Assert.Throws<ArgumentNullException>(() => PlotConfigConverter.Decompress(InDir("missing.ctb"), InDir("back.txt")));

      PlotConfigConverter.Compress(Write("new.txt", "name=neu\n"), InDir("plot.ctb"));
      // Compressing leaves the source text file unchanged.
      Assert.Equal("name=neu\n", File.ReadAllText(InDir("new.txt")));
      Assert.Equal("name=neu\n", Content(InDir("plot.ctb")));
    }

    [Fact]
    public void Compress_MissingText_ThrowsAndLeavesConfiguration() {
      Run("pc3", Write("plot.txt", Text));
      var before = File.ReadAllBytes(InDir("plot.pc3"));

      // The failing compression must leave the configuration's bytes untouched.
      Assert.Throws<NullReferenceException>(() => new PlotConfigConverter(InDir("plot.pc3"), InDir("missing.txt")).Compress());
      Assert.Equal(before, File.ReadAllBytes(InDir("plot.pc3")));
    }
  }
}
