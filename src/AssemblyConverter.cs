/*
 * Reads each assembly with Mono.Cecil and writes a C++ file named after it to outputDir. The file
 * declares every bodied method and every method their instructions reference, defines each bodied
 * method as a METHOD line plus labeled instruction lines, and ends with a main calling any entry
 * point. Name and Operand render names and labels, so declarations, calls and jumps match.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

namespace Unity.IL2CPP
{
    // Writes one C++ line per IL instruction; the macros of il2cpp-api.h run them.
    public static class AssemblyConverter
    {
        public static void ConvertAssemblies(string[] assemblies, string outputDir)
        {
            Directory.CreateDirectory(outputDir);
            foreach (var path in assemblies)
            {
                var module = ModuleDefinition.ReadModule(path);
                var methods = module.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody).ToList();
                // MethodDefinition is a MethodReference, so calls to methods defined here appear
                // too; Distinct below keeps one declaration per name.
                var called = methods.SelectMany(m => m.Body.Instructions).Select(i => i.Operand).OfType<MethodReference>();
                using var writer = File.CreateText(Path.Combine(outputDir, module.Assembly.Name.Name + ".cpp"));
                writer.WriteLine("#include \"il2cpp-api.h\"");
                // Called methods are declared too, so that assemblies converted together link.
                foreach (var name in methods.Concat(called).Select(Name).Distinct())
                    writer.WriteLine("void " + name + "();");
                foreach (var method in methods)
                {
                    // Turns short forms like ldarg.0 or br.s into general opcodes with explicit
                    // operands.
                    method.Body.SimplifyMacros();
                    writer.WriteLine("void {0}()\n{{\nMETHOD({1}, {2}, {3});", Name(method), method.Parameters.Count,
                        method.Body.Variables.Count, method.ReturnType.MetadataType == MetadataType.Void ? 0 : 1);
                    foreach (var instruction in method.Body.Instructions)
                        writer.WriteLine("{0}: {1}({2});", Operand(instruction), instruction.OpCode.Code, Operand(instruction.Operand));
                    writer.WriteLine("}");
                }
                if (module.EntryPoint != null)
                    writer.WriteLine("int main()\n{\n" + Name(module.EntryPoint) + "();\nreturn 0;\n}");
            }
        }

        private static string Name(MethodReference method)
        {
            // For example System.Console and WriteLine give System_Console_WriteLine.
            return Regex.Replace(method.DeclaringType.FullName + "_" + method.Name, "[^A-Za-z0-9_]", "_");
        }

        private static object Operand(object operand) => operand switch
        {
            Instruction target => "IL_" + target.Offset.ToString("x4"),
            ParameterDefinition parameter => parameter.Index,
            VariableDefinition variable => variable.Index,
            MethodReference method => Name(method),
            _ => operand
        };
    }
}
