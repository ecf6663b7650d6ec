/*
 * Drives the profile save path against the live PostgreSQL database and checks the outcome by
 * reading the tables back with plain SQL. Hole and Profile build boreholes, layers and a profile
 * whose chain row is inserted up front. Profile attaches ProfileExec.Save to the profile's
 * SaveProfile event, so either OnSaveProfile or a direct ProfileExec.Save call writes everything.
 * Most tests start from SavedProfile, then change the profile and save it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using BelsaTra.Core;
using BelsaTra.DataAccess;
using BelsaTra.GeoEntities;
using DRARARO_Utils;
using DRARARO_Utils.DBAccess;
using Npgsql;
using Xunit;
using static DRARARO_Utils.Consts;

// Runs on the database that setup.sh makes: order result 1 of user 7, geotech bodies 1 and 2 (db/example.sql).
public class DatabaseTests
{
    /// <summary>
    /// Uses its own Npgsql adapter, so it can also run the insert in Profile. Fields are joined
    /// with commas and rows with "; ": rows (1,2) and (3,4) give "1,2; 3,4". No rows gives "", and
    /// a DBNull field prints as empty text.
    /// </summary>
    static string Rows(string sql)
    {
        var table = new DataTable();
        using (var adapter = new NpgsqlDataAdapter(sql, DBEngine.connectionString))
            adapter.Fill(table);
        return string.Join("; ", table.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
    }

    /// <summary>
    /// The arguments after x come in pairs of geotech body id and thickness, added top down.
    /// Hole("1", 100, 1, 2, 2, 3) holds a 2-thick layer of body 1 over a 3-thick layer of body 2.
    /// An odd count throws IndexOutOfRangeException.
    /// </summary>
    static Boreholl Hole(string field, double x, params int[] egeAndHeight)
    {
        var hole = new Boreholl { Id = IdService.GetUniqueId(), CoordX = x, CoordY = 100, CoordZ = 150, FieldNumber = field,
            Date = new DateTime(2020, 6, 1), BorehollState = DataRowState.Added };
        for (int i = 0; i < egeAndHeight.Length; i += 2)
            hole.AddLayer(new GeoLayer(hole) { Id = IdService.GetUniqueId(), Height = egeAndHeight[i + 1],
                OrderGeoEge = new GeoEge { Id = egeAndHeight[i] } });
        return hole;
    }

    static Profile Profile(ProcessingStatus status = ProcessingStatus.Instrumental)
    {
        // Each call inserts a new chain row for order result 1 and takes its bc_id as the profile
        // id. CreateXml is replaced so that the stored bc_xml is the predictable "<profile
        // id='N'/>".
        var profile = new Profile(7, status) { OrId = 1, Chains = new Dictionary<int, Boreholl>(),
            Id = Convert.ToInt32(Rows("insert into main.boreholl_chain (or_id) values (1) returning bc_id")) };
        profile.CreateXml = () => profile.BcXml = "<profile id='" + profile.Id + "'/>";
        profile.SaveProfile += ProfileExec.Save;
        return profile;
    }

    static Profile SavedProfile()
    {
        // Two boreholes far apart in x go to chain positions 0 and 1 and are saved while user 7,
        // the profile's user, is logged in.
        var profile = Profile();
        var first = Hole("1", 100, 1, 2, 2, 3);
        first.AddDirective(17, 1, 148, "");
        var second = Hole("2", 5000, 2, 4);
        second.AddDirective(13, 0, 0, "");
        profile.AddHole(first, 0);
        profile.AddHole(second, 1);
        CommonUtils.CurrentUserID = 7;
        profile.OnSaveProfile(EventArgs.Empty);
        return profile;
    }

    static string Stratums(Boreholl hole) => Rows("select s.bs_id, s.bs_nmb, s.gb_id, s.bs_depth, s.bs_thickness, s.bs_abs_mark, d.sd_text," +
        " d.sd_color_r from main.boreholl_stratum s join main.soil_description d on d.sd_id = s.sd_id where s.osb_id = " + hole.OSB_ID + " order by bs_nmb");

    [Fact]
    public void NewProfileIsSavedWithTheDatabasesIds()
    {
        var profile = SavedProfile();
        Boreholl first = profile.Chains[1], second = profile.Chains[2];
        GeoLayer[] layers = first.Layers.ToArray();

        // After the save, Id holds the database key while OldId keeps the negative id the borehole
        // had before.
        Assert.True(first.Id > 0 && first.OldId < 0 && second.Id > 0);
        Assert.Equal(DataRowState.Unchanged, first.BorehollState);
        Assert.Equal(new[] { 1, 2 }, layers.Select(l => l.Number));
        // bh_depth is the sum of the thicknesses (2+3=5, and 4), and bh_kind 6 is Visual in
        // BorehollKind. pl_id 1 against 0 shows that only the first borehole lies inside a sheet.
        Assert.Equal("1432-08 (полевой 1),5,6,0,Instrumental,1; <неизвестен> (полевой 2),4,6,0,Instrumental,0",
            Rows("select bh_name, bh_depth, bh_kind, bh_type, status, pl_id from main.boreholl b join main.order_result_boreholl o" +
                $" on o.bh_id = b.bh_id where o.or_id = 1 and b.bh_id in ({first.Id}, {second.Id}) order by b.bh_id"));
        Assert.Equal($"{first.OSB_ID},{second.OSB_ID}", Rows($"select osb_id from main.order_result_boreholl where bh_id in ({first.Id}, {second.Id}) order by bh_id").Replace("; ", ","));
        // bs_depth is the depth of a layer's bottom below the mouth, and bs_abs_mark is the mouth
        // height minus that depth: 150-2=148 and 150-5=145.
        Assert.Equal($"{layers[0].Id},1,1,2,2,148,Песок пылеватый, средней плотности,255; {layers[1].Id},2,2,5,3,145,Суглинок моренный, тугопластичный,150",
            Stratums(first));
        // The first argument of AddDirective comes back as the dir_no of the joined classifier
        // term, not as clt_id.
        Assert.Equal($"{first.OSB_ID},17,1,148; {second.OSB_ID},13,0,0", Rows("select d.osb_id, t.dir_no, d.bd_top, d.bd_bottom from main.boreholl_directive d" +
            $" join main.classifier_term t on t.clt_id = d.clt_id where d.osb_id in ({first.OSB_ID}, {second.OSB_ID}) order by d.osb_id"));
        // Chain positions 0 and 1 are stored as bcl_nmb 1 and 2.
        Assert.Equal($"{first.OSB_ID},1; {second.OSB_ID},2", Rows($"select osb_id, bcl_nmb from main.boreholl_chain_link where bc_id = {profile.Id} order by bcl_nmb"));
        Assert.Equal($"<profile id='{profile.Id}'/>", Rows($"select bc_xml from main.boreholl_chain where bc_id = {profile.Id}"));
    }

    [Fact]
    public void ChangedLayerUpdatesOnlyItsBorehollAndChainNumbersFollow()
    {
        var profile = SavedProfile();
        Boreholl first = profile.Chains[1], second = profile.Chains[2];
        string untouched = Stratums(second) + Rows("select * from main.boreholl where bh_id = " + second.Id);

        // Raising the last layer from 3 to 4 moves its bottom to 2+4=6, and the borehole depth to
        // 6 as well.
        first.Layers.Last.Value.Height = 4;
        Assert.Equal(DataRowState.Modified, first.BorehollState);
        var third = Hole("3", 200, 1, 1);
        profile.AddHole(third, 0);
        ProfileExec.Save(profile);

        Assert.Equal($"{third.OSB_ID},1; {first.OSB_ID},2; {second.OSB_ID},3",
            Rows($"select osb_id, bcl_nmb from main.boreholl_chain_link where bc_id = {profile.Id} order by bcl_nmb"));
        Assert.Equal("2,2; 6,4", Rows("select bs_depth, bs_thickness from main.boreholl_stratum where osb_id = " + first.OSB_ID + " order by bs_nmb"));
        Assert.Equal("6", Rows("select bh_depth from main.boreholl where bh_id = " + first.Id));
        // The untouched borehole is compared as text with the copy taken before the change, so any
        // rewrite that alters a value fails.
        Assert.Equal(untouched, Stratums(second) + Rows("select * from main.boreholl where bh_id = " + second.Id));

        // A layer added after the first save is saved twice with different heights. It must end as
        // one third row, updated in place to depth 6+2=8 and thickness 2, not as a duplicate.
        var added = new GeoLayer(first) { Id = IdService.GetUniqueId(), OrderGeoEge = new GeoEge { Id = 1 } };
        first.AddLayer(added);
        added.Height = 1;
        ProfileExec.Save(profile);
        added.Height = 2;
        ProfileExec.Save(profile);
        Assert.Equal("2,2; 6,4; 8,2", Rows("select bs_depth, bs_thickness from main.boreholl_stratum where osb_id = " + first.OSB_ID + " order by bs_nmb"));
    }

    [Fact]
    public void DeletedBorehollLeavesDatabaseAndProfile()
    {
        var profile = SavedProfile();
        Boreholl first = profile.Chains[1], second = profile.Chains[2];
        // Soil description ids are collected beforehand, because the strata rows that point to
        // them are deleted too.
        string soil = Rows("select string_agg(sd_id::text, ',') from main.boreholl_stratum where osb_id = " + second.OSB_ID);

        second.BorehollState = DataRowState.Deleted;
        ProfileExec.Save(profile);

        Assert.Equal(new[] { first }, profile.Chains.Values);
        // Five counts are expected to be zero: the borehole, its order result link, its soil
        // descriptions, its directives and its chain links.
        Assert.Equal("0,0,0,0,0", Rows($"select (select count(*) from main.boreholl where bh_id = {second.Id})," +
            $" (select count(*) from main.order_result_boreholl where bh_id = {second.Id}), (select count(*) from main.soil_description where sd_id in ({soil}))," +
            $" (select count(*) from main.boreholl_directive where osb_id = {second.OSB_ID}), (select count(*) from main.boreholl_chain_link where osb_id = {second.OSB_ID})"));
        Assert.Equal($"{first.OSB_ID},1", Rows($"select osb_id, bcl_nmb from main.boreholl_chain_link where bc_id = {profile.Id}"));
    }

    [Fact]
    public void SaveIsRefusedForAnotherUserOrFinishedOrder()
    {
        var error = new StringWriter();
        // Refusals arrive on standard error as "[code] message", so standard error is captured
        // here and searched afterwards.
        Console.SetError(error);
        string before = Rows("select count(*) from main.boreholl");
        // Three refused cases: another user with an open status, and the profile's own user with a
        // Completed order or a Checked order.
        foreach (var (user, status) in new[] { (8, ProcessingStatus.Instrumental), (7, ProcessingStatus.Completed), (7, ProcessingStatus.Checked) })
        {
            var profile = Profile(status);
            profile.AddHole(Hole("3", 100, 1, 2), 0);
            CommonUtils.CurrentUserID = user;
            profile.OnSaveProfile(EventArgs.Empty);
            Assert.Equal("", Rows("select bc_xml from main.boreholl_chain where bc_id = " + profile.Id));
        }
        // Puts an auto-flushing writer on the real standard error back in place.
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });

        Assert.Equal(before, Rows("select count(*) from main.boreholl"));
        Assert.Contains("[150000] Сохранить профиль нельзя. Текущий пользователь не является Исполнителем задания.", error.ToString());
        Assert.Contains("Задание либо инвентаризировано , либо уже в архиве.", error.ToString());
    }

    [Fact]
    public void GeoEgeRepositoryLoadsGeotechBody()
    {
        var ege = GeoEgeRepository.Instance.GetById(1);
        Assert.Equal("ИГЭ-1", ege.NumberEGE);
        Assert.Equal("aIV", ege.GeoAge);
        Assert.Equal(Color.FromArgb(255, 200, 0), GeoEgeRepository.Instance.Color(1));
        Assert.Equal("sand,dots,alluvium", GeoEgeRepository.Instance.Patterns(1));
        Assert.Equal("loam,moraine", GeoEgeRepository.Instance.Patterns(2));
        // An id with no geotech body throws KeyNotFoundException rather than returning null.
        Assert.Throws<KeyNotFoundException>(() => GeoEgeRepository.Instance.GetById(999));
    }
}
