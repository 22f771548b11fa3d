/*
 * Maps file names to the DataType enum by their extension and back, and gives each type a fixed
 * 60-byte header built from a table of hex strings. GetDataType uses GetDefinedTypes to accept
 * only extensions that match an enum name other than unknown, then ToDataType parses that name.
 * GetExtension goes the other way. GetHeader picks one of four tables and parses it into a fresh
 * byte array, which PlotConfigConverter copies into its own 60-byte Header.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelraZo.AutoCAD {
  /// <summary>
  /// Erweiterungen für das PlotConfigModul
  /// </summary>
  internal static class DataTypeExtension {
    // DataType must have Equivalents
    private static string[] PlotParamPC3 = {
      "50", "49", "41", "46", "49", "4C", "45", "56",
      "45", "52", "53", "49", "4F", "4E", "5F", "32",
      "2E", "30", "2C", "50", "43", "33", "56", "45",
      "52", "31", "2C", "63", "6F", "6D", "70", "72",
      "65", "73", "73", "0D", "0A", "70", "6D", "7A",
      "6C", "69", "62", "63", "6F", "64", "65", "63", 
      "F1", "29", "D9", "F0", "84", "0A", "00", "00",
      "54", "04", "00", "00"
    };
    /// <summary>
    /// Each table holds 60 two-digit hex strings, one per byte of the converter's 60-byte Header
    /// buffer.
    /// </summary>
    private static string[] PlotParamPMP = {
      "50", "49", "41", "46", "49", "4C", "45", "56",
      "45", "52", "53", "49", "4F", "4E", "5F", "32",
      "2E", "30", "2C", "50", "43", "33", "56", "45",
      "52", "31", "2C", "63", "6F", "6D", "70", "72",
      "65", "73", "73", "0D", "0A", "70", "6D", "7A",
      "6C", "69", "62", "63", "6F", "64", "65", "63", 
      "19", "69", "4A", "35", "41", "09", "00", "00",
      "EE", "02", "00", "00"
    };
    private static string[] PlotParamCTB = {
      "50", "49", "41", "46", "49", "4C", "45", "56",
      "45", "52", "53", "49", "4F", "4E", "5F", "32",
      "2E", "30", "2C", "50", "43", "33", "56", "45",
      "52", "31", "2C", "63", "6F", "6D", "70", "72",
      "65", "73", "73", "0D", "0A", "70", "6D", "7A",
      "6C", "69", "62", "63", "6F", "64", "65", "63",
      "00", "20", "CD", "67", "35", "27", "01", "00",
      "CE", "0F", "00", "00"
    };
    private static string[] PlotParamSTB = {
      "50", "49", "41", "46", "49", "4C", "45", "56",
      "45", "52", "53", "49", "4F", "4E", "5F", "32",
      "2E", "30", "2C", "53", "54", "42", "56", "45",
      "52", "31", "2C", "63", "6F", "6D", "70", "72",
      "65", "73", "73", "0D", "0A", "70", "6D", "7A",  
      "6C", "69", "62", "63", "6F", "64", "65", "63",
      "69", "C3", "DD", "E6", "96", "D3", "00", "00",
      "7E", "01", "00", "00"
    };

    /// <summary>
    /// Liefert die Typennamen
    /// </summary>
    public static IEnumerable<string> GetDefinedTypes() {
      // Enum names are listed in declaration order; unknown is removed by name so that only real
      // file types remain for GetDataType to compare against.
      var Result = System.Enum.GetNames(typeof(DataType)).ToList();
      Result.Remove(DataType.unknown.ToString());
      return Result;
    }

    /// <summary>
    /// Liefert den Typ der Datei
    /// </summary>
    public static DataType GetDataType(this string strFile) {
      // Example: "C:\plot\a.ctb" gives ".ctb", then "ctb", then "CTB". Contains compares
      // case-sensitively, so only enum names written in upper case can match. A name without an
      // extension yields an empty string and becomes unknown.
      var strExtension = System.IO.Path.GetExtension(strFile).TrimStart(new char[] { '.' }).ToUpper();

      // einen Check ist immer angesagt!
      if (GetDefinedTypes().Contains(strExtension)) 
        return strExtension.ToDataType();
      else
        return DataType.unknown;
    }
    /// <summary>
    /// Liefert die Dateierweiterung (mit dem Punkt)
    /// </summary>
    public static string GetExtension(this DataType type) {
      // The enum name is lowercased and given a leading dot, e.g. CTB gives ".ctb", which is the
      // form Path.ChangeExtension expects.
      return "." + System.Enum.GetName(typeof(DataType), type).ToLower();
    }
    /// <summary>
    /// Liefert den Header
    /// </summary>
    public static byte[] GetHeader(this DataType type) {
      string[] strHeader;

      switch (type) {
        case DataType.PMP:  strHeader = PlotParamPMP; break;
        case DataType.CTB:  strHeader = PlotParamCTB; break;
        case DataType.STB:  strHeader = PlotParamSTB; break;
        // PC3, unknown and any other value all fall back to the PC3 table, so no type is rejected
        // here.
        default:            strHeader = PlotParamPC3; break;
      }

      // Each entry is parsed as hex into one byte, and a new array is built on every call.
      return (from item in strHeader
              select byte.Parse(item, System.Globalization.NumberStyles.HexNumber)).ToArray();
    }
    /// <summary>
    /// Liefert den Type zum Strin
    /// </summary>
    public static DataType ToDataType(this string value) {
      // The parse ignores case. A string that matches no enum name makes Enum.Parse throw, which
      // is why GetDataType checks the defined names first.
      return (DataType)System.Enum.Parse(typeof(DataType), value, true);
    }
  }
}
