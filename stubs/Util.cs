// Stand-in for the framework's utilities (Ixlelin.Framework.Util), written for this screen from
// its callers.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Text;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.Util
{
	public class XConvert : BLogic
	{
		public string ToString(string value)
		{
			return value ?? "";
		}

		public string ToString(decimal value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>0 for empty or bad text.</summary>
		public decimal ToDecimal(string value)
		{
			decimal number;
			return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number : 0;
		}

		/// <summary>"" for an unset date.</summary>
		public string ToDateTimeString(DateTime value)
		{
			return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	public static class ZZGeneral
	{
		private static readonly string _DbName = ConfigurationManager.AppSettings["DbName"] ?? "";

		public static string Base64Encoder(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>A field of the current request, from the query string or the form; "" when absent.</summary>
		public static string XRequest(string name)
		{
			return HttpContext.Current.Request[name] ?? "";
		}

		/// <summary>The DbName setting of the configuration file, read once per application.</summary>
		public static string DbName()
		{
			return _DbName;
		}
	}

	/// <summary>Writes to standard error: Debug only when IXLELIN_DEBUG_LOG is set, Error always.</summary>
	public static class ZZTrace
	{
		public static bool IXLELIN_DEBUG_LOG = false;

		public static void Debug(string file, object message)
		{
			if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine(file + " " + message);
		}

		public static void Error(string file, object message)
		{
			Console.Error.WriteLine(file + " " + message);
		}
	}

	/// <summary>Splits "name=value" pairs joined by Separator, each pair Base64 encoded when DecodeBase64.</summary>
	public class Spliter
	{
		private readonly string _Text;
		private readonly Dictionary<string, string> _Values = new Dictionary<string, string>();

		public Spliter(string text)
		{
			_Text = text ?? "";
		}

		public char Separator { get; set; }
		public char Separatorb { get; set; }
		public bool DecodeBase64 { get; set; }

		public void Split()
		{
			foreach (string part in _Text.Split(Separator))
			{
				string pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(part)) : part;
				int at = pair.IndexOf(Separatorb);
				if (at > 0) _Values[pair.Substring(0, at)] = pair.Substring(at + 1);
			}
		}

		public string this[string name]
		{
			get
			{
				string value;
				return _Values.TryGetValue(name, out value) ? value : "";
			}
		}
	}

	/// <summary>Rows of a query result, each with its primary key data.</summary>
	public class Wxf
	{
		private WxfRow _Row = new WxfRow();

		public List<string> Columns = new List<string>();
		public List<WxfRow> Rows = new List<WxfRow>();

		public void XDeclareStart()
		{
			Columns.Clear();
		}

		public void XDeclare(AttributeMapping column)
		{
			Columns.Add(column.Name);
		}

		public void XDeclareFinal()
		{
			Rows.Clear();
		}

		public void AddNew()
		{
			_Row = new WxfRow();
		}

		public object this[string name]
		{
			set { _Row[name] = value; }
		}

		public string PK_DATA
		{
			set { _Row.PK_DATA = value; }
		}

		/// <summary>Appends the row begun by AddNew.</summary>
		public void Update()
		{
			Rows.Add(_Row);
		}
	}

	public class WxfRow : Dictionary<string, object>
	{
		public string PK_DATA = "";
	}
}
