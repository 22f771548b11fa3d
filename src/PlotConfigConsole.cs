/*
 * Command-line entry point that chooses a conversion from its arguments and hands it to
 * PlotConfigConverter, or opens PlotConfigDialog when there are none. A single argument either
 * shows the syntax help or is passed alone to the converter, whose Decompress runs. Two arguments
 * are sorted by first checking whether either one is a type name, then whether either resolves to
 * a known DataType through GetDataType. That result decides which constructor is used and whether
 * Decompress or Compress runs. Any other argument count, or two arguments that match nothing, ends
 * without any action or message.
 */
namespace MelraZo.AutoCAD
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    public static class PlotConfigConsole
    {
        /// <summary>
        /// STAThread is needed because the Windows Forms message box and dialog run on this thread.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                // Only the extension-based branches below change this value, and only the
                // text-file path reads it.
                ConversionMode mode = ConversionMode.Decompress;

                if (args.Length == 1)
                {
                    if (args[0] == "?" || args[0] == "/?")
                        MessageBox.Show("Syntax:\r\n \r\nPlotConfigConverter.exe ohne Argumente startet die GUI\r\n\r\nWandelt eine Plotkonfiguration in eine Textdatei\r\n    PlotConfigConverter.exe <Plotkonfiguration> <Textdatei>\r\n\r\nWandelt eine Textdatei in eine Plotkonfiguration\r\n    PlotConfigConverter.exe <Textdatei> <Plotkonfiguration>\r\n\r\nWandelt eine Textdatei in eine Plotkonfiguration\r\n    PlotConfigConverter.exe < PC3 | PMP | STB |CTB > <Textdatei>\r\n\r\nPlotkonfiguration steht stellvertretend für alle PC3-, PMP-, CTB- und STB-Dateien", "Syntax-Hilfe", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                    {
                        PlotConfigConverter plotConfigConverter = new PlotConfigConverter(args[0]);
                        plotConfigConverter.Decompress();
                        plotConfigConverter = null;
                    }
                }
                else if (args.Length == 2)
                {
                    System.Collections.Generic.IEnumerable<string> DefinedTypes = DataTypeExtension.GetDefinedTypes();

                    string plotConfigFile = string.Empty;
                    string textFile = string.Empty;
                    DataType dataType = DataType.unknown;

                    // A type-name argument such as PC3 is matched after upper-casing, so the other
                    // argument becomes the only file. textFile stays empty, which leads to the
                    // dataType-only Compress below.
                    if (DefinedTypes.Contains(args[0].ToUpper()))
                    {
                        plotConfigFile = args[1];
                        dataType = args[0].ToDataType();
                    }
                    else if (DefinedTypes.Contains(args[1].ToUpper()))
                    {
                        plotConfigFile = args[0];
                        dataType = args[1].ToDataType();
                    }
                    else if ((dataType = args[0].GetDataType()) != DataType.unknown)
                    {
                        plotConfigFile = args[0];
                        textFile = args[1];
                        mode = ConversionMode.Decompress;
                    }
                    else if ((dataType = args[1].GetDataType()) != DataType.unknown)
                    {
                        plotConfigFile = args[1];
                        textFile = args[0];
                        mode = ConversionMode.Compress;
                    }
                    
                    // An empty plotConfigFile means no branch matched, so nothing happens.
                    if (!string.IsNullOrEmpty(plotConfigFile))
                    {
                        if (!string.IsNullOrEmpty(textFile))
                        {
                            PlotConfigConverter plotConfigConverter = new PlotConfigConverter(plotConfigFile, textFile);
                            if (mode == ConversionMode.Decompress)
                                plotConfigConverter.Decompress();
                            else
                                plotConfigConverter.Compress();
                            plotConfigConverter = null;
                        }
                        else if (dataType != DataType.unknown)
                        {
                            PlotConfigConverter plotConfigConverter = new PlotConfigConverter(dataType, plotConfigFile);
                            plotConfigConverter.Compress();
                            plotConfigConverter = null;
                        }
                    }
                }
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new PlotConfigDialog());
            }
        }
    }
}
