using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace VALNEVIK.Huxley.BusinessLayer.Entities.ORMs.PetaPoco
{
    /// <summary>
    /// The micro-ORM's SQL builder that the code imports: appends pieces of SQL, each with its arguments, and
    /// numbers the parameters of the whole statement in order (@0, @1...). A piece names its arguments by position
    /// (@0 is its own first argument) or by the name of a property of an argument object (@cardid).
    /// </summary>
    public class Sql
    {
        private static readonly Regex ParameterPattern = new Regex(@"(?<!@)@(\w+)", RegexOptions.Compiled);

        private readonly List<string> _parts = new List<string>();

        private readonly List<object> _arguments = new List<object>();

        public static Sql Builder
        {
            get { return new Sql(); }
        }

        public string SQL
        {
            get { return string.Join("\n", _parts); }
        }

        public object[] Arguments
        {
            get { return _arguments.ToArray(); }
        }

        public Sql Append(string sql, params object[] args)
        {
            _parts.Add(ParameterPattern.Replace(sql, match =>
            {
                _arguments.Add(ArgumentValue(match.Groups[1].Value, args));
                return "@" + (_arguments.Count - 1);
            }));
            return this;
        }

        private static object ArgumentValue(string name, object[] args)
        {
            int position;
            if (int.TryParse(name, out position))
            {
                if (position >= args.Length)
                {
                    throw new ArgumentOutOfRangeException(name, "The SQL names parameter @" + name + " but has " + args.Length + " arguments.");
                }
                return args[position];
            }

            foreach (var arg in args.Where(a => a != null))
            {
                var property = arg.GetType().GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                if (property != null)
                {
                    return property.GetValue(arg);
                }
            }
            throw new ArgumentException("No argument has a property named " + name + ".", name);
        }
    }
}
