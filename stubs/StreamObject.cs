// Stand-in for the framework's data layer (Dot.StreamObject), written for this screen from its
// callers: entities mapped by [AttributeMapping], criteria and plain queries on SQLite through
// Mono.Data.Sqlite, in the file <DataDirectory>/<DbName>.db.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
	[AttributeUsage(AttributeTargets.Property)]
	public class AttributeMapping : Attribute
	{
		public string TableName { get; set; }
		public string ColumnName { get; set; }
		public string Name { get; set; }
	}

	public class EntityObject
	{
		public bool Verified { get; set; }
	}

	public static class Util
	{
		/// <summary>True for null, a blank string or a number equal to 0.</summary>
		public static bool IsNullOrEmpty(object value)
		{
			if (value == null || value is DBNull) return true;
			if (value is string) return ((string)value).Trim() == "";
			if (value is decimal || value is int || value is long || value is double) return Convert.ToDecimal(value) == 0;
			return false;
		}
	}

	/// <summary>
	/// Terms of a where clause. Its own terms are ANDed; its non-empty children are ORed as one term.
	/// </summary>
	public class Condition
	{
		private readonly List<string> _Terms = new List<string>();
		private readonly List<Condition> _Children = new List<Condition>();
		private readonly Dictionary<string, object> _Values;

		internal Condition(Dictionary<string, object> values)
		{
			_Values = values;
		}

		private void Term(string format, string column, object value)
		{
			string name = "@p" + _Values.Count;
			_Values[name] = value;
			_Terms.Add(string.Format(format, StreamContext.Quote(column), name));
		}

		public void Equals(string column, object value) { Term("{0} = {1}", column, value); }
		public void GreaterThan(string column, object value) { Term("{0} > {1}", column, value); }
		public void LessThan(string column, object value) { Term("{0} < {1}", column, value); }

		/// <summary>The column contains the value; nothing for an empty column.</summary>
		public void Expression(string column, object value)
		{
			if (column != "") Term("{0} LIKE '%' || {1} || '%'", column, value);
		}

		public Condition NewCondition()
		{
			Condition child = new Condition(_Values);
			_Children.Add(child);
			return child;
		}

		internal string ToSql()
		{
			List<string> terms = _Terms.Select(t => "(" + t + ")").ToList();
			List<string> children = _Children.Select(c => c.ToSql()).Where(s => s != "").ToList();
			if (children.Count > 0) terms.Add("(" + string.Join(" OR ", children) + ")");
			return string.Join(" AND ", terms);
		}
	}

	public class CriteriaRetrieve
	{
		internal readonly Type EntityType;
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		private readonly List<string> _Order = new List<string>();
		private Condition _Condition;

		public CriteriaRetrieve(Type entityType)
		{
			EntityType = entityType;
		}

		/// <summary>Rows read at most; 0 reads all.</summary>
		public int Top { get; set; }

		public Condition NewCondition()
		{
			return _Condition = new Condition(Values);
		}

		public void OrderBy(string column, bool ascending)
		{
			_Order.Add(StreamContext.Quote(column) + (ascending ? " ASC" : " DESC"));
		}

		internal string Where
		{
			get
			{
				string where = _Condition == null ? "" : _Condition.ToSql();
				return where == "" ? "" : " WHERE " + where;
			}
		}

		internal string Tail
		{
			get { return (_Order.Count > 0 ? " ORDER BY " + string.Join(", ", _Order) : "") + (Top > 0 ? " LIMIT " + Top : ""); }
		}
	}

	/// <summary>
	/// A database context. A writable one holds one transaction until Commit, RollBack or Close;
	/// any other runs each command on a connection of its own.
	/// </summary>
	public class StreamContext
	{
		private readonly string _DbName;
		private readonly Dictionary<string, List<string>> _Keys = new Dictionary<string, List<string>>();
		private SqliteConnection _Connection;
		private SqliteTransaction _Transaction;

		/// <summary>Values of the next QueryRows, set by the statement that made its text.</summary>
		public Dictionary<string, object> Parameters = new Dictionary<string, object>();

		public StreamContext(string dbName)
		{
			_DbName = dbName;
		}

		public bool Writeable { get; set; }

		public static string Quote(string name)
		{
			return string.Join(".", name.Split('.').Select(part => "\"" + part.Trim().Replace("\"", "\"\"") + "\""));
		}

		private SqliteConnection Open()
		{
			string folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? "";
			SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(folder, _DbName + ".db"));
			connection.Open();
			return connection;
		}

		private T Run<T>(string sql, IDictionary<string, object> values, Func<SqliteCommand, T> work)
		{
			SqliteConnection connection = Writeable ? (_Connection = _Connection ?? Open()) : Open();
			try
			{
				if (Writeable && _Transaction == null) _Transaction = connection.BeginTransaction();
				using (SqliteCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					command.Transaction = Writeable ? _Transaction : null;
					foreach (KeyValuePair<string, object> value in values) command.Parameters.AddWithValue(value.Key, value.Value ?? DBNull.Value);
					return work(command);
				}
			}
			finally
			{
				if (!Writeable) connection.Dispose();
			}
		}

		internal List<object[]> Read(string sql, IDictionary<string, object> values, List<string> names)
		{
			return Run(sql, values, command =>
			{
				List<object[]> rows = new List<object[]>();
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++) names.Add(reader.GetName(i));
					while (reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						reader.GetValues(row);
						rows.Add(row);
					}
				}
				return rows;
			});
		}

		private static Dictionary<string, object> Numbered(object[] values)
		{
			Dictionary<string, object> named = new Dictionary<string, object>();
			for (int i = 0; i < values.Length; i++) named["@p" + i] = values[i];
			return named;
		}

		/// <summary>Rows of a query whose values are @p0, @p1, ... in order; DBNull reads as null.</summary>
		public List<Dictionary<string, object>> Select(string sql, params object[] values)
		{
			List<string> names = new List<string>();
			return Read(sql, Numbered(values), names)
				.Select(row => names.Select((name, i) => new { name, value = row[i] is DBNull ? null : row[i] }).ToDictionary(c => c.name, c => c.value))
				.ToList();
		}

		public object Scalar(string sql, params object[] values)
		{
			Dictionary<string, object> row = Select(sql, values).FirstOrDefault();
			return row == null ? null : row.Values.First();
		}

		public int Execute(string sql, params object[] values)
		{
			return Run(sql, Numbered(values), command => command.ExecuteNonQuery());
		}

		public void Commit()
		{
			if (_Transaction != null) _Transaction.Commit();
			_Transaction = null;
		}

		public void RollBack()
		{
			if (_Transaction != null) _Transaction.Rollback();
			_Transaction = null;
		}

		public void Close()
		{
			RollBack();
			if (_Connection != null) _Connection.Dispose();
			_Connection = null;
		}

		/// <summary>The primary key columns of a table, from the database schema.</summary>
		public List<string> PrimaryKeys(string table)
		{
			if (!_Keys.ContainsKey(table))
			{
				_Keys[table] = Select("PRAGMA table_info(" + Quote(table) + ")")
					.Where(column => Convert.ToInt64(column["pk"]) > 0).Select(column => (string)column["name"]).ToList();
			}
			return _Keys[table];
		}

		private static List<PropertyInfo> Mapped(Type type)
		{
			return type.GetProperties().Where(p => p.GetCustomAttribute<AttributeMapping>() != null).ToList();
		}

		private static string Column(PropertyInfo property)
		{
			return property.GetCustomAttribute<AttributeMapping>().ColumnName;
		}

		private static string Table(Type type)
		{
			return Mapped(type).First().GetCustomAttribute<AttributeMapping>().TableName;
		}

		private List<object[]> Rows(CriteriaRetrieve criteria)
		{
			string sql = "SELECT " + string.Join(", ", Mapped(criteria.EntityType).Select(p => Quote(Column(p))))
				+ " FROM " + Quote(Table(criteria.EntityType)) + criteria.Where + criteria.Tail;
			return Read(sql, criteria.Values, new List<string>());
		}

		private static EntityObject Fill(EntityObject entity, object[] row)
		{
			List<PropertyInfo> properties = Mapped(entity.GetType());
			for (int i = 0; i < properties.Count; i++)
			{
				Type type = properties[i].PropertyType;
				object value = row[i] is DBNull ? (type == typeof(string) ? "" : Activator.CreateInstance(type))
					: Convert.ChangeType(row[i], type, CultureInfo.InvariantCulture);
				properties[i].SetValue(entity, value);
			}
			entity.Verified = true;
			return entity;
		}

		public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
		{
			return Rows(criteria).Select(row => (T)Fill((EntityObject)Activator.CreateInstance(criteria.EntityType), row)).ToList();
		}

		/// <summary>The first entity that fits, or null.</summary>
		public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
		{
			return RetrieveEntitys<EntityObject>(criteria).FirstOrDefault();
		}

		private CriteriaRetrieve ByKey(EntityObject entity)
		{
			CriteriaRetrieve criteria = new CriteriaRetrieve(entity.GetType());
			Condition condition = criteria.NewCondition();
			List<string> keys = PrimaryKeys(Table(entity.GetType()));
			foreach (PropertyInfo property in Mapped(entity.GetType()).Where(p => keys.Contains(Column(p))))
			{
				condition.Equals(Column(property), property.GetValue(entity));
			}
			return criteria;
		}

		/// <summary>Reads the entity by its primary key into itself; Verified tells whether it was found.</summary>
		public void RetrieveEntity(EntityObject entity)
		{
			object[] row = Rows(ByKey(entity)).FirstOrDefault();
			entity.Verified = row != null;
			if (row != null) Fill(entity, row);
		}

		/// <summary>Updates a Verified entity by its key, else inserts it.</summary>
		public void SaveChanges(EntityObject entity)
		{
			CriteriaRetrieve criteria = ByKey(entity);
			List<PropertyInfo> properties = Mapped(entity.GetType());
			List<string> names = new List<string>();
			foreach (PropertyInfo property in properties)
			{
				object value = property.GetValue(entity);
				names.Add("@v" + names.Count);
				criteria.Values[names.Last()] = value is DateTime && (DateTime)value == DateTime.MinValue ? null : value;
			}
			string table = Quote(Table(entity.GetType()));
			string sql = entity.Verified
				? "UPDATE " + table + " SET " + string.Join(", ", properties.Select((p, i) => Quote(Column(p)) + " = " + names[i])) + criteria.Where
				: "INSERT INTO " + table + " (" + string.Join(", ", properties.Select(p => Quote(Column(p)))) + ") VALUES (" + string.Join(", ", names) + ")";
			Run(sql, criteria.Values, command => command.ExecuteNonQuery());
			entity.Verified = true;
		}

		public void DeleteEntity(EntityObject entity)
		{
			CriteriaRetrieve criteria = ByKey(entity);
			Run("DELETE FROM " + Quote(Table(entity.GetType())) + criteria.Where, criteria.Values, command => command.ExecuteNonQuery());
		}
	}

	/// <summary>Rows of a plain query, read with the values its context carries.</summary>
	public class QueryRows
	{
		private readonly StreamContext _Trans;
		private List<object[]> _Rows = new List<object[]>();
		private int _Index;

		public QueryRows(StreamContext trans)
		{
			_Trans = trans;
		}

		public string CommandText { get; set; }

		/// <summary>Rows read at most; 0 reads all.</summary>
		public int Top { get; set; }

		public void Open()
		{
			_Rows = _Trans.Read(CommandText, _Trans.Parameters, new List<string>());
			_Trans.Parameters = new Dictionary<string, object>();
			if (Top > 0 && _Rows.Count > Top) _Rows.RemoveRange(Top, _Rows.Count - Top);
			_Index = 0;
		}

		public bool EOF
		{
			get { return _Index >= _Rows.Count; }
		}

		public object this[int column]
		{
			get { return _Rows[_Index][column]; }
		}

		public void MoveNext()
		{
			_Index++;
		}

		public void Close()
		{
			_Rows.Clear();
		}
	}
}
