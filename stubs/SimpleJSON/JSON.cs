// Replacement for the SimpleJSON library (not served here): a real JSON parser with the members
// and comparisons that the scripts use. A missing key, JSON null, and the parse of an empty text
// are a null node: it equals null and "", has Count 0 and Value "". An array or object never
// equals a string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] => JSONNull.Missing;
        public virtual JSONNode this[int index] => JSONNull.Missing;
        public virtual int Count => 0;
        public virtual string Value => "";
        internal bool IsNull => this is JSONNull;

        public static implicit operator string(JSONNode node) => node is null || node.IsNull ? null : node.Value;
        public static implicit operator JSONNode(string s) => s == null ? (JSONNode)JSONNull.Missing : new JSONString(s);

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = a is null || a.IsNull;
            switch (b)
            {
                case null: return aNull;
                case JSONNode n when aNull || n.IsNull: return aNull && n.IsNull;
                case JSONNode n: return a is JSONLeaf && n is JSONLeaf && a.Value == n.Value;
                case string s: return aNull ? s == "" : a is JSONLeaf && a.Value == s;
                default: return false;
            }
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => Value.GetHashCode();

        /// <summary>The node's JSON text.</summary>
        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal abstract void Write(StringBuilder sb);

        internal static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            sb.Append('"');
        }
    }

    public sealed class JSONNull : JSONNode
    {
        internal static readonly JSONNull Missing = new JSONNull();
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }

    public abstract class JSONLeaf : JSONNode
    {
        internal readonly string value;
        protected JSONLeaf(string value) { this.value = value; }
        public override string Value => value;
    }

    public sealed class JSONString : JSONLeaf
    {
        public JSONString(string value) : base(value) { }
        internal override void Write(StringBuilder sb) => Quote(sb, value);
    }

    /// <summary>A number or a boolean, kept as its text.</summary>
    public sealed class JSONLiteral : JSONLeaf
    {
        /// <summary>
        /// A number keeps its text as written, so "1.50" has Value "1.50"; SimpleJSON stores a
        /// double and gives "1.5".
        /// </summary>
        public JSONLiteral(string text) : base(text) { }
        internal override void Write(StringBuilder sb) => sb.Append(value);
    }

    public sealed class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();
        public override int Count => items.Count;
        public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : JSONNull.Missing;
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++) { if (i > 0) sb.Append(','); items[i].Write(sb); }
            sb.Append(']');
        }
    }

    public sealed class JSONObject : JSONNode
    {
        internal readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
        public override int Count => members.Count;
        /// <summary>
        /// A repeated key stays as a second member and this lookup returns the first; SimpleJSON
        /// keeps one entry per key, the last one parsed, so Count and the value can differ here.
        /// </summary>
        public override JSONNode this[string key] => members.FirstOrDefault(m => m.Key == key).Value ?? JSONNull.Missing;
        public override JSONNode this[int index] => index >= 0 && index < members.Count ? members[index].Value : JSONNull.Missing;
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < members.Count; i++)
            {
                if (i > 0) sb.Append(',');
                Quote(sb, members[i].Key);
                sb.Append(':');
                members[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public static class JSON
    {
        /// <summary>Parses JSON text; an empty text gives the null node, malformed text throws FormatException.</summary>
        public static JSONNode Parse(string aJSON)
        {
            var p = new Parser { text = aJSON ?? "" };
            p.Skip();
            if (p.at == p.text.Length) return JSONNull.Missing;
            var node = p.Value();
            p.Skip();
            if (p.at != p.text.Length) throw p.Error();
            return node;
        }

        class Parser
        {
            internal string text;
            internal int at;

            internal FormatException Error() => new FormatException("Bad JSON at " + at);
            internal void Skip() { while (at < text.Length && char.IsWhiteSpace(text[at])) at++; }

            bool Comma()
            {
                Skip();
                if (at >= text.Length || text[at] != ',') return false;
                at++;
                return true;
            }

            void Expect(char c)
            {
                Skip();
                if (at >= text.Length || text[at] != c) throw Error();
                at++;
            }

            internal JSONNode Value()
            {
                Skip();
                if (at >= text.Length) throw Error();
                switch (text[at])
                {
                    case '{':
                        var obj = new JSONObject();
                        at++;
                        Skip();
                        if (at < text.Length && text[at] == '}') { at++; return obj; }
                        do
                        {
                            Skip();
                            var key = String();
                            Expect(':');
                            obj.members.Add(new KeyValuePair<string, JSONNode>(key, Value()));
                        } while (Comma());
                        Expect('}');
                        return obj;
                    case '[':
                        var arr = new JSONArray();
                        at++;
                        Skip();
                        if (at < text.Length && text[at] == ']') { at++; return arr; }
                        do arr.items.Add(Value()); while (Comma());
                        Expect(']');
                        return arr;
                    case '"':
                        return new JSONString(String());
                    default:
                        int start = at;
                        while (at < text.Length && (char.IsLetterOrDigit(text[at]) || "+-.".Contains(text[at]))) at++;
                        var word = text.Substring(start, at - start);
                        if (word == "null") return JSONNull.Missing;
                        if (word == "true" || word == "false" ||
                            double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) return new JSONLiteral(word);
                        throw Error();
                }
            }

            string String()
            {
                if (at >= text.Length || text[at] != '"') throw Error();
                var sb = new StringBuilder();
                for (at++; at < text.Length; at++)
                {
                    char c = text[at];
                    if (c == '"') { at++; return sb.ToString(); }
                    if (c != '\\') { sb.Append(c); continue; }
                    if (++at >= text.Length) break;
                    switch (text[at])
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (at + 4 >= text.Length) throw Error();
                            sb.Append((char)Convert.ToInt32(text.Substring(at + 1, 4), 16));
                            at += 4;
                            break;
                        default: sb.Append(text[at]); break;
                    }
                }
                throw Error();
            }
        }
    }
}
