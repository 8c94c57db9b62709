/*
 * Reads and writes typed values in an INI file through the Windows private-profile API, with every
 * call using the path held by the instance. Typed readers fetch the raw string with an empty
 * default, so a missing key yields the caller's default; writers turn the value into text and
 * report whether the API returned nonzero.
 */
using System.Runtime.InteropServices;
using System.Text;

internal class IniFile
{
	private string filePath;

	public IniFile(string path)
	{
		filePath = path;
	}

	[DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
	private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder buffer, int size, string fileName);

	[DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
	private static extern long WritePrivateProfileString(string section, string key, string value, string fileName);

	public virtual string ReadString(string section, string key, string defaultValue)
	{
		// The same 32767 capacity is passed to the API so it never writes past the buffer; longer
		// values come back cut off.
		StringBuilder stringBuilder = new StringBuilder(32767);
		GetPrivateProfileString(section, key, defaultValue, stringBuilder, 32767, filePath);
		return stringBuilder.ToString();
	}

	public virtual int ReadInt(string section, string key, int defaultValue)
	{
		int result = defaultValue;
		string text = ReadString(section, key, string.Empty);
		if (text != string.Empty)
		{
			// TryParse sets result to 0 on failure, so the default must be restored; e.g. "abc"
			// with default 5 returns 5, not 0.
			if (!int.TryParse(text, out result))
			{
				result = defaultValue;
			}
		}
		return result;
	}

	public virtual bool ReadBool(string section, string key, bool defaultValue)
	{
		bool result = defaultValue;
		string text = ReadString(section, key, string.Empty);
		if (text != string.Empty)
		{
			// Only the exact text "False" reads as false; any other non-empty value, such as "0"
			// or "false", reads as true.
			result = text != "False";
		}
		return result;
	}

	public virtual decimal ReadDecimal(string section, string key, decimal defaultValue)
	{
		decimal result = defaultValue;
		string text = ReadString(section, key, string.Empty);
		if (text != string.Empty)
		{
			if (!decimal.TryParse(text, out result))
			{
				result = defaultValue;
			}
		}
		return result;
	}

	public virtual bool WriteString(string section, string key, string value)
	{
		return WritePrivateProfileString(section, key, value, filePath) != 0;
	}

	public virtual bool WriteInt(string section, string key, int value)
	{
		return WritePrivateProfileString(section, key, value.ToString(), filePath) != 0;
	}

	public virtual bool WriteBool(string section, string key, bool value)
	{
		// These are the exact spellings ReadBool compares against, so a written bool reads back
		// unchanged.
		string lpString = "False";
		if (value)
		{
			lpString = "True";
		}
		return WritePrivateProfileString(section, key, lpString, filePath) != 0;
	}

	public virtual bool WriteDecimal(string section, string key, decimal value)
	{
		return WritePrivateProfileString(section, key, value.ToString(), filePath) != 0;
	}

	public string GetFilePath()
	{
		return filePath;
	}

	protected void SetFilePath(string path)
	{
		filePath = path;
	}
}
