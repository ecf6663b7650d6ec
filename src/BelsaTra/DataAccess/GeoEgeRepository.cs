/*
 * Caches geological element records loaded from the database, with one shared instance serving the
 * whole program. Color and Patterns go through the base GetById, which loads a missing id through
 * LoadInternal and then reads the dictionary. If the query returns no row for an id, the cache
 * never gets that key and the lookup throws KeyNotFoundException. CreateGeoEge turns each row into
 * a GeoEge.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using DRARARO_ClassifiersCore;
using BelsaTra.GeoEntities;
using DRARARO_Utils;
using DRARARO_Utils.DBAccess;

namespace BelsaTra.DataAccess
{
    public class GeoEgeRepository : EntityRepository<GeoEge>
    {
        static readonly GeoEgeRepository instance;

        static GeoEgeRepository()
        {
            instance = new GeoEgeRepository();
        }

        GeoEgeRepository()
        {
        }

        public static GeoEgeRepository Instance
        {
            get { return instance; }
        }

        public Color Color(int id)
        {
            return GetById(id).Color;
        }

        public string Patterns(int id)
        {
            return GetById(id).Patterns;
        }

        protected override void LoadInternal(List<int> ids)
        {
            var rows = DbQueries.GetGeotechList(ids);
            if (rows.Rows.Count == 0) return;
            foreach (DataRow row in rows.Rows)
            {
                int geotechId = Convert.ToInt32(row["GB_ID"]);
                // Rows that are already cached, or repeated in the result, are skipped. The first
                // entry for a GB_ID wins, and a cached object is never replaced.
                if (!entities.ContainsKey(geotechId))
                    entities.Add(geotechId, CreateGeoEge(row));
            }
        }
        static GeoEge CreateGeoEge(DataRow row)
        {
            // A null SD_COLOR is passed on as an empty string, not as DBNull.
            string color = "";
            if (row["SD_COLOR"] != DBNull.Value)
            {
                color = row["SD_COLOR"].ToString();
            }
            // Up to three pattern strings, from CLT_ID, CLT_ADJ_ID and GEO_CLT_ID in that order,
            // are joined by commas. The trailing comma left when a later column is null is trimmed
            // below: if only CLT_ID gives "p", the builder holds "p," and the result is "p".
            StringBuilder patterns = new StringBuilder();
            if (row["CLT_ID"] != DBNull.Value)
            {
                patterns.Append(Utils.GetTexturePatterns(Convert.ToInt32(row["CLT_ID"])));
                patterns.Append(",");
            }
            if (row["CLT_ADJ_ID"] != DBNull.Value)
            {

                patterns.Append(Utils.GetTexturePatterns(Convert.ToInt32(row["CLT_ADJ_ID"])));
                patterns.Append(",");
            }
            if (row["GEO_CLT_ID"] != DBNull.Value)
            {
                patterns.Append(Utils.GetTexturePatterns(Convert.ToInt32(row["GEO_CLT_ID"])));
            }

            return new GeoEge
                         {
                             Id = Convert.ToInt32(row["GB_ID"]),
                             Color = CommonUtils.GetColorFromString(color),
                             Patterns = patterns.Length == 0 ? "" : patterns.ToString().TrimEnd(new[] { ',' }),
                             NumberEGE = row["GB_NAME"] == DBNull.Value ? "" : row["GB_NAME"].ToString(),
                             GeoAge = row["GI_CODE"] == DBNull.Value ? "" : row["GI_CODE"].ToString(),
                         };
        }

    }
}
