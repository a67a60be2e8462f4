// Stand-in for QFSW.QC.QuantumConsoleProcessor (Quantum Console): finds [Command] members in the loaded assemblies and runs them by name with each argument parsed as its parameter's type (one that does not parse refuses the command).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace QFSW.QC
{
    public static class QuantumConsoleProcessor
    {
        public class CommandData
        {
            public string CommandName;
            public string Description;
            public MemberInfo Member;
            public MonoTargetType MonoTarget;
            public ParameterInfo[] Parameters;
        }

        const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        static List<CommandData> _table;

        public static IReadOnlyList<CommandData> GetAllCommands() => _table ??= GenerateCommandTable();

        public static List<CommandData> GenerateCommandTable()
        {
            var table = new List<CommandData>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types)
                foreach (var member in type.GetMembers(Flags))
                foreach (var attr in CommandsOf(member))
                {
                    table.Add(new CommandData
                    {
                        CommandName = string.IsNullOrEmpty(attr.Alias) ? member.Name : attr.Alias,
                        Description = member.GetCustomAttribute<CommandDescriptionAttribute>()?.Description ?? attr.Description,
                        Member = member,
                        MonoTarget = attr.MonoTarget,
                        Parameters = member is MethodInfo m ? m.GetParameters() : new ParameterInfo[0]
                    });
                }
            }
            return _table = table;
        }

        // Assemblies the host loads may carry attributes whose types cannot be loaded: their members are no commands.
        static IEnumerable<CommandAttribute> CommandsOf(MemberInfo member)
        {
            try { return member.GetCustomAttributes<CommandAttribute>().ToList(); }
            catch (TypeLoadException) { return Enumerable.Empty<CommandAttribute>(); }
        }

        public static object InvokeCommand(string commandString)
        {
            var parts = Regex.Matches(commandString.Trim(), "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
            if (parts.Count == 0) return null;
            var args = parts.Skip(1).ToArray();
            var candidates = GetAllCommands().Where(c => c.CommandName == parts[0]).ToList();
            var command = candidates.FirstOrDefault(c => args.Length >= c.Parameters.Count(p => !p.HasDefaultValue) && args.Length <= c.Parameters.Length)
                ?? candidates.FirstOrDefault(c => c.Member is PropertyInfo || c.Member is FieldInfo);
            if (command == null) throw new ArgumentException($"No command found with the name '{parts[0]}' taking {args.Length} argument(s)");

            object result = null;
            foreach (var target in Targets(command))
            {
                switch (command.Member)
                {
                    case MethodInfo method:
                        var values = command.Parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                        result = method.Invoke(target, values);
                        break;
                    case PropertyInfo property:
                        if (args.Length > 0) property.SetValue(target, Parse(args[0], property.PropertyType));
                        else result = property.GetValue(target);
                        break;
                    case FieldInfo field:
                        if (args.Length > 0) field.SetValue(target, Parse(args[0], field.FieldType));
                        else result = field.GetValue(target);
                        break;
                }
            }
            return result;
        }

        static IEnumerable<object> Targets(CommandData command)
        {
            bool isStatic = command.Member switch
            {
                MethodInfo m => m.IsStatic,
                PropertyInfo p => (p.GetMethod ?? p.SetMethod).IsStatic,
                FieldInfo f => f.IsStatic,
                _ => true
            };
            if (isStatic) return new object[] { null };
            var type = command.Member.DeclaringType;
            // FindObjectsOfType skips inactive objects, so SingleInactive and AllInactive reach
            // only active ones. Registry, Argument and ArgumentMulti fall back to the first object
            // found. Quantum Console includes inactive objects for the Inactive modes, reads its
            // registry for Registry, and takes the target from an argument for the Argument modes.
            var found = UnityEngine.Object.FindObjectsOfType(type);
            if (found.Length == 0 && command.MonoTarget == MonoTargetType.Singleton && typeof(UnityEngine.Component).IsAssignableFrom(type))
                return new object[] { new UnityEngine.GameObject(type.Name).AddComponent(type) };
            if (found.Length == 0) throw new ArgumentException($"Could not find any object of type {type.Name} to run '{command.CommandName}' on");
            return command.MonoTarget == MonoTargetType.All || command.MonoTarget == MonoTargetType.AllInactive || command.MonoTarget == MonoTargetType.Scene
                ? found : new object[] { found[0] };
        }

        // Each argument is parsed as its parameter's type; one that does not parse refuses the whole command.
        static object Parse(string text, Type type)
        {
            try
            {
                if (type == typeof(string)) return text;
                if (type.IsEnum) return Enum.Parse(type, text, true);
                if (type == typeof(bool)) return text == "1" || text != "0" && bool.Parse(text);
                var underlying = Nullable.GetUnderlyingType(type);
                if (underlying != null) return text == "null" ? null : Parse(text, underlying);
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException)
            {
                throw new ArgumentException($"Cannot parse '{text}' as {type.Name}");
            }
        }
    }
}
