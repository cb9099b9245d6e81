/*
 * Parses and writes a small text format of named values and bracketed arrays into a tree of
 * AtomStrict nodes, where each value is a string, a nested list, or another node. Parse walks the
 * text once, splitting on commas and line breaks, taking the text before the first colon as the
 * name and recursing through FindClosure for each bracket. Data writes the tree back, either
 * indented one child per line or, for nodes flagged compact, on one comma-separated line. Implicit
 * conversions and indexers read values out, and ParseToNew copies a parsed tree into Atom nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SmashBox
{
    public class AtomStrict
    {
        public string name = "";
        public object value;

        /// <summary>
        /// Casts the value, so it throws unless the value is another node.
        /// </summary>
        public AtomStrict A { get { return (AtomStrict)value; } }
        
        /// <summary>
        /// A node wrapping another node resolves to the inner node's list, recursively; a scalar
        /// gives null, so the indexers, Has and HasValue only work on nodes that hold or wrap a
        /// list.
        /// </summary>
        public List<AtomStrict> List {
            get {
                if (value is List<AtomStrict>)
                    return (List<AtomStrict>)value;
                if (value is AtomStrict)
                    return ((AtomStrict)value).List;
                return null; // Error
            }
        }

        public AtomStrict this[int i] { get { return List[i]; } }
        /// <summary>
        /// Returns the first child with that name and throws when none matches.
        /// </summary>
        public AtomStrict this[string s] { get { return List.First(a => a.name == s); } }

        /// <summary>
        /// When set, Data writes this node and everything under it on one line.
        /// </summary>
        public bool compact;

        public static implicit operator string(AtomStrict atom)
        {
            if (atom.value is string)
                return (string)atom.value;
            // A list converts to its serialized text via Data.
            if (atom.value is List<AtomStrict>)
                return atom.Data();
            return atom.value.ToString();
        }
        public static implicit operator double(AtomStrict atom)
        {
            if (atom.value is double)
                return (double)atom.value;
            if (atom.value is int)
                return (int)atom.value;
            // A value that is neither number nor string throws on the cast; text is read with a dot
            // whatever the system's culture.
            return double.Parse((string)atom.value, CultureInfo.InvariantCulture);
        }
        public static implicit operator bool(AtomStrict atom)
        {
            if (atom.value is bool)
                return (bool)atom.value;
            // Anything else goes through the string conversion, and then any 't' or 'y' makes it
            // true: "True" and "yes" give true, "false" and "0" give false.
            string s = ((string)atom).ToLower();
            return s.Contains("t") || s.Contains("y");
        }
        public static implicit operator int(AtomStrict atom)
        {
            if (atom.value is int)
                return (int)atom.value;
            // Text is parsed with the current culture, unlike the double conversion.
            return int.Parse((string)atom.value);
        }

        public AtomStrict() { }

        public AtomStrict(object Value) { value = Value; }
        public AtomStrict(string Name, object Value)
        {
            name = Name;
            value = Value;
        }

        public bool Has(string name)
        {
            // Matches children by name or by bare string value, so flag entries without a name can
            // be found; a child holding a list matches by name only.
            return List.Any(a => a.name == name || a.value as string == name);
        }
        /// <summary>
        /// Unlike Has, this needs both a name match and a non-null value.
        /// </summary>
        public bool HasValue(string name)
        {
            foreach (AtomStrict atom in List)
                if (atom.name == name && atom.value != null)
                    return true;
            return false;
        }


        #region Parser
        public static AtomStrict Parse(string text)
        {
            text = Scribe.Strip(text);

            List<AtomStrict> l = new List<AtomStrict>();
            // The pair being built; it gets its name at the first colon and is added to the list
            // once a value or an array completes it.
            AtomStrict pair = new AtomStrict();
            string s = "";
            for (int i = 0, n = text.Length; i < n; i++)
            {
                char c = text[i];

                if (c == '[')           // Array Start
                {
                    // FindClosure returns the bracket contents without the outer brackets, so
                    // adding its length plus one leaves i on the closing bracket, which the loop's
                    // i++ then steps past. For "[a,[b]]x" at i = 0, a is "a,[b]" (length 5), i
                    // becomes 6, the closing bracket, and parsing resumes at 'x'.
                    string a = FindClosure(text.Substring(i));
                    pair.value = Parse(a).List;
                    i += a.Length + 1;
                    l.Add(pair);
                    pair = new AtomStrict();
                    s = "";
                }
                else if (c == ':' && Core.StringIsBlank(pair.name)) // Name
                {
                    pair.name = s.Trim();
                    s = "";
                }
                else if (c == '\n' || c == ',') // Value
                {
                    if (!Core.StringIsBlank(s))
                    {
                        pair.value = s.Trim();
                        l.Add(pair);
                        pair = new AtomStrict();
                        s = "";
                    }
                    else if (c == '\n' && !Core.StringIsBlank(pair.name))
                    {
                        int nextLineIndex = text.IndexOf('\n', i + 1);
                        int nextArrayIndex = text.IndexOf('[', i + 1);
                        if (nextArrayIndex < 0 || nextLineIndex < nextArrayIndex)
                        {
                            pair.value = s.Trim();
                            l.Add(pair);
                            pair = new AtomStrict();
                            s = "";
                        }
                    }
                }
                else    // This character is a part of the name/value.
                    s += c;
            }
            // Text left after the last separator forms the final pair.
            if (!Core.StringIsBlank(s))
            {
                pair.value = s.Trim();
                l.Add(pair);
            }

            return new AtomStrict() { value = l };
        }
        /// <summary>
        /// Scans from the first '[' by jumping between the next '[' and the next ']', counting
        /// depth until it returns to zero. Returns "" when the brackets never close.
        /// </summary>
        private static string FindClosure(string text)
        {
            int n = text.Length;
            int t = text.IndexOf('[');

            int nesting = 0;
            int i = 0;
            while (i < n)
            {
                int ti = text.IndexOf('[', i);
                int tl = text.IndexOf(']', i);

                if (ti >= 0 && ti < tl)
                {
                    nesting++;
                    i = ti + 1;
                }
                else
                {
                    nesting--;
                    i = tl + 1;
                }
                if (i > n || tl < 0)
                    return "";
                if (nesting == 0)
                { // Closure: Append this to the current atom.
                    // i is one past the matching ']', so the length i - (t + 2) drops both
                    // brackets.
                    return text.Substring(t + 1, i - (t + 2));
                }
            }
            return "";
        }
        #endregion

        #region Save
        public string Data() { return Data(-1); }
        /// <summary>
        /// Depth -1 marks the root: Tabs gives "" for it, no brackets wrap its list, its children
        /// start at depth 0, and a trailing line break is trimmed. Each deeper level adds one tab.
        /// </summary>
        private string Data(int depth)
        {
            if (compact)
                return CompactData(depth) + '\n';

            string s = "";
            bool hasName = !Core.StringIsBlank(name);
            bool isArray = value is List<AtomStrict>;

            if (hasName)
                s += Tabs(depth) + name + ":";

            if (isArray)
            {
                // A nested list opens with "[" on its own line below the name.
                s += (hasName ? "\n" : "") + Tabs(depth) + (depth >= 0 ? "[\n" : "");
                List<AtomStrict> sa = (List<AtomStrict>)value;
                for (int i = 0, n = sa.Count; i < n; i++)
                    s += sa[i].Data(depth + 1);

                s += Tabs(depth) + (depth >= 0 ? "]" : "");
            }
            else
                s += value;

            if (depth >= 0)
                return s + "\n";
            return s.EndsWith("\n") ? s.Substring(0, s.Length - 1) : s;
        }
        /// <summary>
        /// Children are written at depth -1, so no tabs appear inside the brackets. A compact list
        /// holding "Box", "16" and "32" at depth 1 becomes a tab followed by "[Box, 16, 32]".
        /// </summary>
        private string CompactData(int depth)
        {
            string s = Tabs(depth);
            bool hasName = !Core.StringIsBlank(name);
            bool isArray = value is List<AtomStrict>;

            if (hasName)
                s += name + ":";

            if (isArray)
            {
                s += "[";
                List<AtomStrict> sa = (List<AtomStrict>)value;
                for (int i = 0, n = sa.Count; i < n; i++)
                    s += sa[i].CompactData(-1) + (i < n - 1 ? ", " : "");

                s += "]";
            }
            else
                s += value;

            return s;
        }
        public string Tabs(int depth)
        {
            string s = "";
            for (int i = 0; i < depth; i++)
                s += '\t';
            return s;
        }
        public static Atom ParseToNew(string input)
        {
            return Parse(input).ToNew();
        }
        /// <summary>
        /// Copies name and value recursively, turning nested lists and wrapped nodes into their
        /// Atom forms.
        /// </summary>
        Atom ToNew()
        {
            Atom a = new Atom() { name = name };
            if (value is List<AtomStrict>)
            {
                List<Atom> l = new List<Atom>();
                foreach (AtomStrict atom in (List<AtomStrict>)value)
                    l.Add(atom.ToNew());
                a.value = l;
            }
            else if (value is AtomStrict)
                a.value = ((AtomStrict)value).ToNew();
            else
                a.value = value;
            return a;
        }
        #endregion
    }
}
