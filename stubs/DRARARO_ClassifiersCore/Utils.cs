// Stand-in for the maker's library DRARARO_ClassifiersCore, which can't be had: only the members BelsaTra uses.
using System;
using System.Data;
using DRARARO_Utils.DBAccess;

namespace DRARARO_ClassifiersCore
{
    public static class Utils
    {
        /// <summary>
        /// Термины классификатора данного типа (CLT_ID, CLT_NAME, DIR_NO).
        /// </summary>
        public static DataTable GetTermins(int classifierType)
        {
            var table = new DataTable();
            DBEngine.Fill(table, "select clt_id, clt_name, dir_no from main.classifier_term where cl_type = @p0", classifierType);
            return table;
        }

        /// <summary>
        /// Штриховки термина классификатора.
        /// </summary>
        public static string GetTexturePatterns(int termId)
        {
            return Convert.ToString(DBEngine.Scalar("select clt_patterns from main.classifier_term where clt_id = @p0", termId));
        }
    }
}
