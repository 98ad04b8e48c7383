// Stand-in for the framework's business classes (Ixlelin.Framework.Business), written for this
// screen from its callers. They keep their data in the tables of stubs/framework.sql.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
	/// <summary>Named values of one row or state; a missing name reads as "".</summary>
	public class VContexts : Dictionary<string, string>
	{
		public VContexts()
		{
		}

		public VContexts(IDictionary<string, object> row)
		{
			foreach (KeyValuePair<string, object> column in row) this[column.Key] = Convert.ToString(column.Value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public string getValue(string key)
		{
			string value;
			return TryGetValue(key, out value) ? value : "";
		}

		public int getInteger(string key)
		{
			int value;
			return int.TryParse(getValue(key), out value) ? value : 0;
		}

		public bool getBoolean(string key)
		{
			return getValue(key) == "YES";
		}
	}
}

namespace Ixlelin.Framework.Business
{
	public class BLogic
	{
		public string ZZLiveBlock { get; set; }
		public StreamContext Trans { get; set; }
		public string ZZLOGON_ID { get; set; }
	}

	public class XEventArgs
	{
		public int Top { get; set; }
		public Hashtable Data = new Hashtable();
		public string UDEF_CODE { get; set; }
		public string Events { get; set; }
		public string STATUS_CODE { get; set; }
		public string Sender { get; set; }
	}

	/// <summary>A message for the page: the field or screen, the message code and a reference.</summary>
	public class LogisticException : Exception
	{
		public LogisticException(string name, string logistic, string refx) : base(name + " " + logistic)
		{
			Name = name;
			Logistic = logistic;
			Refx = refx;
		}

		public string Name { get; private set; }
		public string Logistic { get; private set; }
		public string Refx { get; private set; }
	}

	/// <summary>Stored defaults of a screen's columns.</summary>
	public class ZZDefault : BLogic
	{
		public string UID_CODE { get; set; }

		private object Stored(string column)
		{
			return Trans.Scalar("SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, column);
		}

		public string getDefault(string column, string value)
		{
			object stored = Stored(column);
			return stored == null ? value : Convert.ToString(stored);
		}

		public decimal getDefault(string column, decimal value)
		{
			object stored = Stored(column);
			return stored == null ? value : new XConvert().ToDecimal(Convert.ToString(stored));
		}
	}

	public class ZZSetting : BLogic
	{
		/// <summary>True when the stored value, else the given one, is "YES".</summary>
		public bool getBoolean(string code, string dflt)
		{
			object stored = Trans.Scalar("SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", code);
			return (stored == null ? dflt : Convert.ToString(stored)) == "YES";
		}
	}

	public class ZZDocsPermission : BLogic
	{
		public bool AccessRight(string uid, string logonId, string right)
		{
			return Trans.Scalar("SELECT 1 FROM ZZDOCS_AUTH WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", uid, logonId, right) != null;
		}
	}

	/// <summary>The security codes a logon has on a table, and the conditions they put on its rows.</summary>
	public class ZZDataPermission : BLogic
	{
		public string TABLE_NAME { get; set; }
		public VContexts ACCESS_AUTH = new VContexts();

		public void DataAccessRight()
		{
			Dictionary<string, object> row = Trans.Select("SELECT * FROM ZZDATA_AUTH WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME).FirstOrDefault();
			ACCESS_AUTH = row == null ? new VContexts() : new VContexts(row);
		}

		public void AccessCondition(Condition condition)
		{
			for (int i = 1; i <= 6; i++)
			{
				string code = ACCESS_AUTH.getValue("SECURITY_CODE" + i);
				if (code != "") condition.Equals("ZSECURITY_CODE" + i, code);
			}
		}

		public void UpdateCondition(Condition condition)
		{
			AccessCondition(condition);
		}

		public void DeleteCondition(Condition condition)
		{
			AccessCondition(condition);
		}
	}

	/// <summary>The next number of a prefix, counted in ZZHDKEY inside the caller's transaction.</summary>
	public class ZZHDKeyLib : BLogic
	{
		public string PREFIX_CODE { get; set; }
		public string DT_NO { get; private set; }

		public void Process()
		{
			if (Trans.Execute("UPDATE ZZHDKEY SET LAST_NO = LAST_NO + 1 WHERE PREFIX_CODE = @p0", PREFIX_CODE) == 0)
			{
				Trans.Execute("INSERT INTO ZZHDKEY (PREFIX_CODE, LAST_NO) VALUES (@p0, 1)", PREFIX_CODE);
			}
			DT_NO = Convert.ToInt64(Trans.Scalar("SELECT LAST_NO FROM ZZHDKEY WHERE PREFIX_CODE = @p0", PREFIX_CODE)).ToString("D6");
		}
	}

	/// <summary>Loads a stored query (ZZSQL) into oZZQLite.</summary>
	public class ZZSQLStatement : BLogic
	{
		public string UID_CODE { get; set; }

		/// <summary>Rows at most; 0 for all.</summary>
		public int Restrict { get; set; }

		public ZZQLite oZZQLite = new ZZQLite();

		public void Process(string code)
		{
			oZZQLite.Trans = Trans;
			oZZQLite.Restrict = Restrict;
			oZZQLite.Statement = Convert.ToString(Trans.Scalar("SELECT SQL_TEXT FROM ZZSQL WHERE USQL_CODE = @p0", code));
		}
	}

	/// <summary>
	/// A stored query with where clauses added at run time. Make writes the text; its values go to
	/// the context as parameters, for the QueryRows that runs it.
	/// </summary>
	public class ZZQLite
	{
		private readonly List<string> _Where = new List<string>();
		private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

		public StreamContext Trans { get; set; }
		public int Restrict { get; set; }
		public string Statement { get; set; }
		public string SQLStatement { get; private set; }

		private string Value(object value)
		{
			string name = "@q" + _Values.Count;
			_Values[name] = Convert.ToString(value);
			return name;
		}

		/// <summary>
		/// Mode "": the column contains the value. Mode ZZLOOKUP_ANY_COLUMN: any column of the ';' list
		/// contains it. Nothing for an empty column.
		/// </summary>
		public void AddXWhereClause(string mode, object column, object value)
		{
			string text = Convert.ToString(column);
			List<string> columns = (mode == "ZZLOOKUP_ANY_COLUMN" ? text.Split(';') : new[] { text }).Where(c => c != "").ToList();
			if (columns.Count == 0) return;
			string name = Value(value);
			_Where.Add("(" + string.Join(" OR ", columns.Select(c => StreamContext.Quote(c) + " LIKE '%' || " + name + " || '%'")) + ")");
		}

		/// <summary>The column equals the value; nothing for an empty value.</summary>
		public void AddSimpleWhereClause(string table, string column, string value)
		{
			if (value != "") _Where.Add(StreamContext.Quote(table + "." + column) + " = " + Value(value));
		}

		public void Make()
		{
			int order = Statement.IndexOf(" ORDER BY ", StringComparison.OrdinalIgnoreCase);
			string head = order < 0 ? Statement : Statement.Substring(0, order);
			SQLStatement = head + (_Where.Count > 0 ? " WHERE " + string.Join(" AND ", _Where) : "")
				+ (order < 0 ? "" : Statement.Substring(order)) + (Restrict > 0 ? " LIMIT " + Restrict : "");
			Trans.Parameters = new Dictionary<string, object>(_Values);
		}

		/// <summary>The columns of the select list: table.column, with an optional AS name.</summary>
		public List<AttributeMapping> AttributeMappings
		{
			get
			{
				int from = Statement.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
				return Statement.Substring(7, from - 7).Split(',').Select(item =>
				{
					string[] named = item.Trim().Split(new[] { " AS ", " as " }, StringSplitOptions.None);
					string[] parts = named[0].Split('.');
					string column = parts[parts.Length - 1];
					return new AttributeMapping { TableName = parts.Length > 1 ? parts[0] : "", ColumnName = column, Name = named.Length > 1 ? named[1] : column };
				}).ToList();
			}
		}
	}

	public class ZZCOLUMN : BLogic
	{
		public bool PK_COLUMN_BIT { get; private set; }

		/// <summary>Reads whether the column is part of the table's primary key.</summary>
		public void getDefault(string table, string column)
		{
			PK_COLUMN_BIT = table != "" && Trans.PrimaryKeys(table).Contains(column);
		}
	}
}
