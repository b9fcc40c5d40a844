// Stands in for the SQLite-for-Unity plug-in's SqliteDatabase, handing on to Microsoft.Data.Sqlite.
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;

/// <summary>
/// One database file "&lt;directory&gt;/&lt;dbName&gt;" (directory defaults to
/// Application.persistentDataPath). As the plug-in does, a missing file is first copied from a
/// same-named file under Application.streamingAssetsPath when one exists (that copy carries the
/// tables); otherwise SQLite creates an empty file. Each call opens and closes its own
/// connection, so the folder can be deleted between calls. SQL given by the game runs as written;
/// new SQL passes its values through the overloads taking parameters ("@name" -> value).
/// </summary>
public class SqliteDatabase
{
	private readonly string mPath;

	public SqliteDatabase(string dbName, string directory = null)
	{
		if (string.IsNullOrEmpty(directory))
		{
			directory = UnityEngine.Application.persistentDataPath;
		}
		mPath = Path.Combine(directory, dbName);
		if (!File.Exists(mPath))
		{
			string template = Path.Combine(UnityEngine.Application.streamingAssetsPath ?? string.Empty, dbName);
			if (File.Exists(template))
			{
				Directory.CreateDirectory(directory);
				File.Copy(template, mPath);
			}
		}
	}

	public string DatabasePath
	{
		get { return mPath; }
	}

	public void ExecuteNonQuery(string query)
	{
		ExecuteNonQuery(query, null);
	}

	public void ExecuteNonQuery(string query, IDictionary<string, object> parameters)
	{
		using (SqliteConnection conn = Open())
		using (SqliteCommand cmd = Command(conn, query, parameters))
		{
			cmd.ExecuteNonQuery();
		}
	}

	/// <summary>Rows of the result; every column is typed object (long, double, string, byte[] or DBNull).</summary>
	public DataTable ExecuteQuery(string query)
	{
		return ExecuteQuery(query, null);
	}

	public DataTable ExecuteQuery(string query, IDictionary<string, object> parameters)
	{
		DataTable table = new DataTable();
		using (SqliteConnection conn = Open())
		using (SqliteCommand cmd = Command(conn, query, parameters))
		using (SqliteDataReader reader = cmd.ExecuteReader())
		{
			for (int i = 0; i < reader.FieldCount; i++)
			{
				string name = reader.GetName(i);
				while (table.Columns.Contains(name))
				{
					name += "_";
				}
				table.Columns.Add(name, typeof(object));
			}
			object[] values = new object[reader.FieldCount];
			while (reader.Read())
			{
				reader.GetValues(values);
				table.Rows.Add(values);
			}
		}
		return table;
	}

	private SqliteConnection Open()
	{
		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = mPath;
		builder.Pooling = false;
		SqliteConnection conn = new SqliteConnection(builder.ToString());
		conn.Open();
		return conn;
	}

	private static SqliteCommand Command(SqliteConnection conn, string query, IDictionary<string, object> parameters)
	{
		SqliteCommand cmd = conn.CreateCommand();
		cmd.CommandText = query;
		if (parameters != null)
		{
			foreach (KeyValuePair<string, object> p in parameters)
			{
				cmd.Parameters.AddWithValue(p.Key, p.Value ?? System.DBNull.Value);
			}
		}
		return cmd;
	}
}
