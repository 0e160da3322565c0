/*
 * Applies command-line switches to public static fields of classes marked ProgramOptions,
 * returning the arguments it did not consume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Unity.Options
{
    // Marks a class whose public static fields are command-line options.
    public class ProgramOptionsAttribute : Attribute
    {
    }

    public static class OptionsParser
    {
        public static string[] Prepare(string[] args, Assembly assembly)
        {
            var fields = assembly.GetTypes()
                .Where(t => t.IsDefined(typeof(ProgramOptionsAttribute)))
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .ToDictionary(f => "--" + Regex.Replace(f.Name, @"\B[A-Z]", "-$0").ToLowerInvariant());
            var rest = new List<string>();
            foreach (var arg in args)
            {
                var parts = arg.Split('=', 2);
                if (!fields.TryGetValue(parts[0], out var field))
                    rest.Add(arg);
                else if (field.FieldType == typeof(bool))
                    field.SetValue(null, true);
                else
                    field.SetValue(null, Enum.Parse(field.FieldType, parts[1], true));
            }
            return rest.ToArray();
        }
    }
}
