// Stand-in for the data layer of the maker's library DRARARO_Utils, which can't be had: it works on PostgreSQL through Npgsql.
using System;
using System.Data;
using System.Linq;

namespace DRARARO_Utils.DBAccess
{
    /// <summary>
    /// Загрузка данных задания в DataSet Main и запись его изменений в БД.
    /// </summary>
    public class MainDBHelper
    {
        public MainDBHelper(Main ds)
        {
            DS = ds;
        }

        public Main DS { get; }

        /// <summary>
        /// Справочники: термины классификатора и геологические индексы.
        /// </summary>
        public void FillClassifiers()
        {
            DBEngine.Fill(DS.CLASSIFIER_TERM, "select * from main.classifier_term");
            DBEngine.Fill(DS.GEO_INDEX, "select * from main.geo_index");
        }

        /// <summary>
        /// Результат задания.
        /// </summary>
        public void ExportAddOrderResult(int orId)
        {
            DBEngine.Fill(DS.ORDER_RESULT, "select or_id, order_id from main.order_result where or_id = @p0", orId);
        }

        /// <summary>
        /// Звенья цепочек (профилей) результата задания.
        /// </summary>
        public void FillRecordsetForOrderResult(int orId)
        {
            DBEngine.Fill(DS.BOREHOLL_CHAIN_LINK, "select l.* from main.boreholl_chain_link l" +
                " join main.boreholl_chain c on c.bc_id = l.bc_id where c.or_id = @p0", orId);
        }

        /// <summary>
        /// ИГЭ задания с их описаниями грунта.
        /// </summary>
        public void AppendOrderToDatset(int orderId)
        {
            DBEngine.Fill(DS.SOIL_DESCRIPTION, "select sd.* from main.soil_description sd" +
                " join main.geotech_body gb on gb.sd_id = sd.sd_id where gb.order_id = @p0", orderId);
            DBEngine.Fill(DS.GEOTECH_BODY, "select * from main.geotech_body where order_id = @p0", orderId);
        }

        /// <summary>
        /// Скважина в результате задания: её строка, связь с результатом, слои и их описания грунта.
        /// </summary>
        public void AppendBorehollToDatasetEx(int bhId, int orId)
        {
            const string strata = " from main.boreholl_stratum s join main.order_result_boreholl o on o.osb_id = s.osb_id" +
                " where o.bh_id = @p0 and o.or_id = @p1";
            DBEngine.Fill(DS.BOREHOLL, "select * from main.boreholl where bh_id = @p0", bhId);
            DBEngine.Fill(DS.ORDER_RESULT_BOREHOLL, "select * from main.order_result_boreholl where bh_id = @p0 and or_id = @p1", bhId, orId);
            DBEngine.Fill(DS.SOIL_DESCRIPTION, "select * from main.soil_description where sd_id in (select s.sd_id" + strata + ")", bhId, orId);
            DBEngine.Fill(DS.BOREHOLL_STRATUM, "select s.*" + strata, bhId, orId);
        }

        public int GetNewBorehollID()
        {
            return NewRow(DS.BOREHOLL, "main.boreholl_bh_id_seq");
        }

        public int GetNewSoilDescriptionID()
        {
            return NewRow(DS.SOIL_DESCRIPTION, "main.soil_description_sd_id_seq");
        }

        /// <summary>
        /// Новый слой скважины результата задания, последним номером.
        /// </summary>
        public int GetNewStratumID(string osbId, int sdId)
        {
            int number = DS.BOREHOLL_STRATUM.Select("OSB_ID = " + osbId).Select(r => (int)r["BS_NMB"]).DefaultIfEmpty().Max() + 1;
            return NewRow(DS.BOREHOLL_STRATUM, "main.boreholl_stratum_bs_id_seq", "OSB_ID", int.Parse(osbId), "SD_ID", sdId, "BS_NMB", number);
        }

        /// <summary>
        /// Нумерует слои скважины сверху вниз и пересчитывает абсолютные отметки их подошв от устья.
        /// </summary>
        public void ResequenceStratums(string osbId, double coordZ)
        {
            int number = 0;
            foreach (Main.BOREHOLL_STRATUMRow stratum in DS.BOREHOLL_STRATUM.Select("OSB_ID = " + osbId, "BS_DEPTH"))
            {
                stratum.BS_NMB = ++number;
                stratum["BS_ABS_MARK"] = Math.Round(coordZ - stratum.BS_DEPTH, 2);
            }
        }

        /// <summary>
        /// Записывает в БД все изменения скважин в DataSet; новые ключи-счётчики приходят из БД.
        /// </summary>
        public void SaveBorehollToDB()
        {
            DataTable[] tables = { DS.SOIL_DESCRIPTION, DS.BOREHOLL, DS.ORDER_RESULT_BOREHOLL, DS.BOREHOLL_STRATUM, DS.BOREHOLL_DIRECTIVE };
            using (var connection = DBEngine.Open())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (DataTable table in tables)
                    DBEngine.Save(connection, table);
                transaction.Commit();
            }
            foreach (DataTable table in tables)
                table.AcceptChanges();
        }

        /// <summary>
        /// Удаляет скважину из результата задания со всеми её слоями, директивами и звеньями профилей,
        /// а саму скважину — если других результатов у неё нет.
        /// </summary>
        public void DeleteBoreholl(string orId, int bhId)
        {
            DBEngine.ExecCommand(string.Format(@"
                with s as (delete from main.boreholl_stratum where osb_id in
                    (select osb_id from main.order_result_boreholl where or_id = {0} and bh_id = {1}) returning sd_id)
                delete from main.soil_description where sd_id in (select sd_id from s);
                delete from main.order_result_boreholl where or_id = {0} and bh_id = {1};
                delete from main.boreholl where bh_id = {1} and not exists (select 1 from main.order_result_boreholl where bh_id = {1});",
                int.Parse(orId), bhId));
        }

        int NewRow(DataTable table, string sequence, params object[] values)
        {
            DataRow row = table.NewRow();
            row[0] = Convert.ToInt32(DBEngine.Scalar("select nextval(@p0::regclass)", sequence));
            for (int i = 0; i < values.Length; i += 2)
                row[(string)values[i]] = values[i + 1];
            table.Rows.Add(row);
            return (int)row[0];
        }
    }
}
