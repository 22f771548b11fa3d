using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace MelraZo.AutoCAD {
  /// <summary>
  /// Konvertiert Plotkonfigurations-Dateien für AutoCAD in Lesbare und and back
  /// </summary>
  public class PlotConfigConverter {
    private string strSource;
    private string strTarget;
    private DataType typSource;
    private byte[] bHeader;
    
    /// <summary>
    /// Liefert den Dateinamen der komprimierten Datei
    /// </summary>
    public string CompressedFile {
      get { return strSource; }
      private set { strSource = value; }
    }
    /// <summary>
    /// Liefert den Dateinamen der unkomprimierten Datei
    /// </summary>
    public string UnCompressedFile {
      get { return strTarget; }
      private set { strTarget = value; }
    }
    /// <summary>
    /// Liefert den Typ der Datei
    /// </summary>
    public DataType FileType {
      get { return typSource; }
      private set { typSource = value; }
    }
    /// <summary>
    /// Liefert den Header
    /// </summary>
    public byte[] Header {
      get { return bHeader; }
      private set { bHeader = value; }
    }
    /// <summary>
    /// Liefert den Status, ob ein Header vorhanden ist
    /// </summary>
    public bool HasHeader {
      get {
        // True once any byte of the buffer is non-zero; the private constructor leaves all 60
        // bytes at zero.
        return Header.Any(item => item > 0);
      }
    }

    /// <summary>
    /// der Default-Konstruktor. Wird benötigt, da andere Konstruktoren ihn aufrufen
    /// </summary>
    private PlotConfigConverter() {
      // den Header initialisieren
      Header = new byte[60];
    }
    /// <summary>
    /// liest gleichzeit aus der Quelldatei den Header ein, damit man ihn später zurückschreiben kann
    /// </summary>
    /// <param name="strCompressed">die komprimierte Datei</param>
    public PlotConfigConverter(string strCompressed)
      : this() {

      CompressedFile   = strCompressed;

      //ich verschiebe diesen Bereich, falls eine Headerdatei von ACAD angelegt wurde, sonst bekommt man immer einen Fehler
      FileType         = strCompressed.GetDataType();
      // The text copy sits next to the source, e.g. "plot.pc3" gives "plot.pc3.txt".
      UnCompressedFile = strCompressed + ".txt";
      // Runs after FileType is set, so if the file does not exist, the fallback header comes from
      // the extension.
      InitializeHeaderFromSource();

      // Fields and header are already set when this throws, but the instance is never returned.
      if (FileType == DataType.unknown) {
        throw new ArgumentException("Ich kann den Typ der Quelldatei nicht identifizieren!", nameof(strCompressed));
      }
    }
    /// <summary>
    /// Konstruktor für normale Konvertierung
    /// </summary>
    public PlotConfigConverter(string strCompressed, string strUnCompressed) : this() {
      CompressedFile   = strCompressed;
      UnCompressedFile = strUnCompressed;

      // Unlike the one-argument constructor, this one accepts an unknown type without throwing.
      FileType         = strCompressed.GetDataType();
      InitializeHeaderFromSource();
    }
    /// <summary>
    /// Erstellen einer komprimierten Datei aus einer vorhanden
    /// </summary>
    /// <param name="type">den Typ der Zieldatei</param>
    /// <param name="strUnCompressed">die Quelldatei</param>
    public PlotConfigConverter(DataType type, string strUnCompressed) : this() {
      // The target gets the type's extension, e.g. "plot.txt" with CTB gives "plot.ctb".
      CompressedFile   = Path.ChangeExtension(strUnCompressed, type.GetExtension());
      UnCompressedFile = strUnCompressed;
      FileType         = type;

      InitializeHeader();
    }
    
    /// <summary>
    /// Funktion für evtenutelle expliziten Aufruf der Headerinitialisierung
    /// </summary>
    public void InitializeHeader() {
      // Copies into the existing buffer, so the Header array reference never changes.
      FileType.GetHeader().CopyTo(Header, 0);
    }
    /// <summary>
    /// liest den Header aus der Quelldatei ein, falls vorhanden, wenn nicht wird ein Standardheader erstellt
    /// </summary>
    public void InitializeHeaderFromSource() {
      if (string.IsNullOrEmpty(CompressedFile) || (!File.Exists(CompressedFile))) // Standard-Header?
        InitializeHeader();
      else {
        try {
          using (var strInput = File.OpenRead(CompressedFile)) {
            // For a file shorter than 60 bytes, the bytes not read keep their previous values.
            strInput.Read(Header, 0, Header.Length);
            strInput.Close();
          }
        }
        catch (Exception c) {
          throw new Exception("Kann Quelle nicht entpacken", c);
        }
      }
    }

    /// <summary>
    /// komprimiert die Quelldatei in die Zieldatei (gleichzeitig wird der Header in beiden Dateien belassen
    /// </summary>
    public void Compress() {
      if (string.IsNullOrEmpty(UnCompressedFile))
        throw new NullReferenceException("Quelle wurde nicht angegeben");
      if (string.IsNullOrEmpty(CompressedFile))
        throw new NullReferenceException("Ziel wurde nicht angegeben");
      if (!File.Exists(UnCompressedFile))
        throw new NullReferenceException("Quelle wurde nicht gefunden");

      var bCompress = false;
      // Compressing into a temp file first means CompressedFile is only truncated once compression
      // has finished.
      var strTempFile = Path.GetTempFileName();

      try {
        using (var strTempOutput = new FileStream(strTempFile, FileMode.Create)) {
          try {
            // The stream must be disposed before the temp file is reopened, so all compressed data
            // is written out.
            using (var zlibOutput = new zlib.ZOutputStream(strTempOutput, zlib.zlibConst.Z_BEST_COMPRESSION)) {
              using (var strInput = new FileStream(UnCompressedFile, FileMode.Open)) {
                StreamExtension.CopyTo(strInput, zlibOutput);
                bCompress = true;
              }
            }
          }
          finally {
            strTempOutput.Close();
          }
        }
      }
      catch (Exception c) {
        throw new Exception("Fehler beim Lesen der Datei", c);
      }

      // The file is written as the 60-byte header followed by the zlib data, in the same layout
      // Decompress expects.
      if (bCompress && File.Exists(strTempFile)) {
        // an Anfang Header einfügen
        try {
          using (var strTempInput = new FileStream(strTempFile, FileMode.Open)) { // gepacktes File öffnen
            try {
              using (var strOutput = new FileStream(CompressedFile, FileMode.Create)) {
                try {
                  strOutput.Write(Header, 0, Header.Length);  // Header wegschreiben
                  StreamExtension.CopyTo(strTempInput, strOutput);
                }
                finally {
                  strOutput.Close();
                }
              }
            }
            catch (Exception c) {
              strTempInput.Close();

              throw new Exception("Fehler beim Schreiben der Datei", c);
            }
          }
        }
        catch (Exception c) {
          throw new Exception("Fehler beim Lesen der Datei " + strTempFile, c);
        }
      }

      // The temp file is removed whether or not the copy ran; a failed delete is ignored.
      if (File.Exists(strTempFile)) {
        try {
          File.Delete(strTempFile);
        }
        catch { /* ignore errors from delete */ }
      }
    }
    /// <summary>
    /// dekomprimiert die Datei, dabei wird beim Lesen der Quelle der Header ausgelesen, um ihn beim Schreiben 
    /// der Zieldatei wieder hinzufügen zu können
    /// </summary>
    public void Decompress() {
      if (string.IsNullOrEmpty(CompressedFile))
        throw new NullReferenceException("Quelle wurde nicht angegeben");
      if (string.IsNullOrEmpty(UnCompressedFile))
        throw new NullReferenceException("Ziel wurde nicht angegeben");
      if (!File.Exists(CompressedFile))
        throw new NullReferenceException("Quelle wurde nicht gefunden");

      try {
        using (var strInput = File.OpenRead(CompressedFile)) {
          // Reading the header moves the stream to the start of the zlib data and also refreshes
          // Header for a later Compress.
          strInput.Read(Header, 0, Header.Length); // Header auslesen
          try {
            using (var strOutput = new FileStream(UnCompressedFile, FileMode.Create)) {
              // Created without a compression level, this stream inflates what is written into it.
              using (var zlibOutput = new zlib.ZOutputStream(strOutput)) 
                StreamExtension.CopyTo(strInput, zlibOutput);
              strOutput.Close();
            }
          }
          catch (Exception c) {
            throw new Exception("Kann Zieldatei nicht öffnen", c);
          }
          finally {
            strInput.Close();
          }
        }
      }
      catch (Exception c) {
        throw new Exception("Kann Quelle nicht entpacken", c);
      }
    }
   
    /// <summary>
    /// de-komprimiert die Datei strSource in die Datei strTarget
    /// </summary>
    /// <param name="strSource">die Datei, welche de-komprimiert werden soll</param>
    /// <param name="strTarget">die Datei, nach der dekomprimierung</param>
    public static void Decompress(string strSource, string strTarget) {
      if (string.IsNullOrEmpty(strSource))
        throw new ArgumentNullException(nameof(strSource), "Quelle wurde nicht angegeben");
      if (string.IsNullOrEmpty(strTarget))
        throw new ArgumentNullException(nameof(strTarget), "Ziel wurde nicht angegeben");
      if (!File.Exists(strSource))
        throw new ArgumentNullException(nameof(strSource), "Quelle wurde nicht gefunden");

      var plotConfigConverter = new PlotConfigConverter(strSource, strTarget);
      plotConfigConverter.Decompress();
      plotConfigConverter = null;
    }
    /// <summary>
    /// komprimiert die Datei strSource in die Datei strTarget
    /// da eine PC3-Datei immer komprimiert sein muß, ist es egal, von welcher Datei aus gestartet wird
    /// </summary>
    /// <param name="strSource">die Datei, welche komprimiert werden soll</param> 
    /// <param name="strTarget">die Datei, nach der Komprimierung</param> 
    public static void Compress(string strSource, string strTarget) {
      if (string.IsNullOrEmpty(strSource))
        throw new ArgumentNullException(nameof(strSource), "Quelle wurde nicht angegeben");
      if (string.IsNullOrEmpty(strTarget))
        throw new ArgumentNullException(nameof(strTarget), "Ziel wurde nicht angegeben");
      if (!File.Exists(strSource))
        throw new ArgumentNullException(nameof(strSource), "Quelle wurde nicht gefunden");

      // The constructor takes the compressed file first, so strTarget becomes CompressedFile and
      // strSource becomes UnCompressedFile.
      var plotConfigConverter = new PlotConfigConverter(strTarget, strSource);
      plotConfigConverter.Compress();
      plotConfigConverter = null;
    }
    /// <summary>
    /// dekomprimiert die indizierte Quelle und liefert den Inhalt zurück
    /// da die .Net Funktionen alle von bißchen anderen Encodings ausgehen, als es ACAD benötigt - das wird 
    /// hier reorganisiert - nur wichtig, falls der Inhalt angezeigt wird, denn beim Speichern kommt er so wieder
    /// wie gewünscht heraus
    /// </summary>
    public string GetContent() {
      string strContent = string.Empty;
      // Always decompresses from disk again, overwriting UnCompressedFile and any unsaved text in
      // it.
      Decompress();

      // Encoding.Default is the system ANSI code page; a byte-order mark, if present, takes
      // precedence.
      using (var r = new System.IO.StreamReader(UnCompressedFile, System.Text.Encoding.Default, true)) {
        strContent = r.ReadToEnd();
        r.Close();
      }

      return strContent;
    }
    /// <summary>
    /// handelt sich um eine Wrapper-Funktion für GetContent, die allerdings Wagenrücklauf noch hinzufügt 
    /// </summary>
    public string GetContentForDisplay() {
      // Turns bare LF into CRLF for the TextBox, e.g. "a\nb" gives "a\r\nb"; an existing "\r\n"
      // would become "\r\r\n".
      return GetContent().Replace("\n", "\r\n");
    }


    /// <summary>
    /// schreiben einer einfachen Datei, der Inhalt darf aber keine Wagenrücklauf-Zeichen enthalten!
    /// </summary>
    public void SetContent(string strContent) {
      // Removes every CR, undoing the display conversion so that the file gets LF-only line ends.
      if (strContent.Contains('\r'))
        strContent = strContent.Replace("\r", string.Empty);

      using (var w = new System.IO.StreamWriter(UnCompressedFile, false, System.Text.Encoding.Default)) {
        w.Write(strContent);
        w.Close();
      }

      // die Quelldatei muß immer komprimiert sein, da ACAD mit den unterschiedlichen Typen immer komrimierte Files erwartet!
      Compress();
    }

    /// <summary>
    /// Nimmt den Stand im Editor und speichert ihn unter einem neuen Namen im gleichen Format, wie die Quelldatei!
    /// falls der Inhalt im Editor geändert wurde, ist er an dieser Stelle mitzugeben
    /// </summary>
    public void SaveAs(string strFile, string strContent = null) {
      if (string.IsNullOrEmpty(strFile))
        throw new ArgumentNullException(nameof(strFile), "Angabe der Zieldatei fehlt");
      if (strFile.GetDataType() != FileType)
        throw new ArgumentException("Die Zieldatei muss vom gleichen Typ wie die Quelldatei sein", nameof(strFile));

      // Switching CompressedFile before SetContent makes Compress write to the new name; the
      // converter keeps pointing there afterwards, and the source's header is reused.
      var strTemp = CompressedFile;
      CompressedFile = strFile;

      if (!string.IsNullOrEmpty(strContent))
        SetContent(strContent);
      else {
        // With no content given, the source file is copied byte for byte.
        if (File.Exists(strFile))
          File.Copy(strTemp, strFile, true);
        else
          File.Copy(strTemp, strFile);
      }
    }
  }
}
