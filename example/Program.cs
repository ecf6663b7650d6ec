// Does the caller's part: what the application that uses BelsaTra does to build a profile, save it,
// change it and look an EGE up. Needs the database that setup.sh makes (db/example.sql).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using BelsaTra.Core;
using BelsaTra.DataAccess;
using BelsaTra.GeoEntities;
using DRARARO_Utils;
using DRARARO_Utils.DBAccess;
using Npgsql;
using static DRARARO_Utils.Consts;

/// <summary>
/// Builds profile (chain) 1 of order result 1 out of two new boreholes and saves it three times:
/// once as created, once after a layer height change and once after a borehole is marked deleted.
/// The saves go through the SaveProfile event, which is wired to ProfileExec.Save. After each save
/// Print reads the stored links and strata back from the database, not from the profile in memory,
/// so the output shows what was actually written. Query sends raw SQL over
/// DBEngine.connectionString, which Main sets before anything else.
/// </summary>
static class Program
{
    /// <summary>
    /// Fills a new DataTable from the SQL text exactly as given, with no parameters; Fill opens the
    /// connection for the read and closes it again.
    /// </summary>
    static DataTable Query(string sql)
    {
        var table = new DataTable();
        using (var adapter = new NpgsqlDataAdapter(sql, DBEngine.connectionString))
            adapter.Fill(table);
        return table;
    }

    /// <summary>
    /// A new borehole; its layers are pairs of (EGE id, height).
    /// </summary>
    static Boreholl Hole(string field, double x, double y, double z, params int[] egeAndHeight)
    {
        var hole = new Boreholl { Id = IdService.GetUniqueId(), FieldNumber = field, CoordX = x, CoordY = y, CoordZ = z,
            Date = DateTime.Today, BorehollState = DataRowState.Added };
        // Steps through the arguments in pairs: Hole(..., 1, 3, 2, 5) adds EGE 1 at height 3 and
        // then EGE 2 at height 5. With an odd count, the last egeAndHeight[i + 1] throws
        // IndexOutOfRangeException.
        for (int i = 0; i < egeAndHeight.Length; i += 2)
            hole.AddLayer(new GeoLayer(hole) { Id = IdService.GetUniqueId(), Height = egeAndHeight[i + 1],
                OrderGeoEge = GeoEgeRepository.Instance.GetById(egeAndHeight[i]).Clone() });
        return hole;
    }

    static void Print(string title, Profile profile)
    {
        Console.WriteLine(title);
        // Reads the links of chain profile.Id in bcl_nmb order and joins each through
        // order_result_boreholl to its borehole row; the id is pasted into the SQL text.
        foreach (DataRow link in Query("select l.bcl_nmb, l.osb_id, b.bh_id, b.bh_name, b.bh_depth from main.boreholl_chain_link l" +
            " join main.order_result_boreholl o on o.osb_id = l.osb_id join main.boreholl b on b.bh_id = o.bh_id" +
            " where l.bc_id = " + profile.Id + " order by l.bcl_nmb").Rows)
        {
            Console.WriteLine("  {0}. borehole {1} \"{2}\", depth {3} m", link["bcl_nmb"], link["bh_id"], link["bh_name"], link["bh_depth"]);
            // For each link, the strata of its osb_id in bs_nmb order; the five selected columns
            // fill the five placeholders in ItemArray order.
            foreach (DataRow stratum in Query("select s.bs_nmb, s.bs_id, g.gb_name, s.bs_thickness, s.bs_depth from main.boreholl_stratum s" +
                " join main.geotech_body g on g.gb_id = s.gb_id where s.osb_id = " + link["osb_id"] + " order by s.bs_nmb").Rows)
                Console.WriteLine("     stratum {0} (id {1}): {2}, {3} m thick, down to {4} m", stratum.ItemArray);
        }
    }

    static void Main()
    {
        // Has to run first because Query reads this value. Without a Main entry,
        // ConnectionStrings["Main"] is null and this line throws NullReferenceException.
        DBEngine.connectionString = ConfigurationManager.ConnectionStrings["Main"].ConnectionString;
        // Rows[0] throws if order result 1 does not exist, and the int casts below throw
        // InvalidCastException on a null user or status.
        DataRow result = Query("select or_user_id, or_status from main.order_result where or_id = 1").Rows[0];
        // The signed-in user: here the executor of order result 1, who owns its chain 1.
        CommonUtils.CurrentUserID = (int)result["or_user_id"];

        // Id 1 is the bc_id that Print and the bc_xml query below read back.
        var profile = new Profile((int)result["or_user_id"], (ProcessingStatus)(int)result["or_status"])
        {
            Id = 1, OrId = 1, NumberRoman = "I", Chains = new Dictionary<int, Boreholl>()
        };
        // The lambda reads profile only when CreateXml is invoked, so it writes one hole element
        // per Chain entry present at that moment, each with the entry's key and borehole Id.
        profile.CreateXml = () => profile.BcXml = new XElement("profile", new XAttribute("name", profile.NumberRoman),
            ((ProfileInfo)profile).Chain.Select(p => new XElement("hole", new XAttribute("number", p.Key), new XAttribute("id", p.Value.Id)))).ToString();
        // first (field 12) holds EGE 1 at 3 m over EGE 2 at 5 m; second (field 14) holds EGE 1 at
        // 2 m over EGE 2 at 6 m.
        Boreholl first = Hole("12", 120, 340, 152, 1, 3, 2, 5), second = Hole("14", 1800, 360, 151, 1, 2, 2, 6);
        first.AddDirective(17, 1, 144, "");
        profile.AddHole(first, 0);
        profile.AddHole(second, 1);
        profile.SaveProfile += ProfileExec.Save;

        profile.OnSaveProfile(EventArgs.Empty);
        Print("Saved the new profile:", profile);

        // Changes only the in-memory height of first's top layer, from 3 m to 4 m; the database
        // shows it only after the save that follows.
        first.Layers.First.Value.Height = 4;
        profile.OnSaveProfile(EventArgs.Empty);
        Print("The first stratum of borehole " + first.Id + " made 4 m thick:", profile);

        // Second stays in the profile and is only flagged Deleted; the next save and Print show
        // what becomes of its rows.
        second.BorehollState = DataRowState.Deleted;
        profile.OnSaveProfile(EventArgs.Empty);
        Print("Borehole " + second.Id + " deleted:", profile);
        // Reads bc_xml from the database for chain 1, not profile.BcXml in memory.
        Console.WriteLine("Profile XML: " + Query("select bc_xml from main.boreholl_chain where bc_id = 1").Rows[0][0]);

        GeoEgeRepository repository = GeoEgeRepository.Instance;
        // EGE 1 is the EGE of the top layer in both boreholes.
        Console.WriteLine("EGE 1: colour {0}, patterns {1}", repository.Color(1), repository.Patterns(1));
    }
}
