namespace MelraZo.AutoCAD
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    public static class PlotConfigConsole
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // No arguments, or a null array, opens the window instead of converting.
            if (args != null && args.Length > 0)
            {
                int antInt = args.Length;
                ConversionMode mode = ConversionMode.Decompress;

                // A single argument is always treated as a configuration file to decompress; the
                // output name is left to the converter.
                if (antInt == 1)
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
                else if (antInt == 2)
                {
                    // Matching uses the upper-cased argument, so "ctb" and "CTB" both count as
                    // keywords.
                    System.Collections.Generic.IEnumerable<string> DefinedTypes = DataTypeExtension.GetDefinedTypes();

                    string plotCongigFile = string.Empty;
                    string textFile = string.Empty;
                    DataType dataType = DataType.unknown;

                    // A type keyword in either position means text-to-configuration: the other
                    // argument is the text file and the keyword sets the type, so the third branch
                    // below never runs for it.
                    if (DefinedTypes.Contains(args[0].ToUpper()))
                    {
                        plotCongigFile = args[1];
                        dataType = DataTypeExtension.ToDataType(args[0]);
                    }
                    else if (DefinedTypes.Contains(args[1].ToUpper()))
                    {
                        plotCongigFile = args[0];
                        dataType = DataTypeExtension.ToDataType(args[1]);
                    }
                    else if ((dataType = DataTypeExtension.GetDataType(args[0])) != DataType.unknown)
                    {
                        plotCongigFile = args[0];
                        textFile = args[1];
                        mode = ConversionMode.Decompress;
                    }
                    else if ((dataType = DataTypeExtension.GetDataType(args[1])) != DataType.unknown)
                    {
                        plotCongigFile = args[1];
                        textFile = args[0];
                        mode = ConversionMode.Compress;
                    }
                    
                    // When neither argument is recognised, nothing happens and no message is
                    // shown.
                    if (!string.IsNullOrEmpty(plotCongigFile))
                    {
                        if (!string.IsNullOrEmpty(textFile))
                        {
                            PlotConfigConverter plotConfigConverter = new PlotConfigConverter(plotCongigFile, textFile);
                            if (mode == ConversionMode.Decompress)
                                plotConfigConverter.Decompress();
                            else
                                plotConfigConverter.Compress();
                            plotConfigConverter = null;
                        }
                        else if (dataType != DataType.unknown)
                        {
                            PlotConfigConverter plotConfigConverter = new PlotConfigConverter(dataType, plotCongigFile);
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
