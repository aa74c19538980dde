/*
 * Parses JSON text by recursive descent into a tree of JSONObject nodes and writes the tree back
 * as compact JSON. The public constructor reads one value with Read, which makes a child node for
 * each member or item and calls Read on it with the same shared position. After the value, only
 * whitespace may follow. Object members keep their text order, duplicate keys included, and
 * GetField returns the first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MellaNix
{
	/// <summary>
	/// One JSON value parsed from the plugin's reply text. A string fills str, a number n, a boolean
	/// b, an array list (an ArrayList of JSONObject); list stays null for anything but an array.
	/// Object members are reached with GetField. ToString gives the value back as JSON text.
	/// Null or empty text gives a JSON null; malformed text throws FormatException.
	/// </summary>
	public class JSONObject
	{
		enum Kind { Null, String, Number, Bool, Array, Object }

		/// <summary>
		/// A node is Null until Read sets its kind; input "null" leaves it Null, so it writes back
		/// as null.
		/// </summary>
		Kind kind = Kind.Null;
		List<KeyValuePair<string, JSONObject>> fields;

		public string str;
		public float n;
		public bool b;
		public ArrayList list;

		/// <summary>
		/// Used only for members and items, which Read then fills from the shared position.
		/// </summary>
		JSONObject() {}

		public JSONObject(string text) {
			if (string.IsNullOrEmpty(text)) {
				return;
			}
			int pos = 0;
			Read(text, ref pos);
			SkipSpace(text, ref pos);
			// Anything but whitespace after the value fails, e.g. "1 2" throws at the position of
			// "2".
			if (pos != text.Length) {
				throw Fail(text, pos);
			}
		}

		/// <summary>
		/// The member's value, or null when this is not an object or has no such member.
		/// </summary>
		public JSONObject GetField(string name) {
			if (fields != null) {
				foreach (KeyValuePair<string, JSONObject> field in fields) {
					if (field.Key == name) {
						return field.Value;
					}
				}
			}
			return null;
		}

		void Read(string s, ref int pos) {
			SkipSpace(s, ref pos);
			// Whitespace-only text reaches this check and throws; only null or empty text gives a
			// JSON null.
			if (pos >= s.Length) {
				throw Fail(s, pos);
			}
			char c = s[pos];
			if (c == '{') {
				kind = Kind.Object;
				fields = new List<KeyValuePair<string, JSONObject>>();
				pos++;
				// Next skips whitespace without consuming the character it returns; the pos++
				// consumes it.
				if (Next(s, ref pos) == '}') {
					pos++;
					return;
				}
				while (true) {
					// Keys must be quoted, so a trailing comma such as {"a":1,} throws here on the
					// '}'.
					if (Next(s, ref pos) != '"') {
						throw Fail(s, pos);
					}
					string key = ReadString(s, ref pos);
					if (Next(s, ref pos) != ':') {
						throw Fail(s, pos);
					}
					pos++;
					JSONObject value = new JSONObject();
					value.Read(s, ref pos);
					fields.Add(new KeyValuePair<string, JSONObject>(key, value));
					if (EndOfList(s, ref pos, '}')) {
						return;
					}
				}
			}
			if (c == '[') {
				kind = Kind.Array;
				list = new ArrayList();
				pos++;
				if (Next(s, ref pos) == ']') {
					pos++;
					return;
				}
				while (true) {
					JSONObject item = new JSONObject();
					item.Read(s, ref pos);
					list.Add(item);
					if (EndOfList(s, ref pos, ']')) {
						return;
					}
				}
			}
			if (c == '"') {
				kind = Kind.String;
				str = ReadString(s, ref pos);
			} else if (Word(s, ref pos, "true")) {
				kind = Kind.Bool;
				b = true;
			} else if (Word(s, ref pos, "false")) {
				kind = Kind.Bool;
			} else if (!Word(s, ref pos, "null")) {
				// Any other start is read as a number: the longest run of sign, point, exponent
				// and digit characters, parsed as a float. An empty or malformed run throws, e.g.
				// "abc" or "1-2", and large integers lose precision, so 16777217 reads as
				// 16777216.
				int start = pos;
				while (pos < s.Length && "+-.eE0123456789".IndexOf(s[pos]) >= 0) {
					pos++;
				}
				if (!float.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out n)) {
					throw Fail(s, start);
				}
				kind = Kind.Number;
			}
		}

		static bool EndOfList(string s, ref int pos, char close) {
			char c = Next(s, ref pos);
			if (c != ',' && c != close) {
				throw Fail(s, pos);
			}
			pos++;
			return c == close;
		}

		static bool Word(string s, ref int pos, string word) {
			if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) {
				return false;
			}
			pos += word.Length;
			return true;
		}

		static string ReadString(string s, ref int pos) {
			StringBuilder sb = new StringBuilder();
			pos++;
			while (pos < s.Length && s[pos] != '"') {
				char c = s[pos++];
				// The switch has no default, so other escapes such as \" \\ and \/ keep the
				// escaped character itself. A backslash at the very end is kept as is, and the
				// missing closing quote then throws.
				if (c == '\\' && pos < s.Length) {
					c = s[pos++];
					switch (c) {
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'u':
							if (pos + 4 > s.Length) {
								throw Fail(s, pos);
							}
							// Exactly four hex digits; a non-hex digit makes int.Parse throw a
							// FormatException too. A surrogate pair arrives as two escapes and is
							// appended as two chars.
							c = (char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber);
							pos += 4;
							break;
					}
				}
				sb.Append(c);
			}
			if (pos >= s.Length) {
				throw Fail(s, pos);
			}
			pos++;
			return sb.ToString();
		}

		static char Next(string s, ref int pos) {
			SkipSpace(s, ref pos);
			// At the end this returns '\0', which no caller accepts, so truncated input throws
			// where punctuation was expected.
			return pos < s.Length ? s[pos] : '\0';
		}

		static void SkipSpace(string s, ref int pos) {
			while (pos < s.Length && char.IsWhiteSpace(s[pos])) {
				pos++;
			}
		}

		static FormatException Fail(string s, int pos) {
			return new FormatException(string.Format("JSONObject: unexpected input at {0} in '{1}'", pos, s));
		}

		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		void Write(StringBuilder sb) {
			switch (kind) {
				case Kind.String: Quote(sb, str); break;
				// "R" gives text that parses back to the same float, possibly in exponent form
				// such as 1E+20, which Read accepts.
				case Kind.Number: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
				case Kind.Bool: sb.Append(b ? "true" : "false"); break;
				case Kind.Array:
					sb.Append('[');
					for (int i = 0; i < list.Count; i++) {
						if (i > 0) sb.Append(',');
						((JSONObject)list[i]).Write(sb);
					}
					sb.Append(']');
					break;
				case Kind.Object:
					sb.Append('{');
					for (int i = 0; i < fields.Count; i++) {
						if (i > 0) sb.Append(',');
						Quote(sb, fields[i].Key);
						sb.Append(':');
						fields[i].Value.Write(sb);
					}
					sb.Append('}');
					break;
				default: sb.Append("null"); break;
			}
		}

		static void Quote(StringBuilder sb, string text) {
			sb.Append('"');
			foreach (char c in text) {
				if (c == '"' || c == '\\') {
					sb.Append('\\').Append(c);
				} else if (c < ' ') {
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				} else {
					sb.Append(c);
				}
			}
			sb.Append('"');
		}
	}
}
