// Stand-in for the Opencoding developer console: registers the [CommandHandler] static methods of
// a type and runs a typed line "Command arg ...", converting each argument to its parameter's type
// (string, int, float, bool, enums by name) and filling left-out optional parameters. The last
// string parameter takes the rest of the line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandHandlerAttribute : Attribute { }

    public static class CommandHandlers
    {
        private static readonly Dictionary<string, MethodInfo> handlers = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterCommandHandlers(Type type)
        {
            foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.IsDefined(typeof(CommandHandlerAttribute))) handlers[m.Name] = m;
        }

        /// <summary>Runs a typed line; false when no such command is registered.</summary>
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !handlers.TryGetValue(parts[0], out var method))
            {
                Debug.LogError("Unknown command: " + line.Trim());
                return false;
            }
            var parameters = method.GetParameters();
            var rest = parts.Length > 1 ? parts[1] : "";
            var tokens = parameters.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, parameters.Length, StringSplitOptions.RemoveEmptyEntries);
            var args = new object[parameters.Length];
            try
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (i < tokens.Length) args[i] = Convert(tokens[i].Trim().Trim('"'), parameters[i].ParameterType);
                    else if (parameters[i].HasDefaultValue) args[i] = parameters[i].DefaultValue;
                    else throw new ArgumentException("missing argument '" + parameters[i].Name + "'");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("{0}: {1}", method.Name, e.Message));
                return true;
            }
            try { method.Invoke(null, args); }
            catch (TargetInvocationException e) { Debug.LogError(string.Format("{0} failed: {1}: {2}", method.Name, e.InnerException.GetType().Name, e.InnerException.Message)); }
            return true;
        }

        private static object Convert(string token, Type type)
        {
            if (type == typeof(string)) return token;
            if (type.IsEnum) return Enum.Parse(type, token, true);
            if (type == typeof(bool)) return bool.Parse(token);
            return System.Convert.ChangeType(token, type, CultureInfo.InvariantCulture);
        }
    }
}

namespace Opencoding.Console
{
    public static class DebugConsole
    {
        public static bool IsVisible { get; set; }
    }
}
