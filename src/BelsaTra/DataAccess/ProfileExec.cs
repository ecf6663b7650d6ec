using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BelsaTra.GeoEntities;
using DRARARO_Utils.DBAccess;
using DRARARO_Utils.DBAccess.MainTableAdapters;
using DRARARO_Utils;
using DRARARO_ClassifiersCore;

namespace BelsaTra.DataAccess
{
    /// <summary>
    /// Содержит функции, которые выполняют действия с объектами Профиль и Скважина 
    /// с целью синхронизации с БД.
    /// </summary>
    public static class ProfileExec
    {
        /// <summary>
        /// Сохранение профиля в БД.
        /// </summary>
        public static void Save(object sender, EventArgs args)
        {
            // A sender that is not a Profile becomes null here, and the null check in
            // CheckProfileSaveAbility then throws instead of returning false.
            Save(sender as Profile);
        }

        /// <summary>
        /// Сохранение профиля в БД.
        /// </summary>
        /// <param name="cProfile"></param>
        public static void Save(Profile cProfile)
        {
            // проверим на возможность сохранения
            if (!CheckProfileSaveAbility(cProfile))
                return;
 
            // Boreholes and layers are saved first because SaveBoreholls writes the new database
            // ids back into these objects. Only then does CreateXml run and the XML get stored.
            SaveBoreholls(cProfile);
            cProfile.CreateXml();
            SaveOnlyProfile(cProfile);
        }

        private static void SaveOnlyProfile(Profile cProfile)
        {
            // Single quotes are doubled so the XML stays inside the SQL string literal. A null
            // BcXml is stored as an empty string.
            string strsql = string.Format("update Main.BOREHOLL_CHAIN set BC_XML = '{0}' where BC_ID={1}",
                (cProfile.BcXml ?? string.Empty).Replace("'", "''"), cProfile.Id);

            DBEngine.ExecCommand(strsql);
        }

        private static void SaveBoreholls(Profile cProfile)
        {
            // A fresh DataSet is built on every save and filled with the order result and its
            // whole order before any rows are touched.
            MainDBHelper DbHelper = new MainDBHelper(new Main());
            //заполним все куски DataSet нужными данными
            DbHelper.FillClassifiers();

            //для того чтобы DataSet НЕ ПЫТАЛСЯ проверять целостность связей при вводе данных (для 
            //ускорения записи в память)
            //но данные все равно будут проверены на РС при записи данных в БД и будут согласованы и внешние ключи там заполнятся
            DbHelper.DS.EnforceConstraints = false;
            //заполним DataSet для работы не со всем Заданием а с его конкретным результатом (тот случай 
            //когда выполняютс запросы по нному контрагенту и т.п.)

            DbHelper.ExportAddOrderResult(cProfile.OrId);
            //и заполним данными только для тех Работ (Заданий) какие указаны в Результате (у результата ИЛИ ответа
            //право работы может вообще не совпадать)
            DbHelper.FillRecordsetForOrderResult(cProfile.OrId);
            // Заполним DataSet совсем всеми данными из этого задания
            DbHelper.AppendOrderToDatset(DbHelper.DS.ORDER_RESULT.FindByOR_ID(cProfile.OrId).ORDER_ID);
            //для того чтобы после записи в DataSet всех данных была проверка целостности (можно и не ставить в TRUE потому что 
            //все таки криво совсем не будет т.к. это все таки RecordSet)
            DbHelper.DS.EnforceConstraints = true;
            // пробежимся по скважинам
            foreach (var cHolePair in cProfile.Chains.Where(_pair => _pair.Value.BorehollState == DataRowState.Modified)) // Сохранять только те LINE's, которые ИЗМЕНЕНЫ
            {
                // Only boreholes marked Modified are handled in this loop. This loop has no save
                // call of its own; its rows are in the DataSet when the save after both loops
                // runs.
                Boreholl cBhObj = cHolePair.Value;
                int BH_ID = cBhObj.Id;

                // Запись в DataSet скважины и всех выполняемых работ.
                DbHelper.AppendBorehollToDatasetEx(BH_ID, cProfile.OrId);
                foreach (GeoLayer cLayerObj in cBhObj.Layers)
                {
                    // A layer whose id has no stratum row gets a new row, and its id is replaced
                    // by the new BS_ID.
                    Main.BOREHOLL_STRATUMRow dStratum = GetStratumChanges(DbHelper, cBhObj, cLayerObj);
                    // новый слой получает идентификатор созданной в БД строки
                    if (cLayerObj.Id != dStratum.BS_ID) { cLayerObj.Id = dStratum.BS_ID; }
                }

                // У построенного профиля геологии — вычислим ГЛУБИНУ скважины
                Main.BOREHOLL_STRATUMRow[] drStrat = (Main.BOREHOLL_STRATUMRow[])DbHelper.DS.BOREHOLL_STRATUM.
                    Select("OSB_ID =" + cBhObj.OSB_ID, "BS_DEPTH desc");
                // Rows are sorted by BS_DEPTH descending, so the first row is the deepest layer.
                // With no strata, the depth is left as it was.
                if (drStrat.Length > 0)
                {
                    cBhObj.DepthStr = drStrat[0].BS_DEPTH.ToString();
                    DbHelper.DS.BOREHOLL.FindByBH_ID(BH_ID).BH_DEPTH = drStrat[0].BS_DEPTH;
                }

                // The state is reset so a later save does not process this borehole again.
                cHolePair.Value.BorehollState = DataRowState.Unchanged;
            }

            // The directive classifier is read once for all new boreholes.
            DataTable dtDirType = DRARARO_ClassifiersCore.Utils.GetTermins((int)Consts.CL_Types.DirectiveType); // увидеть директивы
            // пробежимся по вновь созданным скважинам.
            foreach (var cHolePair in cProfile.Chains.Where(_pair => _pair.Value.BorehollState == DataRowState.Added))
            {

                Main.BOREHOLLRow brRow;
                Boreholl cBhObj = cHolePair.Value;
                #region Работа над повесткой объекта

                brRow = GetBorehollChanges(DbHelper, cBhObj, cProfile.OrId);
                
                // OSB_ID must be set before the layers are processed, because new strata are
                // created under Bh.OSB_ID.
                cBhObj.OSB_ID = brRow.GetORDER_RESULT_BOREHOLLRows()[0].OSB_ID;

                #endregion

                #region Слои ИГЭ

                // Keeps each layer with its row so that ids can be copied back after the write. If
                // the same layer object appears twice, Add throws.
                Dictionary<GeoLayer, Main.BOREHOLL_STRATUMRow> stratTable = new Dictionary<GeoLayer, Main.BOREHOLL_STRATUMRow>();

                // пробежимся по грнулогическим элементам
                foreach (GeoLayer cLayerObj in cBhObj.Layers)
                {

                    Main.BOREHOLL_STRATUMRow dStratum = GetStratumChanges(DbHelper, cBhObj, cLayerObj);
                    //dStratum не может быть NULL
                    stratTable.Add(cLayerObj, dStratum);

                }
                // после записи всех грунтов в слои существующего Профиля (принимается что новым можно 
                //присвоить только последние номера, т.к. они не существуют в БД)
                DbHelper.ResequenceStratums(cBhObj.OSB_ID.ToString(), cBhObj.CoordZ);
            

                #endregion

                // Глубина: высота зем.в начале скважины – вниз максимая глубина
                Main.BOREHOLL_STRATUMRow[] drStrat = (Main.BOREHOLL_STRATUMRow[])DbHelper.DS.BOREHOLL_STRATUM.
                    Select("OSB_ID =" + cBhObj.OSB_ID, "BS_DEPTH desc");
                if (drStrat.Length > 0)
                {
                    cBhObj.DepthStr = drStrat[0].BS_DEPTH.ToString();
                    brRow.BH_DEPTH = drStrat[0].BS_DEPTH;
                }

                // Установить ДИРЕКТИВЫ
                var directives = cBhObj.GetDirectives();
                foreach (IHoleDirective item in directives)
                {
                    // Directives whose number is not in the classifier are skipped without notice.
                    if (dtDirType.Select("dir_no=" + item.DirectiveNumber).Length != 0)
                    {
                        DbHelper.DS.BOREHOLL_DIRECTIVE.AddBOREHOLL_DIRECTIVERow(brRow.GetORDER_RESULT_BOREHOLLRows()[0],
                            Convert.ToInt32(dtDirType.Select("dir_no=" + item.DirectiveNumber)[0]["CLT_ID"]),
                            item.Top, item.Bottom, true, false, item.DirectiveText);
                    }
                }

                // Each new borehole is written on its own. The ids are read back from the rows
                // after the write, not before.
                DbHelper.SaveBorehollToDB();

                cBhObj.Id = brRow.BH_ID; 
                cBhObj.OSB_ID = brRow.GetORDER_RESULT_BOREHOLLRows()[0].OSB_ID;
                foreach (KeyValuePair<GeoLayer, Main.BOREHOLL_STRATUMRow> pair in stratTable)
                {
                    pair.Key.Id = pair.Value.BS_ID;
                    pair.Key.Number = pair.Value.BS_NMB;
                }

                // Links the profile to the borehole. BCL_NMB is the borehole's key in Chains.
                Main.BOREHOLL_CHAIN_LINKRow lRow = DbHelper.DS.BOREHOLL_CHAIN_LINK.NewBOREHOLL_CHAIN_LINKRow();
                lRow.BC_ID = cProfile.Id;
                lRow.OSB_ID = cBhObj.OSB_ID;
                lRow.BCL_NMB = cHolePair.Key;
                DbHelper.DS.BOREHOLL_CHAIN_LINK.AddBOREHOLL_CHAIN_LINKRow(lRow);
                cHolePair.Value.BorehollState = DataRowState.Unchanged;
            }
            // Writes what is still pending, including the changes from the modified-borehole loop.
            DbHelper.SaveBorehollToDB();
            // Every entry in Chains, including ones marked Deleted, needs a link row in the
            // DataSet here; otherwise the lookup gives null.
            foreach (var cHolePair in cProfile.Chains)
            {
                DbHelper.DS.BOREHOLL_CHAIN_LINK.FindByBC_IDOSB_ID(cProfile.Id, cHolePair.Value.OSB_ID).BCL_NMB = cHolePair.Key;
            }
            // Link rows are written through their own adapter using the main connection string.
            BOREHOLL_CHAIN_LINKTableAdapter linkDA = new BOREHOLL_CHAIN_LINKTableAdapter();
            linkDA.Connection.ConnectionString = DBEngine.connectionString;
            linkDA.Update(DbHelper.DS.BOREHOLL_CHAIN_LINK);

            List<Boreholl> linesForRemove = new List<Boreholl>();
            foreach (var cHolePair in cProfile.Chains.Where(_pair => _pair.Value.BorehollState == DataRowState.Deleted))
            {
                Boreholl cBhObj = cHolePair.Value;
                DbHelper.DeleteBoreholl(cProfile.OrId.ToString(), cBhObj.Id);
                linesForRemove.Add(cBhObj);
            }

            // Holes are removed after the loop so that Chains is not changed while it is being
            // enumerated.
            foreach (Boreholl line in linesForRemove)
                cProfile.RemoveHole(line);
        }

        /// <summary>
        /// Returns the existing borehole row. Otherwise it creates one, tied to the order result,
        /// with kind Visual, type Tube and an instrumental status.
        /// </summary>
        private static Main.BOREHOLLRow GetBorehollChanges(MainDBHelper DbHelper, Boreholl BhObj, int OR_ID)
        {
            Main.BOREHOLLRow brRow = DbHelper.DS.BOREHOLL.FindByBH_ID(BhObj.Id);
            if (brRow == null)
            {
                brRow = DbHelper.DS.BOREHOLL.FindByBH_ID(DbHelper.GetNewBorehollID());
                DbHelper.DS.ORDER_RESULT_BOREHOLL.AddORDER_RESULT_BOREHOLLRow(
                    DbHelper.DS.ORDER_RESULT.FindByOR_ID(OR_ID),
                    brRow, true);

                brRow.BH_DATE_BORE = BhObj.Date;
                brRow.BH_COORD_X = BhObj.CoordX;
                brRow.BH_COORD_Y = BhObj.CoordY;
                brRow.BH_COORD_Z = BhObj.CoordZ;
                brRow.BH_KIND = Convert.ToByte(Consts.BorehollKind.Visual);
                brRow.BH_TYPE = Convert.ToByte(Consts.BorehollType.Tube);
                brRow.BH_NUM_FIELD = BhObj.FieldNumber;
                brRow.STATUS = Consts.GetProcessingStatus(Convert.ToInt32(Consts.ProcessingStatus.Instrumental));
                brRow.BH_NOTE = "создана визуальным инструментом 'Профиль'";

                string planshetName;
                brRow.PL_ID = CommonUtils.GetPlanshetByPoint(brRow.BH_COORD_X, brRow.BH_COORD_Y, out planshetName);
                // For example, planshet "A" and field number 12 give "A (полевой 12)". Without a
                // planshet, "<неизвестен>" is used.
                brRow.BH_NAME = (!string.IsNullOrEmpty(planshetName) ? planshetName : "<неизвестен>") + " (полевой " + BhObj.FieldNumber + ")";
            }
            return brRow;
        }

        private static Main.BOREHOLL_STRATUMRow GetStratumChanges(MainDBHelper DbHelper, Boreholl Bh, GeoLayer Layer)
        {
            Main.BOREHOLL_STRATUMRow dStratum;
            // устанавливаем в БД изменения слоя
            dStratum = DbHelper.DS.BOREHOLL_STRATUM.FindByBS_ID(Layer.Id);
            if (dStratum == null) // Если не нашли
            {
                // новый слой надо создать в БД
                int dSoilDescriptionID = DbHelper.GetNewSoilDescriptionID();
                int dStratID = DbHelper.GetNewStratumID(Bh.OSB_ID.ToString(), dSoilDescriptionID);
                dStratum = DbHelper.DS.BOREHOLL_STRATUM.FindByBS_ID(dStratID);
                dStratum.BS_DEPTH = Layer.Depth;
                dStratum.OSB_ID = Bh.OSB_ID;
            }
            // внести все изменения обычных свойств.
            dStratum.BS_DEPTH = Layer.Depth;
            dStratum.BS_MARK = Layer.Mark;
            dStratum.BS_THICKNESS = Layer.Height;

            // если грунтовый комплекс слоя не изменился — больше ничего не делаем
            if (!dStratum.IsGB_IDNull() && dStratum.GB_ID == Layer.OrderGeoEge.Id) 
            { 
                return dStratum; 
            }

            Main.GEOTECH_BODYRow gRow = DbHelper.DS.GEOTECH_BODY.FindByGB_ID(Layer.OrderGeoEge.Id);

            // If the body is not in the DataSet, the layer keeps its old GB_ID and soil.
            if (gRow == null) { return dStratum; }

            Main.SOIL_DESCRIPTIONRow soilFromGEOTECH = gRow.SOIL_DESCRIPTIONRow;
            Main.SOIL_DESCRIPTIONRow curSoil = DbHelper.DS.SOIL_DESCRIPTION.FindBySD_ID(dStratum.SD_ID);

            dStratum.GB_ID = Layer.OrderGeoEge.Id;
            curSoil.SD_TEXT = soilFromGEOTECH.SD_TEXT;
            // Only non-null source fields overwrite; null ones keep the current values.
            if (!soilFromGEOTECH.IsGI_IDNull()) { curSoil.GI_ID = soilFromGEOTECH.GI_ID; }
            if (!soilFromGEOTECH.IsCLT_IDNull()) { curSoil.CLT_ID = soilFromGEOTECH.CLT_ID; }
            if (!soilFromGEOTECH.IsCLT_ADJ_IDNull()) { curSoil.CLT_ADJ_ID = soilFromGEOTECH.CLT_ADJ_ID; }
            // R, G and B are copied together, gated only on R being non-null.
            if (!soilFromGEOTECH.IsSD_COLOR_RNull())
            {
                curSoil.SD_COLOR_R = soilFromGEOTECH.SD_COLOR_R;
                curSoil.SD_COLOR_G = soilFromGEOTECH.SD_COLOR_G;
                curSoil.SD_COLOR_B = soilFromGEOTECH.SD_COLOR_B;
            }
            return dStratum;
        }

        /// <summary>
        /// Проверка на возможность сохранения профиля.
        /// </summary>
        /// <param name="cProfile"></param>
        public static bool CheckProfileSaveAbility(Profile cProfile)
        {
            ErrorLog eLogger = new ErrorLog();
            // Only the user who owns the profile may save it.
            if (cProfile.OwnerUserId != CommonUtils.CurrentUserID)
            {
                eLogger.LogError("150000", "Сохранить профиль нельзя. Текущий пользователь не является Исполнителем задания.");
                return false;
            }

            // если Задание выполнено ПОЛНОСТЬЮ
            if (cProfile.OrderResultStatus == Consts.ProcessingStatus.Checked || cProfile.OrderResultStatus == Consts.ProcessingStatus.Completed)
            {
                // Checked and Completed results are read-only.
                eLogger.LogError("150000", "Сохранить профиль нельзя. Задание либо инвентаризировано , либо уже в архиве.");
                return false;
            }

            return true;
        }
    }
}
