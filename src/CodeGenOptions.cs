/*
 * Holds code-generation settings as static fields, which OptionsParser.Prepare fills from
 * arguments such as --enable-stats or --copy-level=headers, and a Stats holder whose recorded
 * conversion time WriteStats prints in milliseconds.
 */
using System.IO;
using Unity.Options;

namespace Unity.IL2CPP
{
    public enum CopyLevel
    {
        None,
        Headers,
        Full
    }

    [ProgramOptions]
    public static class CodeGenOptions
    {
        public static bool EnableStats;
        public static CopyLevel CopyLevel;

        public static void SetToDefaults()
        {
            EnableStats = false;
            CopyLevel = CopyLevel.Full;
        }
    }

    public static class Stats
    {
        public static long ConversionMilliseconds;

        public static void WriteStats(TextWriter writer)
        {
            writer.WriteLine("Conversion time: " + ConversionMilliseconds + " ms");
        }
    }
}
