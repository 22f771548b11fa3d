// Stand-in for ZOutputStream of the zlib library (zlib.net), which no registry here serves.
// Only the members PlotConfigConverter calls; the zlib format (RFC 1950) itself comes from SharpZipLib.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace zlib {
  /// <summary>
  /// Schreibt die hineingeschriebenen Daten entpackt (ohne Stufe) oder gepackt (mit Stufe) in den Zielstream
  /// </summary>
  public class ZOutputStream : Stream {
    private Stream strOutput;
    private Deflater deflater;
    private Inflater inflater;
    private byte[] bBlock = new byte[4096];

    /// <summary>
    /// entpackt, was hineingeschrieben wird
    /// </summary>
    public ZOutputStream(Stream output) {
      strOutput = output;
      inflater  = new Inflater();
    }
    /// <summary>
    /// packt, was hineingeschrieben wird, mit der angegebenen Stufe
    /// </summary>
    public ZOutputStream(Stream output, int level) {
      strOutput = output;
      deflater  = new Deflater(level);
    }

    public override bool CanRead  { get { return false; } }
    public override bool CanSeek  { get { return false; } }
    public override bool CanWrite { get { return true; } }
    public override long Length   { get { throw new NotSupportedException(); } }
    public override long Position {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    public override void Write(byte[] buffer, int offset, int count) {
      if (deflater != null) {
        deflater.SetInput(buffer, offset, count);
        WriteOut(deflater.Deflate);
      }
      else if (!inflater.IsFinished) {
        inflater.SetInput(buffer, offset, count);
        WriteOut(inflater.Inflate);
      }
    }
    public override void Flush() {
      strOutput.Flush();
    }
    public override int Read(byte[] buffer, int offset, int count) {
      throw new NotSupportedException();
    }
    public override long Seek(long offset, SeekOrigin origin) {
      throw new NotSupportedException();
    }
    public override void SetLength(long value) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// beendet den gepackten Stream (letzter Block und Adler-32)
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && deflater != null) {
        deflater.Finish();
        WriteOut(deflater.Deflate);
        strOutput.Flush();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// schreibt, was Deflater oder Inflater liefern, bis sie nichts mehr liefern
    /// </summary>
    private void WriteOut(Func<byte[], int> produce) {
      int len;
      while ((len = produce(bBlock)) > 0)
        strOutput.Write(bBlock, 0, len);
    }
  }
}
