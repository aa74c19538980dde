/*
 * Splits JSON-like text into tokens and reports each value, opening bracket and closing bracket to
 * a callback, along with the current nesting depth and the most recent key. The callback form of
 * Parse returns whether the depth came back to zero. The other Parse builds a tree of KVList
 * nodes, keeping a stack of open nodes through AddToKVList. Values are reported as strings, quoted
 * or not, so numbers and literals such as true keep their text. DictionaryToJson goes the other
 * way, writing a flat object of escaped string pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace epoch
{
	public static class JSONparser
	{
		#region JSON Parsing Support
		public delegate void ParsedTokenDelegate(int depth, string key, string value, params object[] args);
		public static bool Parse(string dataString, ParsedTokenDelegate tokenDelegate, params object[] args)
		{
			int depth = 0;
			string dataCopy = dataString;
			ParseJSON(ref dataCopy, ref depth, tokenDelegate, args);
			// Depth rises on each { or [ and falls on each } or ], so a nonzero depth means the
			// brackets were unbalanced.
			return (depth == 0);
		}
		
		/// <summary>
		/// The root node has no key of its own; the outermost bracket of the text becomes its first
		/// child, under an empty key.
		/// </summary>
		public static KVList Parse(string dataString)
		{
			string dataCopy = dataString;
			int depth = 0;
			
			KVList root = new KVList();
			Stack<KVList> kstack = new Stack<KVList>();
			kstack.Push(root);
			
			ParseJSON(ref dataCopy, ref depth, AddToKVList, kstack );
			return root;
		}
		
		public struct KVPair
		{
			public string key;
			public object value;
		}
		
		public class KVList
		{
			public List<KVPair> list;
			
			public KVList()
			{
				list = new List<KVPair>();
			}
		}
		
		public static void Dump(KVList kvl)
		{
			foreach (KVPair kvp in kvl.list)
			{
				if ( kvp.key.Length > 0 )
				{
					Debug.Log(kvp.key + " = ");
				}
				if ( kvp.value is string )
				{
					Debug.Log((string)kvp.value);
				}
				else if ( kvp.value is KVList )
				{
					Dump((KVList)kvp.value);
				}
			}
		}
		
		public static void Test()
		{
			string jsonData = "[{\"id\":\"6\",\"gid\":\"12345\",\"name\":\"Mr Nice\",\"heroclass\":\"0\",\"mapid\":\"Arena\",\"waves\":\"4\",\"score\":\"9647\"},{\"id\":\"2\",\"gid\":\"55\",\"name\":\"한글\",\"heroclass\":\"0\",\"mapid\":\"caves3\",\"waves\":\"3\",\"score\":\"377\"}]";
			
			KVList root = Parse(jsonData);
			Dump(root);
		}
		
		
		static void AddToKVList(int depth, string key, string value, params object[] args)
		{
			// args[0] must be the stack built by Parse; its top is the node now being filled.
			Stack<KVList> kstack = (Stack< KVList >)args[0];
			switch ( value )
			{
			case "{":
			case "[":
				// create a node
				KVList node = kstack.Peek();
				KVList child = new KVList();
				node.list.Add( new KVPair() { key=key, value=child } );
				kstack.Push( child );
				break;
			case "}":
			case "]":
				// Either closing bracket pops one node; its type is not checked against the
				// opener.
				kstack.Pop();
				break;
			default:
				KVList parent = kstack.Peek();
				parent.list.Add( new KVPair() { key=key, value=value } );
				break;
			}
		}
		
		
		
		/// <summary>
		/// Non-digits map by (c - 65) % 32 + 10, so 'A' and 'a' both give 10. For example, "00e9"
		/// yields 0xE9 (233).
		/// </summary>
		private static uint ConvertHexString( string hexstring )
		{
			uint result = 0;
			foreach ( char c in hexstring )
			{
				uint x;
				if ( c >= 48 && c <= 57 )
					x = c - (uint)48;
				else
					x = (uint)(( c - 65 ) % 32 + 10);
				result *= 16;
				result += x;
			}
			return result;
		}
		
		/// <summary>
		/// Encodes a code point as UTF-8 byte values, one char per byte. For example, 0xE9 gives
		/// the chars 0xC3 and 0xA9.
		/// </summary>
		private static string Utf32toUtf8( uint u )
		{
			string hex = string.Empty;
			if ( u < 0x80 )
			{
				hex += (char)u;
			}
			else if ( u < 0x800 )
			{
				hex += (char)(0xC0 | u >> 6);
				hex += (char)(0x80 | u & 0x3f );
			}
			else if ( u < 0x10000 )
			{
				hex += (char)(0xE0 | u >> 12);
				hex += (char)(0x80 | u >> 6 & 0x3f);
				hex += (char)(0x80 | u & 0x3f);				
			}
			else if ( u < 0x200000 )
			{
				hex += (char)(0xF0 | u >> 18);
				hex += (char)(0x80 | u >> 12 & 0x3f);
				hex += (char)(0x80 | u >> 6 & 0x3f);
				hex += (char)(0x80 | u & 0x3f);				
			}
			else
			{
				hex = "ERR!";
			}
			return hex;
		}
		
		
		
		private static bool IsDelimeter(char c)
		{
			switch (c)
			{
			case '[':
			case ']':
			case '{':
			case '}':
			case ',':
			case ':':
				return true;
			default:
				return false;
			}
		}
		
		/// <summary>
		/// Expects s to start at the opening quote; on return, s starts just after the closing
		/// quote.
		/// </summary>
		private static string ParseQuotedString( ref string s )
		{
			string val = string.Empty;
			int i = 1;
			for ( ; i < s.Length; ++i )
			{
				char c = s[i];
				if ( c == '\\' )
				{
					switch( s[i+1] )
					{
					case '\\': 
						val += '\\'; 
						i++;
						break;
					case '\"':
						val += '\"';
						i++;
						break;
					case 'b': 
						val += '\b';
						i++;
						break;
					case 'f': 
						val += '\f';
						i++;
						break;
					case 'n': 
						val += '\n';
						i++;
						break;
					case 'r': 
						val += '\r';
						i++;
						break;
					case 't': 
						val += '\t';
						i++;
						break;
					case 'u':
						// Takes the next four hex digits as a single UTF-16 char; i += 5 plus the
						// loop's ++ moves past the u and the digits.
						string number = s.Substring( i+2, 4 );
						uint num = ConvertHexString( number );
						val += (char)num;
						i += 5;
						break;
					}
				}
				else if ( s[i] == '\"' )
				{
					break;
				}
				else
				{
					val += c;
				}
			}
			// Here i is at the closing quote, so Substring(i+1) drops the quote from the remaining
			// text.
			s = s.Substring(i+1);
			return val;
		}
		
		
		
		/// <summary>
		/// Returns null only when nothing but whitespace remains. Otherwise it returns one
		/// delimiter, a quoted string's contents, or a bare run of text up to whitespace or a
		/// delimiter.
		/// </summary>
		private static string ParseToken(ref string s)
		{
			s = s.TrimStart();
			string val = null;
			
			if ( s.Length > 0 )
			{
				if ( IsDelimeter( s[0] ) )
				{
					val = s.Substring(0,1);
					s = s.Substring(1);
				}
				else if ( s[0] == '\"' )
				{
					val = ParseQuotedString(ref s);
				}
				else
				{
					int len = 0;
					foreach ( char c in s )
					{
						if ( Char.IsWhiteSpace(c) || IsDelimeter(c) ) break;
						len++;
					}
					val = s.Substring(0, len );
					s = s.Substring(len);
				}
			}
			return val;
		}
		
		
		
		/// <summary>
		/// Each { or [ recurses and the matching } or ] returns, so nesting is tracked by depth and
		/// the shared jsonString. The key lives at this level and starts empty, so array elements
		/// get an empty key, and a later value reuses the last key unless a new one is read.
		/// </summary>
		private static void ParseJSON(ref string jsonString, ref int depth, ParsedTokenDelegate tokenDelegate, params object[] args)
		{
			bool isValue = false;
			string key = string.Empty;
			
			string token = ParseToken(ref jsonString);
			// A null token (end of input) ends this level; an empty quoted string "" is a value.
			while(token != null)
			{
				switch (token)
				{
				case "{":
					// parse the inner brace
					tokenDelegate( depth, key, token, args );
					// The callback sees an opener at the outer depth and its closer after depth
					// drops, so both are reported at the same depth.
					depth += 1;
					ParseJSON(ref jsonString, ref depth, tokenDelegate, args);
					break;
				case "}":
					// return from brace
					depth -= 1;
					// tell closing brace
					tokenDelegate(depth, key, token, args);
					return;
				case "[":
					// parse the inner brace
					tokenDelegate( depth, key, token, args );
					depth += 1;
					ParseJSON(ref jsonString, ref depth, tokenDelegate, args);
					break;
				case "]":
					// return from brace
					depth -= 1;
					// tell closing brace
					tokenDelegate(depth, key, token, args);
					return;
				case ":":
					// got a named token
					// first token was key name
					isValue = true;
					break;
				case ",":
					// ignore
					isValue = false;
					break;
				default:
					// either key or value: a token before a colon is a key, any other a value
					if(! isValue && jsonString.TrimStart().StartsWith(":")) 
					{
						key = token;
					} 
					else 
					{
						// value must come after key name
						tokenDelegate(depth, key, token, args);
						// done with value, prepare for new one
						isValue = false;
					}
					break;
				}
				token = ParseToken(ref jsonString);
			}
		}

		public static string DictionaryToJson(Dictionary<string,string> dict) {
			var entries = new string[dict.Count];
			int index = 0;
			foreach (KeyValuePair<string, string> keyvaluepair in dict )
			{
				// Backslashes are escaped first, so the backslashes added for quotes and control
				// characters are not doubled.
				string value = keyvaluepair.Value.Replace("\\", @"\\");
				value = value.Replace("\"", "\\\"");
				// Line breaks and tabs are escaped, and keys are escaped as values are.
				value = value.Replace("\n", "\\n");
				value = value.Replace("\r", "\\r").Replace("\t", "\\t");
				entries[index++] = "\"" + keyvaluepair.Key.Replace("\\", @"\\").Replace("\"", "\\\"") + "\":" + "\"" + value + "\"";
			}
			
			// An empty dictionary gives {}.
			return "{" + string.Join(",", entries) + "}";
		}
		#endregion
	}
}
