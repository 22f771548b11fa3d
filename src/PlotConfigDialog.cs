/*
 * Windows Forms dialog that shows and edits plot configuration files as text. Open classifies the
 * chosen file by extension, builds a PlotConfigConverter with that file as the compressed side and
 * the dialog's temp file as the text side, and shows the decompressed text. Save, Save As and
 * Export act on the shared Converter and the editor text, so they are disabled until a file of
 * known type is opened. Dispose deletes the temp file.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace MelraZo.AutoCAD {
  /// <summary>
  /// der Dialog zur Konvertierung von Plotkonfigurationsdateien für AutoCAD
  /// </summary>
  public class PlotConfigDialog : Form {
    private System.Windows.Forms.GroupBox  grpContent;
    private System.Windows.Forms.Button    pbClose;
    private System.Windows.Forms.TextBox   edtContent;
    private System.Windows.Forms.Button    pbOpen;
    private System.Windows.Forms.TextBox   edtFile;
    private System.Windows.Forms.ComboBox  cbbType;
    private System.Windows.Forms.Button    pbSaveAs;
    private System.Windows.Forms.Button    pbSave;
    private System.Windows.Forms.Button    pbExport;
    
    #region Instanzvariablen
    private string strTempFile;
    /// <summary>
    /// Null until the first successful open, and replaced on each later open.
    /// </summary>
    private PlotConfigConverter cvtPlot;
    #endregion Instanzvariablen

    #region Properties
    /// <summary>
    /// Liefert den Temporären Dateinamen
    /// </summary>
    public string TempFile {
      get { return strTempFile; }
      private set { strTempFile = value;  }
    }
    /// <summary>
    /// Liefert den Converter
    /// </summary>
    public PlotConfigConverter Converter {
      get { return cvtPlot; }
      private set { cvtPlot = value; }
    }
    #endregion Properties

    #region Konstruktoren/Destruktor
    public PlotConfigDialog() {
      InitializeComponent();

      // One temp file per dialog serves as the text copy for every file opened; Dispose deletes it.
      TempFile = Path.GetTempFileName();
      // OnSaveClicked checks for null. Save As and Export instead depend on their buttons staying
      // disabled until Open has set a converter.
      Converter = null;
    }
    #endregion Konstruktoren/Destruktor
    
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The combo is filled with every enum value except unknown, so that the SelectedItem
    /// assignment in OnOpenClicked finds a matching boxed item.
    /// </summary>
    private void OnDialogLoad(object sender, EventArgs e) {
      pbExport.Enabled = false;
      pbSave.Enabled   = false;
      pbSaveAs.Enabled = false;

      cbbType.Items.Clear();
      foreach (DataType item in System.Enum.GetValues(typeof(DataType))) {
        if (item != DataType.unknown)
          cbbType.Items.Add(item);
      }
    }
    private void OnCloseClicked(object sender, EventArgs e) {
      Close();
    }
    private void OnOpenClicked(object sender, EventArgs e) {
      using (var open = new OpenFileDialog()) {
        open.AddExtension      = true;
        open.AutoUpgradeEnabled= true;
        open.CheckFileExists   = true;
        open.CheckPathExists   = true;
        open.DereferenceLinks  = true;
        open.Filter            = "Plotkonfiguration (*.pc3)|*.pc3|Plotmodell-Parameter (*.pmp)|*.pmp|Farbabh. Plotstile (*.ctb)|*.ctb|Benannte Plotstile (*.stb)|*.stb";
        open.Multiselect       = false;
        open.ShowHelp          = false;
        open.ShowReadOnly      = false;
        open.Title             = "Zu betrachtende Datei auswählen";

        if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
          var myType = open.FileName.GetDataType();

          // Only a recognised extension enables the buttons and replaces the converter. Otherwise
          // the previous file and converter stay active.
          if (myType != DataType.unknown) {
            pbExport.Enabled = true;
            pbSave.Enabled   = true;
            pbSaveAs.Enabled = true;

            edtFile.Text = open.FileName;
            cbbType.SelectedItem = myType;

            Converter = null;
            // The constructor reads the first 60 bytes of the opened file as the header. The
            // opened file stays the compressed side, so Save writes back into it.
            Converter = new PlotConfigConverter(open.FileName, TempFile);

            // Decompresses into TempFile and reads it. Every LF becomes CRLF so the multiline
            // TextBox shows line breaks.
            edtContent.Text  = Converter.GetContentForDisplay();
          }
        }
      }
    }
    private void OnSaveClicked(object sender, EventArgs e) {
      if (Converter != null) {
        // SetContent strips the CRs again, writes TempFile and recompresses it with the stored
        // header into Converter.CompressedFile.
        Converter.SetContent(edtContent.Text);
      }
    }
    private void OnSaveAsClicked(object sender, EventArgs e) {
      using (var save = new SaveFileDialog()) {
        // The uppercase enum name, e.g. "CTB", becomes the default extension, the filter and the
        // title.
        var strExt        = Converter.FileType.ToString();

        save.AddExtension = true;
        save.AutoUpgradeEnabled = true;
        save.CheckPathExists    = true;
        save.DefaultExt    = strExt;
        save.DereferenceLinks   = true;
        save.Filter        = strExt + "-Dateien|*." + strExt;
        save.FileName      = Path.GetFileName(Converter.CompressedFile);
        save.ShowHelp      = false;
        save.Title         = strExt + "-Datei speichern unter";
        
        if (save.ShowDialog() == DialogResult.OK) {
          edtFile.Text = save.FileName;

          // SaveAs throws if the chosen extension's type differs from FileType. It redirects
          // CompressedFile to the new name, so later Saves go there. Non-empty editor text is
          // compressed into the new file, while empty text copies the previous file instead.
          Converter.SaveAs(save.FileName, edtContent.Text);
        }
      }
    }
    private void OnExportTextClicked(object sender, EventArgs e) {
      using (var save = new SaveFileDialog()) {
        save.AddExtension = true;
        save.AutoUpgradeEnabled = true;
        save.CheckPathExists    = true;
        save.DefaultExt    = "txt";
        save.DereferenceLinks   = true;
        save.Filter        = "Text-Dateien (*.txt)|*.txt|Alle Dateien (*.*)|*.*";
        save.FilterIndex   = 0;
        // Example: "a.ctb" is suggested as "a.ctb.txt".
        save.FileName      = Path.GetFileName(Converter.CompressedFile) + ".txt";
        save.ShowHelp      = false;
        save.Title         = "Als Textdatei exportieren nach";

        if (save.ShowDialog() == DialogResult.OK) {
          try {
            // Writes the editor text as shown, CRLF included, overwriting any existing file.
            using (var w = new StreamWriter(save.FileName, false, Encoding.Default)) {
              w.Write(edtContent.Text);
              w.Close();
            }
          }
          catch (Exception c) {
            // Only write errors are caught and reported; they are not rethrown.
            MessageBox.Show("Ich konnte die Date nicht speichern: \r\n" + c.Message);
          }
        }
      }
    }

    /// <summary>
    /// der Deinitialisierungsteil
    /// </summary>
    protected override void Dispose(bool disposing) {
      // TempFile was created by Path.GetTempFileName in the constructor and is deleted only on the
      // disposing path.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      // die temporäre Datei des Dialogs entfernen
      if (disposing && File.Exists(TempFile))
        File.Delete(TempFile);
      base.Dispose(disposing);
    }

    #region Vom Windows-Formular-Designer generierter Code
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlotConfigDialog));
      grpContent           = new System.Windows.Forms.GroupBox();
      edtFile              = new System.Windows.Forms.TextBox();
      cbbType              = new System.Windows.Forms.ComboBox();
      edtContent           = new System.Windows.Forms.TextBox();
      pbOpen               = new System.Windows.Forms.Button();
      pbClose              = new System.Windows.Forms.Button();
      pbSaveAs             = new System.Windows.Forms.Button();
      pbSave               = new System.Windows.Forms.Button();
      pbExport             = new System.Windows.Forms.Button();
      grpContent.SuspendLayout();
      SuspendLayout();

      grpContent.Anchor    = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
                               | System.Windows.Forms.AnchorStyles.Left 
                               | System.Windows.Forms.AnchorStyles.Right;
      grpContent.Controls.Add(edtFile);
      grpContent.Controls.Add(cbbType);
      grpContent.Controls.Add(edtContent);
      grpContent.Controls.Add(pbOpen);
      grpContent.Location  = new System.Drawing.Point(12, 12);
      grpContent.Name      = "grpContent";
      grpContent.Size      = new System.Drawing.Size(543, 251);
      grpContent.TabIndex  = 0;
      grpContent.TabStop   = false;
      grpContent.Text      = "Inhalt";

      edtFile.Anchor       = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left 
                               | System.Windows.Forms.AnchorStyles.Right;
      edtFile.Location     = new System.Drawing.Point(6, 23);
      edtFile.Name         = "edtFile";
      edtFile.ReadOnly     = true;
      edtFile.Size         = new System.Drawing.Size(355, 22);
      edtFile.TabIndex     = 3;

      cbbType.Anchor       = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      cbbType.DropDownStyle= System.Windows.Forms.ComboBoxStyle.DropDownList;
      cbbType.Enabled      = false;
      cbbType.FormattingEnabled = true;
      cbbType.Location     = new System.Drawing.Point(367, 23);
      cbbType.Name         = "cbbType";
      cbbType.Size         = new System.Drawing.Size(64, 21);
      cbbType.TabIndex     = 2;

      edtContent.Anchor    = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
                               | System.Windows.Forms.AnchorStyles.Left 
                               | System.Windows.Forms.AnchorStyles.Right;
      edtContent.Font      = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      edtContent.HideSelection = false;
      edtContent.Location  = new System.Drawing.Point(6, 50);
      edtContent.Multiline = true;
      edtContent.Name      = "edtContent";
      edtContent.ScrollBars= System.Windows.Forms.ScrollBars.Both;
      edtContent.Size      = new System.Drawing.Size(531, 195);
      edtContent.TabIndex  = 1;
      edtContent.WordWrap  = false;

      pbOpen.Anchor        = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      pbOpen.Location      = new System.Drawing.Point(437, 21);
      pbOpen.Name          = "pbOpen";
      pbOpen.Size          = new System.Drawing.Size(100, 23);
      pbOpen.TabIndex      = 0;
      pbOpen.Text          = "Durchsuchen...";
      pbOpen.UseVisualStyleBackColor = true;
      pbOpen.Click        += new System.EventHandler(OnOpenClicked);

      pbClose.Anchor       = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      pbClose.Location     = new System.Drawing.Point(449, 269);
      pbClose.Name         = "pbClose";
      pbClose.Size         = new System.Drawing.Size(106, 23);
      pbClose.TabIndex     = 1;
      pbClose.Text         = "Schließen";
      pbClose.UseVisualStyleBackColor = true;
      pbClose.Click       += new System.EventHandler(OnCloseClicked);

      pbSaveAs.Anchor      = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      pbSaveAs.Location    = new System.Drawing.Point(337, 269);
      pbSaveAs.Name        = "pbSaveAs";
      pbSaveAs.Size        = new System.Drawing.Size(106, 23);
      pbSaveAs.TabIndex    = 2;
      pbSaveAs.Text        = "Speichern unter...";
      pbSaveAs.UseVisualStyleBackColor = true;
      pbSaveAs.Click      += new System.EventHandler(OnSaveAsClicked);

      pbSave.Anchor        = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      pbSave.Location      = new System.Drawing.Point(225, 269);
      pbSave.Name          = "pbSave";
      pbSave.Size          = new System.Drawing.Size(106, 23);
      pbSave.TabIndex      = 3;
      pbSave.Text          = "Speichern";
      pbSave.UseVisualStyleBackColor = true;
      pbSave.Click        += new System.EventHandler(OnSaveClicked);

      pbExport.Anchor      = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      pbExport.Location    = new System.Drawing.Point(81, 269);
      pbExport.Name        = "pbExport";
      pbExport.Size        = new System.Drawing.Size(138, 23);
      pbExport.TabIndex    = 4;
      pbExport.Text        = "Als Text exportieren...";
      pbExport.UseVisualStyleBackColor = true;
      pbExport.Click      += new System.EventHandler(OnExportTextClicked);

      AutoScaleDimensions  = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode        = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize           = new System.Drawing.Size(567, 304);
      Controls.Add(pbExport);
      Controls.Add(pbSave);
      Controls.Add(pbSaveAs);
      Controls.Add(pbClose);
      Controls.Add(grpContent);
      Font                 = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      Icon                 = (System.Drawing.Icon)resources.GetObject("$this.Icon");
      MaximizeBox          = false;
      MinimumSize          = new System.Drawing.Size(583, 342);
      Name                 = "PlotConfigDialog";
      Text                 = "PlotConfigConverter";
      Load                += new System.EventHandler(OnDialogLoad);

      grpContent.ResumeLayout(false);
      grpContent.PerformLayout();
      ResumeLayout(false);
    }

    #endregion
  }
}
