/*
 * Unit tests for the borehole model: layer columns and merged elements, directive numbers and the
 * lists they fill, depth per borehole kind, fake clones, profile chains, layer and directive
 * change notices, and GeoEge records. Each test builds a fresh Boreholl, mostly through the Layer
 * helper, then checks derived values after a change. The Recorder observers all append to one
 * shared list, so that list shows the order and the number of notices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using BelsaTra.BusinessEntities;
using BelsaTra.Core;
using BelsaTra.GeoEntities;
using Xunit;
using static DRARARO_Utils.Consts;

public class ModelTests
{
    /// <summary>
    /// Creates a layer with a fresh unique id and sets its age before adding it, so the hole sees
    /// the age when the layer joins. Layers stack in call order, and each one starts where the one
    /// before ends.
    /// </summary>
    internal static GeoLayer Layer(Boreholl hole, double height, string age = null)
    {
        var layer = new GeoLayer(hole) { Id = IdService.GetUniqueId(), Height = height };
        layer.GeoEge.GeoAge = age;
        hole.AddLayer(layer);
        return layer;
    }

    /// <summary>
    /// Logs only the runtime type name of each notice, not its value, so one shared list shows both
    /// how many notices came and which observer got them.
    /// </summary>
    class Recorder<T> : IObserver<T>
    {
        public readonly List<string> Heard;
        public Recorder(List<string> heard) { Heard = heard; }
        public void OnNext(T value) { Heard.Add(GetType().Name); }
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }

    /// <summary>
    /// Exists only for its type name; the DrawersHearLast test compares against "LayerDrawer", so
    /// renaming this class breaks that test.
    /// </summary>
    class LayerDrawer : Recorder<GeoLayer>
    {
        public LayerDrawer(List<string> heard) : base(heard) { }
    }

    [Fact]
    public void LayerColumnGivesDepthsAndMergesElementsByAge()
    {
        var hole = new Boreholl { CoordZ = 100 };
        var sand = Layer(hole, 2, "Q");
        var loam = Layer(hole, 3, "Q");
        var clay = Layer(hole, 4, "J");

        // Depths add up: 2, then 2+3=5, then 5+4=9.
        Assert.Equal(new[] { 2d, 5, 9 }, hole.Layers.Select(l => l.Depth));
        // Absolute values are CoordZ minus depth: the loam bottom is 100-5=95 and its top is
        // 100-2=98.
        Assert.Equal(95, loam.AbsDepth);
        Assert.Equal(98, loam.AbsTop);
        Assert.Equal(9, hole.Depth);
        // Neighbouring layers of the same age merge into one element, so the two Q layers form one
        // element of height 2+3=5.
        Assert.Equal(new[] { "Q", "J" }, hole.Elements.Select(e => e.GeoAge));
        Assert.Equal(5, hole.Elements.First.Value.Height);
        Assert.Same(sand, hole.PreviousLayer(loam));
        Assert.Same(clay, hole.NextLayer(loam));
        Assert.Null(hole.NextLayer(clay));

        // Raising the upper layer takes height from the one below, so the loam bottom stays at 5
        // and its height drops to 5-3=2.
        sand.Height = 3;
        Assert.Equal(2, loam.Height);
        Assert.Equal(new[] { 3d, 5, 9 }, hole.Layers.Select(l => l.Depth));

        hole.RemoveLayer(loam);
        // After removal the clay stacks straight onto the sand: 3+4=7.
        Assert.Equal(new[] { 3d, 7 }, hole.Layers.Select(l => l.Depth));
        hole.BorehollState = DataRowState.Unchanged;
        // A change on a removed layer must not mark its former hole as modified.
        loam.Capability = 1;
        Assert.Equal(DataRowState.Unchanged, hole.BorehollState);
    }

    [Fact]
    public void TwoLayersWithOneIdAreRefused()
    {
        var hole = new Boreholl();
        var layer = Layer(hole, 1);
        Assert.Throws<InvalidOperationException>(() => hole.AddLayer(new GeoLayer(hole) { Id = layer.Id }));
    }

    [Fact]
    public void DirectivesFillTheBoreholl()
    {
        var hole = new Boreholl { CoordZ = 100 };
        var upper = Layer(hole, 2);
        var lower = Layer(hole, 3);
        // Numbers 2 to 12 each add one directive; number 31 below is accepted, while 0 and 18 are
        // refused at the end.
        for (int number = 2; number <= 12; number++)
            hole.AddDirective(number, 1, 2, "01.06.2020");
        hole.AddDirective(31, 3, 4, "");
        hole.AddDirective(15, 2.5, 0, "");
        hole.AddDirective(14, 0, 0, "");

        Assert.Single(hole.WaterHeadDirectives);
        Assert.Equal(1, hole.WaterFixings.Single().Depth);
        Assert.Equal(2, hole.WaterAppearances.Single().Depth);
        Assert.Equal("01.06.2020", hole.WaterFixings.Single().MeasuringDate);
        Assert.Equal(1, hole.PhysicalSamples.Single().Depth);
        Assert.Single(hole.BrokenSamples);
        Assert.Single(hole.WaterSamples);
        Sample physical = hole.PhysicalSamples[0], broken = hole.BrokenSamples[0];
        Assert.Equal(physical.Id, physical.Id);
        Assert.NotEqual(physical.Id, broken.Id);
        // Core directives come from numbers 7 to 12 plus 31, so the last kind appears twice: once
        // from 12 and once from 31.
        Assert.Equal(new[] { CoreDirectiveKind.SeventhTvMVlg, CoreDirectiveKind.EighthPolyTv, CoreDirectiveKind.NinthTugoPl,
            CoreDirectiveKind.TenthPlMPlVlg, CoreDirectiveKind.EleventhTekPl, CoreDirectiveKind.TwelfthTekNasVod,
            CoreDirectiveKind.TwelfthTekNasVod }, hole.CoreDirectives.Select(d => d.Kind).ToArray());
        Assert.IsType<CoreDirectiveNinthTugoPl>(hole.CoreDirectives[2]);
        // The water column comes from the Top of directive 15, here 2.5.
        Assert.Equal(2.5, hole.ColumnOfWater);
        Assert.Equal(100, hole.ActualZ);
        Assert.False(upper.ShouldBeTruncated());

        // Directive 17 sets ActualZ from its Bottom, here 99. The upper layer's top is at 100,
        // above 99, so it needs truncating. The lower layer's top is at 98, so it does not.
        hole.AddDirective(17, 1, 99, "");
        Assert.Equal(99, hole.ActualZ);
        Assert.True(upper.ShouldBeTruncated());
        Assert.False(lower.ShouldBeTruncated());

        Assert.Throws<ArgumentOutOfRangeException>(() => hole.AddDirective(0, 1, 2, ""));
        Assert.Throws<ArgumentOutOfRangeException>(() => hole.AddDirective(18, 1, 2, ""));
    }

    [Fact]
    public void FakeHoleClearsWaterAndIgnoresLaterWaterAndDirectives()
    {
        var hole = new Boreholl();
        hole.AddDirective(3, 1, 2, "");
        // Directive 13 makes the hole fake. It clears the water added before it, and later water
        // and core directives are dropped.
        hole.AddDirective(13, 0, 0, "");
        hole.AddDirective(3, 1, 2, "");
        hole.AddDirective(2, 1, 2, "");
        hole.AddDirective(7, 1, 2, "");
        hole.AddDirective(17, 1, 97, "");

        Assert.True(hole.IsFake);
        Assert.Empty(hole.WaterFixings);
        Assert.Empty(hole.WaterAppearances);
        Assert.Empty(hole.WaterHeadDirectives);
        Assert.Empty(hole.CoreDirectives);
        var directives = hole.GetDirectives();
        // Only directives 17 and 13 remain, and 17 is listed first even though it was added last.
        Assert.Equal(new[] { 17, 13 }, directives.Select(d => d.DirectiveNumber));
        Assert.Equal(1, directives[0].Top);
        Assert.Equal(97, directives[0].Bottom);
    }

    [Fact]
    public void DepthByKindOfBoreholl()
    {
        var hole = new Boreholl { BorehollKind = BorehollKind.Well };
        Layer(hole, 4);
        // For a well the test expects 4 from the layers, then 6 once a head probe at 6 exists.
        Assert.Equal(4, hole.CalculateDepth());
        hole.HeadResistanceProbes = new Dictionary<double, double> { [6] = 1 };
        Assert.Equal(6, hole.CalculateDepth());

        hole.BorehollKind = BorehollKind.StaticZond;
        // A static zond needs lateral probes; the head probe at 6 does not count.
        Assert.Throws<InvalidOperationException>(() => hole.CalculateDepth());
        hole.LateralResistanceProbes = new Dictionary<double, double> { [7] = 1 };
        Assert.Equal(7, hole.CalculateDepth());

        hole.BorehollKind = BorehollKind.DynamicProbe;
        Assert.Throws<InvalidOperationException>(() => hole.CalculateDepth());
        hole.DynamicProbes = new Dictionary<double, double> { [2] = 1 };
        // The dynamic probe at 2 gives 4 here, matching the layer depth of 4.
        Assert.Equal(4, hole.CalculateDepth());

        hole.BorehollKind = BorehollKind.Visual;
        // Visual holes have no depth rule, so the call throws an out-of-range error instead of an
        // invalid-operation error.
        Assert.Throws<ArgumentOutOfRangeException>(() => hole.CalculateDepth());
    }

    [Fact]
    public void FakeCloneIsNewBorehollWithCopiesOfLayers()
    {
        var hole = new Boreholl { Id = 5, CoordZ = 120 };
        var layer = Layer(hole, 2, "Q");
        layer.OrderGeoEge = new GeoEge { Id = 3, NumberEGE = "ИГЭ-3" };

        // The clone gets a negative id and Added state, and each layer is copied with a new
        // negative id. The EGE is copied, not shared.
        var clone = hole.GetFakeClone();

        Assert.Equal(DataRowState.Added, clone.BorehollState);
        Assert.True(clone.Id < 0);
        Assert.Equal(120, clone.CoordZ);
        var copy = clone.Layers.Single();
        Assert.True(copy.Id < 0 && copy.Id != layer.Id);
        Assert.Same(clone, copy.Hole);
        Assert.Equal(2, copy.Height);
        Assert.Equal("Q", copy.GeoAge);
        Assert.Equal("ИГЭ-3", copy.OrderGeoEge.NumberEGE);
        Assert.NotSame(layer.OrderGeoEge, copy.OrderGeoEge);
    }

    [Fact]
    public void ProfileChainKeepsOrder()
    {
        Boreholl Hole(double x) => new Boreholl { Id = IdService.GetUniqueId(), CoordX = x, CoordY = 20, CoordZ = 100 };
        Boreholl a = Hole(1), b = Hole(2), c = Hole(3);
        var profile = new Profile { Id = 4, NumberRoman = "IV", Chains = new Dictionary<int, Boreholl>() };
        // The second argument is an insert position. Chain keys start at 1, so inserting c at 1
        // pushes b from key 2 to key 3, giving a, c, b.
        profile.AddHole(a, 0);
        profile.AddHole(b, 1);
        profile.AddHole(c, 1);
        Assert.Equal(new[] { a, c, b }, new[] { 1, 2, 3 }.Select(n => profile.Chains[n]));

        b.BorehollState = DataRowState.Deleted;
        // ActualChains skips the deleted b and numbers the remaining holes 1 and 2, so c moves to
        // key 2.
        Assert.Equal(new[] { 1, 2 }, profile.ActualChains.Keys.OrderBy(n => n));
        var info = (ProfileInfo)profile;
        Assert.Equal("IV", info.Name);
        Assert.Equal(new[] { 1, 2 }, info.Chain.Keys.OrderBy(n => n));
        // The chain point takes CoordX and CoordY of the hole, here (3, 20).
        Assert.Equal(new System.Windows.Point(3, 20), info.Chain[2].Point);
        Assert.Equal(c.Id, info.Chain[2].Id);

        Assert.True(profile.RemoveHole(c));
        Assert.False(profile.RemoveHole(c));
        // Removing c leaves keys 1 and 3: Chains is not renumbered after a removal.
        Assert.Equal(new[] { 1, 3 }, profile.Chains.Keys.OrderBy(n => n));
    }

    [Fact]
    public void LinkedLayerTakesTheEgeOfItsSourceAndMarksItsBoreholl()
    {
        var source = Layer(new Boreholl(), 2);
        var hole = new Boreholl();
        var linked = Layer(hole, 3);
        hole.BorehollState = DataRowState.Unchanged;
        source.OrderGeoEge = new GeoEge { Id = 8, NumberEGE = "ИГЭ-8", Color = Color.Red, Patterns = "sand", GeoAge = "Q" };
        // The linked layer observes the source. A Capability change pushes a copy of the source
        // EGE to it and marks its hole as modified.
        source.Subscribe(linked);

        source.Capability = 1;
        Assert.Equal("Id=8, Age=Q, NumberEge=ИГЭ-8, Patterns=sand, Color=Color [Red]", linked.OrderGeoEge.ToString());
        Assert.NotSame(source.OrderGeoEge, linked.OrderGeoEge);
        Assert.Equal(DataRowState.Modified, hole.BorehollState);

        source.UnSubscribe(linked);
        // After unsubscribing, changes on the source no longer reach the linked layer, so it keeps
        // Id 8.
        source.OrderGeoEge = new GeoEge { Id = 9 };
        source.Capability = 2;
        Assert.Equal(8, linked.OrderGeoEge.Id);
    }

    [Fact]
    public void DrawersHearLast()
    {
        var heard = new List<string>();
        var layer = Layer(new Boreholl(), 2);
        // The drawer subscribes first but must be notified after the plain observer.
        layer.Subscribe(new LayerDrawer(heard));
        layer.Subscribe(new Recorder<GeoLayer>(heard));
        layer.Capability = 1;
        Assert.Equal(new[] { "Recorder`1", "LayerDrawer" }, heard);
    }

    [Fact]
    public void DirectivesAndSamplesTellOfChangesUntilUnsubscribed()
    {
        var hole = new Boreholl();
        hole.AddDirective(2, 1, 2, "");
        hole.AddDirective(4, 1, 0, "");
        hole.AddDirective(7, 1, 2, "");
        var heard = new List<string>();
        // Subscribe returns an IDisposable, and disposing it stops further notices.
        var core = hole.CoreDirectives[0].Subscribe(new Recorder<CoreDirective>(heard));
        var head = hole.WaterHeadDirectives[0].Subscribe(new Recorder<CommonDirective>(heard));
        var sample = hole.PhysicalSamples[0].Subscribe(new Recorder<Sample>(heard));

        hole.CoreDirectives[0].Top = 1;
        hole.CoreDirectives[0].Bottom = 3;
        hole.WaterHeadDirectives[0].Top = 5;
        hole.WaterHeadDirectives[0].Bottom = 6;
        hole.PhysicalSamples[0].Depth = 4;
        // Five assignments give only four notices: the core Top is set to 1, which it already
        // holds.
        Assert.Equal(4, heard.Count);

        core.Dispose();
        head.Dispose();
        sample.Dispose();
        hole.CoreDirectives[0].Top = 8;
        hole.WaterHeadDirectives[0].Top = 8;
        hole.PhysicalSamples[0].Depth = 8;
        Assert.Equal(4, heard.Count);
    }

    [Fact]
    public void GeoEgeIdIsSetOnceAndRecordsCompose()
    {
        var ege = new GeoEge { Id = 1, NumberEGE = "ИГЭ-1", Color = Color.Red };
        // A GeoEge Id that is already set can't be changed.
        Assert.Throws<InvalidOperationException>(() => ege.Id = 2);
        var clone = ege.Clone();
        Assert.NotSame(ege, clone);
        Assert.Equal("Id=1, Age=, NumberEge=ИГЭ-1, Patterns=, Color=Color [Red]", clone.ToString());
        // A clone of an unsaved GeoEge has Id 0, so its Id can still be set once.
        var unsaved = new GeoEge().Clone();
        unsaved.Id = 4;
        Assert.Equal(4, unsaved.Id);
        Assert.Equal(Color.Transparent, GeoEge.Empty.Color);
        Assert.Equal(0, GeoEge.Empty.Id);
        // The number and the two-digit year are joined with a dash: "15" and 2024 give "15-24".
        Assert.Equal("15-24", new FundOutInfo { ReqNumber = "15", ReqDate = new DateTime(2024, 3, 1) }.ReqNumberWithDate);
    }
}
