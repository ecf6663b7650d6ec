// Stand-in for the data layer of the maker's library DRARARO_Utils, which can't be had: it works on PostgreSQL through Npgsql.
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Npgsql;

namespace DRARARO_Utils.DBAccess
{
    public static class DBEngine
    {
        /// <summary>
        /// Строка подключения к БД, из настройки connectionStrings/Main приложения.
        /// </summary>
        public static string connectionString = ConfigurationManager.ConnectionStrings["Main"]?.ConnectionString;

        public static int ExecCommand(string sql)
        {
            using (var connection = Open())
            using (var command = new NpgsqlCommand(sql, connection))
                return command.ExecuteNonQuery();
        }

        internal static NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] args)
        {
            var command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("p" + i, args[i]);
            return command;
        }

        /// <summary>
        /// Заполняет таблицу результатом запроса с параметрами @p0, @p1...
        /// </summary>
        internal static void Fill(DataTable table, string sql, params object[] args)
        {
            using (var connection = Open())
            using (var adapter = new NpgsqlDataAdapter(Command(connection, sql, args)))
                adapter.Fill(table);
        }

        internal static object Scalar(string sql, params object[] args)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
                return command.ExecuteScalar();
        }

        /// <summary>
        /// Записывает в таблицу main.{имя} добавленные и изменённые строки; ключ-счётчик новой строки берётся из БД.
        /// </summary>
        internal static int Save(NpgsqlConnection connection, DataTable table)
        {
            DataRow[] rows = table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            DataColumn[] key = table.PrimaryKey;
            foreach (DataRow row in rows)
            {
                bool added = row.RowState == DataRowState.Added;
                bool generated = added && key.Length == 1 && key[0].AutoIncrement;
                List<DataColumn> columns = table.Columns.Cast<DataColumn>()
                    .Where(c => added ? !(generated && c == key[0]) : !key.Contains(c)).ToList();
                var command = new NpgsqlCommand { Connection = connection };
                string Parameter(object value)
                {
                    return "@" + command.Parameters.AddWithValue("p" + command.Parameters.Count, value).ParameterName;
                }
                command.CommandText = added
                    ? string.Format("insert into main.{0} ({1}) values ({2}){3}", table.TableName,
                        string.Join(", ", columns.Select(c => c.ColumnName)), string.Join(", ", columns.Select(c => Parameter(row[c]))),
                        generated ? " returning " + key[0].ColumnName : "")
                    : string.Format("update main.{0} set {1} where {2}", table.TableName,
                        string.Join(", ", columns.Select(c => c.ColumnName + " = " + Parameter(row[c]))),
                        string.Join(" and ", key.Select(c => c.ColumnName + " = " + Parameter(row[c, DataRowVersion.Original]))));
                using (command)
                {
                    object id = command.ExecuteScalar();
                    if (generated)
                        row[key[0]] = id;
                }
            }
            return rows.Length;
        }
    }

    public static class DbQueries
    {
        /// <summary>
        /// ИГЭ (геотехнические тела) с цветом описания грунта, терминами классификатора и геологическим индексом.
        /// </summary>
        public static DataTable GetGeotechList(List<int> ids)
        {
            var table = new DataTable();
            DBEngine.Fill(table, @"select gb.gb_id, gb.gb_name, gi.gi_code,
                    sd.sd_color_r || ',' || sd.sd_color_g || ',' || sd.sd_color_b as sd_color,
                    sd.clt_id, sd.clt_adj_id, gi.clt_id as geo_clt_id
                from main.geotech_body gb
                left join main.soil_description sd on sd.sd_id = gb.sd_id
                left join main.geo_index gi on gi.gi_id = sd.gi_id
                where gb.gb_id = any(@p0)", ids.ToArray());
            return table;
        }
    }
}

namespace DRARARO_Utils.DBAccess.MainTableAdapters
{
    public class BOREHOLL_CHAIN_LINKTableAdapter
    {
        public NpgsqlConnection Connection { get; } = new NpgsqlConnection();

        /// <summary>
        /// Unlike a Visual Studio generated TableAdapter, whose Update also deletes rows marked
        /// Deleted and opens Connection only when it is closed, this stub writes only added and
        /// modified rows through DBEngine.Save and calls Open unconditionally. The AcceptChanges
        /// that follows therefore drops Deleted rows from the table without removing them from the
        /// database.
        /// </summary>
        public int Update(Main.BOREHOLL_CHAIN_LINKDataTable table)
        {
            Connection.Open();
            try
            {
                int count = DBEngine.Save(Connection, table);
                table.AcceptChanges();
                return count;
            }
            finally
            {
                Connection.Close();
            }
        }
    }
}
