// Stand-in for the typed DataSet Main of the maker's library DRARARO_Utils, which can't be had:
// the tables of schema main that ProfileExec touches, with the members it calls.
using System;
using System.Data;
using System.Reflection;

namespace DRARARO_Utils.DBAccess
{
    public class Main : DataSet
    {
        public DataTable CLASSIFIER_TERM { get; } = Keyed(new DataTable("CLASSIFIER_TERM"),
            "CLT_ID", typeof(int), "CL_TYPE", typeof(int), "CLT_NAME", typeof(string), "DIR_NO", typeof(int), "CLT_PATTERNS", typeof(string));
        public DataTable GEO_INDEX { get; } = Keyed(new DataTable("GEO_INDEX"),
            "GI_ID", typeof(int), "GI_CODE", typeof(string), "CLT_ID", typeof(int));
        public ORDER_RESULTDataTable ORDER_RESULT { get; } = new ORDER_RESULTDataTable();
        public SOIL_DESCRIPTIONDataTable SOIL_DESCRIPTION { get; } = new SOIL_DESCRIPTIONDataTable();
        public GEOTECH_BODYDataTable GEOTECH_BODY { get; } = new GEOTECH_BODYDataTable();
        public BOREHOLLDataTable BOREHOLL { get; } = new BOREHOLLDataTable();
        public ORDER_RESULT_BOREHOLLDataTable ORDER_RESULT_BOREHOLL { get; } = new ORDER_RESULT_BOREHOLLDataTable();
        public BOREHOLL_STRATUMDataTable BOREHOLL_STRATUM { get; } = new BOREHOLL_STRATUMDataTable();
        public BOREHOLL_DIRECTIVEDataTable BOREHOLL_DIRECTIVE { get; } = new BOREHOLL_DIRECTIVEDataTable();
        public BOREHOLL_CHAIN_LINKDataTable BOREHOLL_CHAIN_LINK { get; } = new BOREHOLL_CHAIN_LINKDataTable();

        public Main()
        {
            DataSetName = "Main";
            Tables.AddRange(new[] { CLASSIFIER_TERM, GEO_INDEX, ORDER_RESULT, SOIL_DESCRIPTION, GEOTECH_BODY, BOREHOLL,
                ORDER_RESULT_BOREHOLL, BOREHOLL_STRATUM, BOREHOLL_DIRECTIVE, BOREHOLL_CHAIN_LINK });
            Relate(CLASSIFIER_TERM, "CLT_ID", GEO_INDEX, "CLT_ID");
            Relate(CLASSIFIER_TERM, "CLT_ID", SOIL_DESCRIPTION, "CLT_ID");
            Relate(CLASSIFIER_TERM, "CLT_ID", SOIL_DESCRIPTION, "CLT_ADJ_ID");
            Relate(CLASSIFIER_TERM, "CLT_ID", BOREHOLL_DIRECTIVE, "CLT_ID");
            Relate(GEO_INDEX, "GI_ID", SOIL_DESCRIPTION, "GI_ID");
            Relate(SOIL_DESCRIPTION, "SD_ID", GEOTECH_BODY, "SD_ID");
            Relate(BOREHOLL, "BH_ID", ORDER_RESULT_BOREHOLL, "BH_ID");
            Relate(ORDER_RESULT_BOREHOLL, "OSB_ID", BOREHOLL_STRATUM, "OSB_ID");
            Relate(ORDER_RESULT_BOREHOLL, "OSB_ID", BOREHOLL_DIRECTIVE, "OSB_ID");
        }

        void Relate(DataTable parent, string key, DataTable child, string column)
        {
            Relations.Add(parent.TableName + "_" + child.TableName + "_" + column, parent.Columns[key], child.Columns[column]);
        }

        /// <summary>
        /// Добавляет столбцы (имя, тип, имя, тип...); первый — ключ.
        /// </summary>
        static T Keyed<T>(T table, params object[] columns) where T : DataTable
        {
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            table.PrimaryKey = new[] { table.Columns[0] };
            return table;
        }

        public abstract class MainTable<TRow> : DataTable where TRow : DataRow
        {
            protected MainTable(string name, params object[] columns) : base(name)
            {
                Keyed(this, columns);
            }

            /// <summary>
            /// Ключ-счётчик новых строк: временные отрицательные значения до записи в БД.
            /// </summary>
            protected void Generated()
            {
                Columns[0].AutoIncrement = true;
                Columns[0].AutoIncrementSeed = -1;
                Columns[0].AutoIncrementStep = -1;
            }

            protected TRow Find(params object[] key) => (TRow)Rows.Find(key);

            protected TRow Add(params object[] values)
            {
                var row = (TRow)NewRow();
                row.ItemArray = values;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType() => typeof(TRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) =>
                (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { builder }, null);
        }

        public abstract class MainRow : DataRow
        {
            protected MainRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// A DBNull column makes this cast throw InvalidCastException, whereas the getters of a
            /// Visual Studio typed row throw StrongTypingException.
            /// </summary>
            protected T Get<T>(string column) => (T)this[column];
        }

        public class ORDER_RESULTDataTable : MainTable<ORDER_RESULTRow>
        {
            public ORDER_RESULTDataTable() : base("ORDER_RESULT", "OR_ID", typeof(int), "ORDER_ID", typeof(int)) { }
            public ORDER_RESULTRow FindByOR_ID(int id) => Find(id);
        }

        public class ORDER_RESULTRow : MainRow
        {
            internal ORDER_RESULTRow(DataRowBuilder builder) : base(builder) { }
            public int OR_ID => Get<int>("OR_ID");
            public int ORDER_ID => Get<int>("ORDER_ID");
        }

        public class SOIL_DESCRIPTIONDataTable : MainTable<SOIL_DESCRIPTIONRow>
        {
            public SOIL_DESCRIPTIONDataTable() : base("SOIL_DESCRIPTION", "SD_ID", typeof(int), "SD_TEXT", typeof(string),
                "GI_ID", typeof(int), "CLT_ID", typeof(int), "CLT_ADJ_ID", typeof(int),
                "SD_COLOR_R", typeof(int), "SD_COLOR_G", typeof(int), "SD_COLOR_B", typeof(int)) { }
            public SOIL_DESCRIPTIONRow FindBySD_ID(int id) => Find(id);
        }

        public class SOIL_DESCRIPTIONRow : MainRow
        {
            internal SOIL_DESCRIPTIONRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A null column reads as null here, whereas a Visual Studio typed row throws
            /// StrongTypingException by default.
            /// </summary>
            public string SD_TEXT { get => this["SD_TEXT"] as string; set => this["SD_TEXT"] = value; }
            public int GI_ID { get => Get<int>("GI_ID"); set => this["GI_ID"] = value; }
            public int CLT_ID { get => Get<int>("CLT_ID"); set => this["CLT_ID"] = value; }
            public int CLT_ADJ_ID { get => Get<int>("CLT_ADJ_ID"); set => this["CLT_ADJ_ID"] = value; }
            public int SD_COLOR_R { get => Get<int>("SD_COLOR_R"); set => this["SD_COLOR_R"] = value; }
            public int SD_COLOR_G { get => Get<int>("SD_COLOR_G"); set => this["SD_COLOR_G"] = value; }
            public int SD_COLOR_B { get => Get<int>("SD_COLOR_B"); set => this["SD_COLOR_B"] = value; }
            public bool IsGI_IDNull() => IsNull("GI_ID");
            public bool IsCLT_IDNull() => IsNull("CLT_ID");
            public bool IsCLT_ADJ_IDNull() => IsNull("CLT_ADJ_ID");
            public bool IsSD_COLOR_RNull() => IsNull("SD_COLOR_R");
        }

        public class GEOTECH_BODYDataTable : MainTable<GEOTECH_BODYRow>
        {
            public GEOTECH_BODYDataTable() : base("GEOTECH_BODY", "GB_ID", typeof(int), "ORDER_ID", typeof(int),
                "GB_NAME", typeof(string), "SD_ID", typeof(int)) { }
            public GEOTECH_BODYRow FindByGB_ID(int id) => Find(id);
        }

        public class GEOTECH_BODYRow : MainRow
        {
            internal GEOTECH_BODYRow(DataRowBuilder builder) : base(builder) { }
            public SOIL_DESCRIPTIONRow SOIL_DESCRIPTIONRow => (SOIL_DESCRIPTIONRow)GetParentRow("SOIL_DESCRIPTION_GEOTECH_BODY_SD_ID");
        }

        public class BOREHOLLDataTable : MainTable<BOREHOLLRow>
        {
            public BOREHOLLDataTable() : base("BOREHOLL", "BH_ID", typeof(int), "BH_NAME", typeof(string), "BH_NUM_FIELD", typeof(string),
                "BH_DATE_BORE", typeof(DateTime), "BH_COORD_X", typeof(double), "BH_COORD_Y", typeof(double), "BH_COORD_Z", typeof(double),
                "BH_DEPTH", typeof(double), "BH_KIND", typeof(byte), "BH_TYPE", typeof(byte), "STATUS", typeof(string),
                "BH_NOTE", typeof(string), "PL_ID", typeof(int)) { }
            public BOREHOLLRow FindByBH_ID(int id) => Find(id);
        }

        public class BOREHOLLRow : MainRow
        {
            internal BOREHOLLRow(DataRowBuilder builder) : base(builder) { }
            public int BH_ID => Get<int>("BH_ID");
            public string BH_NAME { get => this["BH_NAME"] as string; set => this["BH_NAME"] = value; }
            public string BH_NUM_FIELD { get => this["BH_NUM_FIELD"] as string; set => this["BH_NUM_FIELD"] = value; }
            public DateTime BH_DATE_BORE { get => Get<DateTime>("BH_DATE_BORE"); set => this["BH_DATE_BORE"] = value; }
            public double BH_COORD_X { get => Get<double>("BH_COORD_X"); set => this["BH_COORD_X"] = value; }
            public double BH_COORD_Y { get => Get<double>("BH_COORD_Y"); set => this["BH_COORD_Y"] = value; }
            public double BH_COORD_Z { get => Get<double>("BH_COORD_Z"); set => this["BH_COORD_Z"] = value; }
            public double BH_DEPTH { get => Get<double>("BH_DEPTH"); set => this["BH_DEPTH"] = value; }
            public byte BH_KIND { get => Get<byte>("BH_KIND"); set => this["BH_KIND"] = value; }
            public byte BH_TYPE { get => Get<byte>("BH_TYPE"); set => this["BH_TYPE"] = value; }
            public string STATUS { get => this["STATUS"] as string; set => this["STATUS"] = value; }
            public string BH_NOTE { get => this["BH_NOTE"] as string; set => this["BH_NOTE"] = value; }
            public int PL_ID { get => Get<int>("PL_ID"); set => this["PL_ID"] = value; }
            public ORDER_RESULT_BOREHOLLRow[] GetORDER_RESULT_BOREHOLLRows() =>
                (ORDER_RESULT_BOREHOLLRow[])GetChildRows("BOREHOLL_ORDER_RESULT_BOREHOLL_BH_ID");
        }

        public class ORDER_RESULT_BOREHOLLDataTable : MainTable<ORDER_RESULT_BOREHOLLRow>
        {
            public ORDER_RESULT_BOREHOLLDataTable() : base("ORDER_RESULT_BOREHOLL", "OSB_ID", typeof(int), "OR_ID", typeof(int),
                "BH_ID", typeof(int), "OSB_OWN", typeof(bool)) { Generated(); }
            public ORDER_RESULT_BOREHOLLRow AddORDER_RESULT_BOREHOLLRow(ORDER_RESULTRow result, BOREHOLLRow boreholl, bool own) =>
                Add(null, result.OR_ID, boreholl.BH_ID, own);
        }

        public class ORDER_RESULT_BOREHOLLRow : MainRow
        {
            internal ORDER_RESULT_BOREHOLLRow(DataRowBuilder builder) : base(builder) { }
            public int OSB_ID => Get<int>("OSB_ID");
        }

        public class BOREHOLL_STRATUMDataTable : MainTable<BOREHOLL_STRATUMRow>
        {
            public BOREHOLL_STRATUMDataTable() : base("BOREHOLL_STRATUM", "BS_ID", typeof(int), "OSB_ID", typeof(int), "SD_ID", typeof(int),
                "GB_ID", typeof(int), "BS_NMB", typeof(int), "BS_DEPTH", typeof(double), "BS_THICKNESS", typeof(double),
                "BS_MARK", typeof(double), "BS_ABS_MARK", typeof(double)) { }
            public BOREHOLL_STRATUMRow FindByBS_ID(int id) => Find(id);
        }

        public class BOREHOLL_STRATUMRow : MainRow
        {
            internal BOREHOLL_STRATUMRow(DataRowBuilder builder) : base(builder) { }
            public int BS_ID => Get<int>("BS_ID");
            public int OSB_ID { get => Get<int>("OSB_ID"); set => this["OSB_ID"] = value; }
            public int SD_ID => Get<int>("SD_ID");
            public int GB_ID { get => Get<int>("GB_ID"); set => this["GB_ID"] = value; }
            public int BS_NMB { get => Get<int>("BS_NMB"); set => this["BS_NMB"] = value; }
            public double BS_DEPTH { get => Get<double>("BS_DEPTH"); set => this["BS_DEPTH"] = value; }
            public double BS_THICKNESS { get => Get<double>("BS_THICKNESS"); set => this["BS_THICKNESS"] = value; }
            public double BS_MARK { get => Get<double>("BS_MARK"); set => this["BS_MARK"] = value; }
            public bool IsGB_IDNull() => IsNull("GB_ID");
        }

        public class BOREHOLL_DIRECTIVEDataTable : MainTable<DataRow>
        {
            public BOREHOLL_DIRECTIVEDataTable() : base("BOREHOLL_DIRECTIVE", "BD_ID", typeof(int), "OSB_ID", typeof(int), "CLT_ID", typeof(int),
                "BD_TOP", typeof(double), "BD_BOTTOM", typeof(double), "BD_ACTIVE", typeof(bool), "BD_DELETED", typeof(bool),
                "BD_TEXT", typeof(string)) { Generated(); }
            public DataRow AddBOREHOLL_DIRECTIVERow(ORDER_RESULT_BOREHOLLRow result, int directiveType, double top, double bottom,
                bool active, bool deleted, string text) =>
                Add(null, result.OSB_ID, directiveType, top, bottom, active, deleted, text);
        }

        public class BOREHOLL_CHAIN_LINKDataTable : MainTable<BOREHOLL_CHAIN_LINKRow>
        {
            public BOREHOLL_CHAIN_LINKDataTable() : base("BOREHOLL_CHAIN_LINK", "BC_ID", typeof(int), "OSB_ID", typeof(int), "BCL_NMB", typeof(int))
            {
                PrimaryKey = new[] { Columns["BC_ID"], Columns["OSB_ID"] };
            }
            public BOREHOLL_CHAIN_LINKRow NewBOREHOLL_CHAIN_LINKRow() => (BOREHOLL_CHAIN_LINKRow)NewRow();
            public void AddBOREHOLL_CHAIN_LINKRow(BOREHOLL_CHAIN_LINKRow row) => Rows.Add(row);
            public BOREHOLL_CHAIN_LINKRow FindByBC_IDOSB_ID(int chainId, int resultBorehollId) => Find(chainId, resultBorehollId);
        }

        public class BOREHOLL_CHAIN_LINKRow : MainRow
        {
            internal BOREHOLL_CHAIN_LINKRow(DataRowBuilder builder) : base(builder) { }
            public int BC_ID { get => Get<int>("BC_ID"); set => this["BC_ID"] = value; }
            public int OSB_ID { get => Get<int>("OSB_ID"); set => this["OSB_ID"] = value; }
            public int BCL_NMB { get => Get<int>("BCL_NMB"); set => this["BCL_NMB"] = value; }
        }
    }
}
