// Stand-in for the JSONObject Unity plug-in (a JSON parser with the old API the scripts call).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

// A parsed JSON value. The scripts only read server answers, so only the reading side exists.
// A text that is not valid JSON still yields an object (of type NULL): it is truthy, has no fields.
public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL
	}

	const int MaxDepth = 512;

	public Type type = Type.NULL;
	// ARRAY: the elements. OBJECT: the values, in the order of keys. Otherwise null.
	public List<JSONObject> list;
	// OBJECT: the field names (OddService tests keys != null). Otherwise null.
	public List<string> keys;
	// STRING: the unescaped text. Otherwise null (no conversion of numbers or bools).
	public string str;
	// NUMBER: the value as a float, as in the asset (integers above 2^24 lose precision).
	public float n;
	// BOOL: the value.
	public bool b;

	public float f
	{
		get { return n; }
	}

	public bool IsArray
	{
		get { return type == Type.ARRAY; }
	}

	// Elements of an array or fields of an object; 0 for anything else.
	public int Count
	{
		get { return list == null ? 0 : list.Count; }
	}

	// Parses text; leading/trailing whitespace (and a byte-order mark) is allowed.
	// strict: the top-level value must be an object or an array. Anything else, or any
	// syntax error, leaves this object of type NULL.
	public JSONObject(string text, bool strict = false)
	{
		if (text == null)
		{
			return;
		}
		int pos = 0;
		try
		{
			SkipSpace(text, ref pos);
			if (strict && (pos >= text.Length || (text[pos] != '{' && text[pos] != '[')))
			{
				return;
			}
			Parse(this, text, ref pos, 0);
			SkipSpace(text, ref pos);
			if (pos != text.Length)
			{
				throw new FormatException();
			}
		}
		catch (FormatException)
		{
			type = Type.NULL;
			list = null;
			keys = null;
			str = null;
			n = 0;
			b = false;
		}
	}

	JSONObject()
	{
	}

	// The element (or the field value) at index; null when out of range or not a container.
	public JSONObject this[int index]
	{
		get
		{
			if (list == null || index < 0 || index >= list.Count)
			{
				return null;
			}
			return list[index];
		}
	}

	public JSONObject this[string name]
	{
		get { return GetField(name); }
	}

	public bool HasField(string name)
	{
		return keys != null && keys.Contains(name);
	}

	// The value of the first field with that name; null when absent or not an object.
	public JSONObject GetField(string name)
	{
		if (keys == null)
		{
			return null;
		}
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	// `if (json)`: true for any instance, including a failed parse or a JSON null.
	public static implicit operator bool(JSONObject o)
	{
		return (object)o != null;
	}

	static void SkipSpace(string s, ref int pos)
	{
		while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF'))
		{
			pos++;
		}
	}

	static char Peek(string s, int pos)
	{
		if (pos >= s.Length)
		{
			throw new FormatException();
		}
		return s[pos];
	}

	static void Expect(string s, ref int pos, char c)
	{
		SkipSpace(s, ref pos);
		if (Peek(s, pos) != c)
		{
			throw new FormatException();
		}
		pos++;
	}

	// Reads one value at pos into o and leaves pos just after it.
	static void Parse(JSONObject o, string s, ref int pos, int depth)
	{
		if (depth > MaxDepth)
		{
			throw new FormatException();
		}
		SkipSpace(s, ref pos);
		char c = Peek(s, pos);
		if (c == '{' || c == '[')
		{
			char close = c == '{' ? '}' : ']';
			o.type = c == '{' ? Type.OBJECT : Type.ARRAY;
			o.list = new List<JSONObject>();
			if (c == '{')
			{
				o.keys = new List<string>();
			}
			pos++;
			SkipSpace(s, ref pos);
			if (Peek(s, pos) == close)
			{
				pos++;
				return;
			}
			while (true)
			{
				if (o.keys != null)
				{
					SkipSpace(s, ref pos);
					if (Peek(s, pos) != '"')
					{
						throw new FormatException();
					}
					o.keys.Add(ReadString(s, ref pos));
					Expect(s, ref pos, ':');
				}
				JSONObject child = new JSONObject();
				Parse(child, s, ref pos, depth + 1);
				o.list.Add(child);
				SkipSpace(s, ref pos);
				char next = Peek(s, pos++);
				if (next == close)
				{
					return;
				}
				if (next != ',')
				{
					throw new FormatException();
				}
			}
		}
		if (c == '"')
		{
			o.type = Type.STRING;
			o.str = ReadString(s, ref pos);
		}
		else if (Literal(s, ref pos, "true"))
		{
			o.type = Type.BOOL;
			o.b = true;
		}
		else if (Literal(s, ref pos, "false"))
		{
			o.type = Type.BOOL;
		}
		else if (!Literal(s, ref pos, "null"))
		{
			o.type = Type.NUMBER;
			o.n = ReadNumber(s, ref pos);
		}
	}

	static bool Literal(string s, ref int pos, string word)
	{
		if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
		{
			return false;
		}
		pos += word.Length;
		return true;
	}

	// JSON grammar: -?(0|[1-9][0-9]*)(.[0-9]+)?([eE][+-]?[0-9]+)?
	static float ReadNumber(string s, ref int pos)
	{
		int start = pos;
		if (pos < s.Length && s[pos] == '-')
		{
			pos++;
		}
		if (Peek(s, pos) == '0')
		{
			pos++;
		}
		else if (Digits(s, ref pos) == 0)
		{
			throw new FormatException();
		}
		if (pos < s.Length && s[pos] == '.')
		{
			pos++;
			if (Digits(s, ref pos) == 0)
			{
				throw new FormatException();
			}
		}
		if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E'))
		{
			pos++;
			if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
			{
				pos++;
			}
			if (Digits(s, ref pos) == 0)
			{
				throw new FormatException();
			}
		}
		return float.Parse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static int Digits(string s, ref int pos)
	{
		int start = pos;
		while (pos < s.Length && s[pos] >= '0' && s[pos] <= '9')
		{
			pos++;
		}
		return pos - start;
	}

	// Reads a quoted string at pos (on the opening quote) and returns it unescaped.
	static string ReadString(string s, ref int pos)
	{
		StringBuilder sb = new StringBuilder();
		pos++;
		while (true)
		{
			char c = Peek(s, pos++);
			if (c == '"')
			{
				return sb.ToString();
			}
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			c = Peek(s, pos++);
			int escape = "\"\\/bfnrt".IndexOf(c);
			if (escape >= 0)
			{
				sb.Append("\"\\/\b\f\n\r\t"[escape]);
				continue;
			}
			if (c != 'u')
			{
				throw new FormatException();
			}
			int code = 0;
			for (int i = 0; i < 4; i++)
			{
				char hex = Peek(s, pos++);
				if (!Uri.IsHexDigit(hex))
				{
					throw new FormatException();
				}
				code = code * 16 + Uri.FromHex(hex);
			}
			// Surrogate pairs (\uD83D\uDE00) come out as two UTF-16 units, as C# strings want.
			sb.Append((char)code);
		}
	}
}
