/*
 * Converts the assemblies named on the command line into an output directory, then copies C and
 * C++ support files from a located libil2cpp folder into that same directory. Main resets
 * code-generation options, passes the arguments through OptionsParser.Prepare, and treats the last
 * remaining argument as the output directory and all earlier ones as inputs. It times conversion
 * plus copying and prints stats when they are enabled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Unity.IL2CPP;
using Unity.Options;

namespace il2cpp
{
    public class Program
    {
        public static int Main(string[] args)
        {
            CodeGenOptions.SetToDefaults();
            args = OptionsParser.Prepare(args, typeof(Program).Assembly);
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage:\n\til2cpp [assemblies] <output directory>");
                return 1;
            }

            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // For example, arguments a.dll b.dll out give the inputs a.dll and b.dll and the
            // output directory out.
            int assembliesToConvert = args.Length - 1;
            var assemblies = args.Take(assembliesToConvert).ToArray();
            string outputDir = args[assembliesToConvert];

            var exeDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string projectDirectory = GetProjectDirectory(exeDirectory);
            AssemblyConverter.ConvertAssemblies(assemblies, outputDir);
            CopyCppFiles(projectDirectory, outputDir);

            stopwatch.Stop();
            // The measured time covers both the conversion and the file copy.
            Stats.ConversionMilliseconds = stopwatch.ElapsedMilliseconds;

            if (CodeGenOptions.EnableStats)
                Stats.WriteStats(Console.Out);

            return 0;
        }

        /// <summary>
        /// Candidates are tried in order: three levels above the executable, three levels above the
        /// working directory, then libil2cpp beside the executable. The first two are accepted only
        /// if they contain il2cpp-api.h; the last is returned without a check.
        /// </summary>
        private static string GetProjectDirectory(string exeDirectory)
        {
            string projectDirectory = Path.GetFullPath(Path.Combine(exeDirectory, "../../../libil2cpp/"));
            if (!File.Exists(Path.Combine(projectDirectory, "il2cpp-api.h")))
            {
                projectDirectory = Path.GetFullPath("../../../libil2cpp/");
            }
            if (!File.Exists(Path.Combine(projectDirectory, "il2cpp-api.h")))
            {
                projectDirectory = Path.GetFullPath(Path.Combine(exeDirectory, "libil2cpp/"));
            }

            return projectDirectory;
        }

        private static void CopyCppFiles(string projectDirectory, string outputDir)
        {
            if (CodeGenOptions.CopyLevel == CopyLevel.None)
                return;

            var files = new System.Collections.Generic.List<string>();
            // Only the Full level adds .c and .cpp files; any level other than None copies .h and
            // .inc files.
            if (CodeGenOptions.CopyLevel == CopyLevel.Full)
            {
                files.AddRange(Directory.GetFiles(projectDirectory, "*.c", SearchOption.AllDirectories));
                files.AddRange(Directory.GetFiles(projectDirectory, "*.cpp", SearchOption.AllDirectories));
            }
            files.AddRange(Directory.GetFiles(projectDirectory, "*.h", SearchOption.AllDirectories));
            files.AddRange(Directory.GetFiles(projectDirectory, "*.inc", SearchOption.AllDirectories));

            foreach (var file in files)
            {
                // Each candidate path ends with a separator, so stripping the prefix leaves a
                // relative path.
                var relativePath = file.Substring(projectDirectory.Length);
                var targetPath = Path.Combine(outputDir, relativePath);
                var targetDir = Path.GetDirectoryName(targetPath);
                if (!string.IsNullOrEmpty(targetDir) && !Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);
                // Existing target files are overwritten.
                File.Copy(file, targetPath, true);
            }
        }
    }
}
