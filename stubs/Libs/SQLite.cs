// Stand-in for SqlCipher4Unity3D's SQLite connection (no encryption): rows to objects and back over Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SQLite.Attribute
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : System.Attribute { }
}

namespace SqlCipher4Unity3D
{
	public class SQLiteConnection
	{
		internal readonly SqliteConnection Db;

		// The password is ignored: the stand-in's databases are plain SQLite files.
		public SQLiteConnection(string path, string password, bool storeDateTimeAsTicks)
		{
			// storeDateTimeAsTicks is ignored, so DateTime values reach Microsoft.Data.Sqlite as
			// they are, while sqlite-net stores them as tick counts when it is true.
			Db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
			Db.Open();
		}

		public SQLiteCommand CreateCommand(string sql, params object[] args) { return new SQLiteCommand(this, sql, args); }

		public int Insert(object obj)
		{
			PropertyInfo[] cols = Columns(obj.GetType());
			string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", Quote(obj.GetType().Name),
				string.Join(",", cols.Select(p => Quote(p.Name))), string.Join(",", cols.Select(p => "?")));
			return Run(sql, cols, obj);
		}

		public int Update(object obj)
		{
			PropertyInfo key = Key(obj.GetType());
			PropertyInfo[] cols = Columns(obj.GetType()).Where(p => p != key).ToArray();
			string sql = string.Format("UPDATE {0} SET {1} WHERE {2} = ?", Quote(obj.GetType().Name),
				string.Join(",", cols.Select(p => Quote(p.Name) + " = ?")), Quote(key.Name));
			return Run(sql, cols.Append(key), obj);
		}

		public int Delete(object obj)
		{
			PropertyInfo key = Key(obj.GetType());
			return Run(string.Format("DELETE FROM {0} WHERE {1} = ?", Quote(obj.GetType().Name), Quote(key.Name)), new[] { key }, obj);
		}

		int Run(string sql, IEnumerable<PropertyInfo> props, object obj)
		{
			return CreateCommand(sql, props.Select(p => p.GetValue(obj)).ToArray()).ExecuteNonQuery();
		}

		static PropertyInfo[] Columns(Type t)
		{
			// Every public property with both a getter and a setter is a column, and the table
			// name is the class name, while sqlite-net also honours its Table, Column and Ignore
			// attributes.
			return t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null).ToArray();
		}

		static PropertyInfo Key(Type t)
		{
			return Columns(t).First(p => p.IsDefined(typeof(SQLite.Attribute.PrimaryKeyAttribute)));
		}

		static string Quote(string name) { return "\"" + name.Replace("\"", "\"\"") + "\""; }
	}

	public class SQLiteCommand
	{
		readonly SQLiteConnection conn;
		readonly string sql;
		readonly object[] args;

		internal SQLiteCommand(SQLiteConnection conn, string sql, object[] args) { this.conn = conn; this.sql = sql; this.args = args ?? new object[0]; }

		public List<T> ExecuteQuery<T>() where T : new() { return ExecuteDeferredQuery<T>().ToList(); }

		public IEnumerable<T> ExecuteDeferredQuery<T>() where T : new()
		{
			using (SqliteCommand cmd = Make())
			using (SqliteDataReader r = cmd.ExecuteReader())
				while (r.Read())
				{
					var row = new T();
					for (int i = 0; i < r.FieldCount; i++)
					{
						PropertyInfo p = typeof(T).GetProperty(r.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
						if (p == null || p.GetSetMethod() == null) continue;
						object v = r.IsDBNull(i) ? null : r.GetValue(i);
						p.SetValue(row, v == null ? null : p.PropertyType == typeof(string) ? Convert.ToString(v, CultureInfo.InvariantCulture)
							: Convert.ChangeType(v, p.PropertyType, CultureInfo.InvariantCulture));
					}
					yield return row;
				}
		}

		internal int ExecuteNonQuery()
		{
			using (SqliteCommand cmd = Make()) return cmd.ExecuteNonQuery();
		}

		SqliteCommand Make()
		{
			string[] parts = sql.Split('?');
			SqliteCommand cmd = conn.Db.CreateCommand();
			cmd.CommandText = parts[0];
			for (int i = 1; i < parts.Length; i++) cmd.CommandText += "@p" + (i - 1) + parts[i];
			for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
			return cmd;
		}
	}
}
