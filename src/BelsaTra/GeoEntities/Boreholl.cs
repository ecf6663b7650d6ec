/*
 * Models one borehole as an ordered stack of layers, together with the measurements, samples and
 * numbered directives recorded for it, and sends change notifications to its own observers. Layers
 * are kept in a linked list in top-to-bottom order. AddLayer subscribes the borehole to each
 * layer, and layer notifications come back through OnNext, which marks the row state modified and
 * notifies observers again. Numbered directives enter through AddDirective, which routes them into
 * the typed lists or into scalar properties; once directive 13 marks the hole fake, later water
 * and core directives are dropped. Depths come from summed layer heights and, depending on the
 * kind, from probe dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelsaTra.Core;
using DRARARO_Utils;
using static DRARARO_Utils.Consts;

namespace BelsaTra.GeoEntities
{
    public sealed class Boreholl : IObservable<Boreholl>, IObserver<GeoLayer>, IExtensive
    {
        #region Properties (public)

        public List<WaterHeadDirective> WaterHeadDirectives { get; private set; }

        /// <summary>
        /// The probe dictionaries are keyed by depth. CalculateDepth reads only their keys and
        /// takes the largest as the deepest probe point; the values are not used in this class.
        /// </summary>
        public Dictionary<double, double> DynamicProbes { get; set; }

        public Dictionary<double, double> LateralResistanceProbes { get; set; }

        public Dictionary<double, double> HeadResistanceProbes { get; set; }

        public List<CoreDirective> CoreDirectives { get; private set; }

        /// <summary>
        /// Order runs from top to bottom. Depth, LayerDepth, PreviousLayer and NextLayer all depend
        /// on insertion order, and each entry has a matching subscription in layersUnsubscribers.
        /// </summary>
        public LinkedList<GeoLayer> Layers { get; private set; }

        public List<PhysicalSample> PhysicalSamples { get; private set; }

        public List<BrokenSample> BrokenSamples { get; private set; }

        public List<WaterSample> WaterSamples { get; private set; }

        /// <summary>
        /// Holds runs of consecutive layers that share the same non-null GeoAge and is built step
        /// by step by AddLayer. RemoveLayer leaves it unchanged.
        /// </summary>
        public LinkedList<GeoElement> Elements { get; private set; }

        public LinkedList<GroundWater> WaterAppearances { get; private set; }

        public LinkedList<GroundWater> WaterFixings { get; private set; }

        public WaterInfo[] WaterInfos { get; private set; }

        /// <summary>
        /// A negative id counts as temporary. The first assignment made while id is negative stores
        /// that value in OldId, and any assignment after that throws. Example: with id -5, setting
        /// 42 gives OldId -5 and id 42, and setting 43 afterwards throws. Starting from a
        /// non-negative id, OldId stays null and the id can be reassigned freely.
        /// </summary>
        public int Id
        {
            get { return id; }
            set
            {
                if (OldId != null)
                {
                    throw new InvalidOperationException("Attempt saving saved boreholl OldId=" + OldId.Value + " newId=" + value);
                }

                if (id < 0)
                {
                    OldId = id;
                }

                id = value;
            }
        }

        public int? OldId { get; set; }

        public Boreholl PairBoreholl { get; set; }

        #endregion Properties

        #region Depth

        public double Height
        {
            get { return Depth; }
        }

        /// <summary>
        /// Sums all layer heights on each read, so it is 0 for a borehole with no layers. Height
        /// returns the same value.
        /// </summary>
        public double Depth
        {
            get
            {
                return Layers.Sum(geoLayer => geoLayer.Height);
            }
        }

        #endregion Depth

        public int OSB_ID { get; set; }

        public int OriginalId { get; set; }

        /// <summary>
        /// A row that is already Added stays Added when asked to become Modified, so a new row is
        /// still reported as new. Every other transition is stored as given.
        /// </summary>
        public DataRowState BorehollState
        {
            get { return borehollState; }
            set
            {
                if (value == DataRowState.Modified && borehollState == DataRowState.Added)
                {
                    return;
                }

                borehollState = value;
            }
        }

        public string DepthStr { get; set; }

        /// <summary>
        /// Coordinates are rounded to two decimals on write, so 10.456 is stored as 10.46.
        /// </summary>
        public double CoordX
        {
            get { return x; }
            set { x = Math.Round(value, 2); }
        }

        public double CoordY
        {
            get { return y; }
            set { y = Math.Round(value, 2); }
        }

        public BorehollKind BorehollKind { get; set; }

        public OrderTypes OrderType { get; set; }

        public bool OrderIsFund { get; set; }

        public string OrderFieldNumber { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Rounds to two decimals and notifies observers only when the new value differs from the
        /// stored one by more than Core.Constants.Precision. Assigning the same height again
        /// therefore raises no event.
        /// </summary>
        public double CoordZ
        {
            get { return coordZ; }
            set
            {
                if (Math.Abs(coordZ - value) > Core.Constants.Precision)
                {
                    coordZ = Math.Round(value, 2);
                    Notify();
                }
            }
        }

        /// <summary>
        /// Uses the depth set by directive 17 (DepthByDirectiveTop) when present, and CoordZ
        /// otherwise.
        /// </summary>
        public double ActualZ
        {
            get
            {
                if (DepthByDirectiveTop == null)
                {
                    return CoordZ;
                }

                return DepthByDirectiveTop.Value;
            }
        }

        public string FieldNumber { get; set; }

        public string NumberByPlanshet { get; set; }

        public string Executor { get; set; }

        public DateTime Date { get; set; }

        public string Drawer { get; set; }

        public string Verifier { get; set; }

        public double ColumnOfWater { get; set; }

        /// <summary>
        /// Set together with DepthByDirectiveBottom by directive 17, with top and bottom swapped:
        /// this property receives the directive's bottom argument and DepthByDirectiveBottom its
        /// top argument. GetDirectives swaps them back.
        /// </summary>
        public double? DepthByDirectiveTop { get; set; }

        public double? DepthByDirectiveBottom { get; set; }

        public string NumberBySource { get; set; }

        public string PlanshetNumber { get; set; }

        public string ArchNumber { get; set; }

        public string Address { get; set; }

        public string OrganizationName { get; set; }

        public string OwnerTypeAndOrgName { get; set; }

        public string StartDiametr { get; set; }

        /// <summary>
        /// Set only by directive 13 through MakeHoleFake; nothing in this class clears it.
        /// </summary>
        public bool IsFake
        {
            get { return isFake; }
        }

        /// <summary>
        /// Immutable directive record that GetDirectives uses to report directives held as
        /// properties rather than as objects.
        /// </summary>
        private class Directive : IHoleDirective
        {
            public Directive(int directiveNumber, double top, double bottom, string directiveText)
            {
                DirectiveNumber = directiveNumber;
                Top = top;
                Bottom = bottom;
                DirectiveText = directiveText;
            }

            public int DirectiveNumber { get; private set; }

            public double Top { get; private set; }

            public double Bottom { get; private set; }

            public string DirectiveText { get; private set; }
        }

        private readonly List<IObserver<Boreholl>> observers = new List<IObserver<Boreholl>>();
        /// <summary>
        /// Maps each added layer to the handle returned by its Subscribe call, so RemoveLayer can
        /// dispose exactly that subscription.
        /// </summary>
        private readonly Dictionary<GeoLayer, IDisposable> layersUnsubscribers = new Dictionary<GeoLayer, IDisposable>();
        private double coordZ;
        private double x;
        private double y;
        private bool isFake;
        private int id;
        private DataRowState borehollState;

        /// <summary>
        /// Every collection starts empty and non-null. WaterInfos is a fixed array of three null
        /// entries, and the probe dictionaries stay null until assigned.
        /// </summary>
        public Boreholl()
        {
            WaterHeadDirectives = new List<WaterHeadDirective>();
            CoreDirectives = new List<CoreDirective>();

            Layers = new LinkedList<GeoLayer>();

            PhysicalSamples = new List<PhysicalSample>();
            BrokenSamples = new List<BrokenSample>();
            WaterSamples = new List<WaterSample>();

            Elements = new LinkedList<GeoElement>();
            WaterAppearances = new LinkedList<GroundWater>();
            WaterFixings = new LinkedList<GroundWater>();
            WaterInfos = new WaterInfo[3];
        }

        #region Methods Public

        /// <summary>
        /// Accepts directive numbers 1 to 17 and 31; any other number throws
        /// ArgumentOutOfRangeException. Numbers 1, 14 and 16 pass the check but change nothing.
        /// Most cases build an object through DirectiveFactory and pass it to a private overload
        /// that skips duplicates. Numbers 15 and 17 write properties instead, and 13 marks the hole
        /// fake.
        /// </summary>
        public void AddDirective(int directiveNumber, double top, double bottom, string directiveText)
        {
            if (directiveNumber < 1 || directiveNumber > 17)
            {
                if (directiveNumber != 31)
                {
                    throw new ArgumentOutOfRangeException("directiveNumber");
                }
            }

            switch (directiveNumber)
            {
                case 2:
                    AddDirective(DirectiveFactory.CreateWaterHeadDirective(top, bottom));
                    break;
                case 3:
                    // Directive 3 carries two water levels: top becomes a fixing and bottom an
                    // appearance, and both take the directive text as their measuring date. On a
                    // fake hole both are ignored.
                    AddWaterFixing(new GroundWater { Depth = top, MeasuringDate = directiveText });
                    AddWaterAppearance(new GroundWater { Depth = bottom, MeasuringDate = directiveText });
                    break;
                case 31:
                    AddDirective(DirectiveFactory.CreateCoreDirective(top, bottom, CoreDirectiveKind.TwelfthTekNasVod));
                    break;
                case 4: AddSample(DirectiveFactory.CreatePhysicalSample(top)); break;
                case 5: AddSample(DirectiveFactory.CreateBrokenSample(top)); break;
                case 6: AddSample(DirectiveFactory.CreateWaterSample(top)); break;
                case 7:
                    AddDirective(DirectiveFactory.CreateCoreDirective(top, bottom, CoreDirectiveKind.SeventhTvMVlg));
                    break;
                case 8:
                    AddDirective(DirectiveFactory.CreateCoreDirective(top, bottom, CoreDirectiveKind.EighthPolyTv));
                    break;
                case 9:
                    AddDirective(DirectiveFactory.CreateCoreDirective(top, bottom, CoreDirectiveKind.NinthTugoPl));
                    break;
                case 10:
                    AddDirective(DirectiveFactory.CreateCoreDirective(top, bottom, CoreDirectiveKind.TenthPlMPlVlg));
                    break;
                case 11:
                    AddDirective(DirectiveFactory.CreateCoreDirective(top, bottom, CoreDirectiveKind.EleventhTekPl));
                    break;
                case 12:
                    AddDirective(DirectiveFactory.CreateCoreDirective(top, bottom, CoreDirectiveKind.TwelfthTekNasVod));
                    break;
                case 13:
                    MakeHoleFake();
                    break;
                case 15:
                    ColumnOfWater = top;
                    break;
                case 17:
                    // Stored crosswise. For example, AddDirective(17, 2.0, 5.0, ...) gives
                    // DepthByDirectiveTop 5.0 and DepthByDirectiveBottom 2.0, and 5.0 also becomes
                    // ActualZ.
                    DepthByDirectiveTop = bottom;
                    DepthByDirectiveBottom = top;
                    break;
                case 14:
                case 16:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds only directives 17 and 13 from the borehole's state; the other kinds live in
        /// their own collections and are not returned here. Directive 17 comes back only when both
        /// depth properties are set, with its original top and bottom restored.
        /// </summary>
        public List<IHoleDirective> GetDirectives()
        {
            var result = new List<IHoleDirective>();

            if (DepthByDirectiveTop != null &&
                DepthByDirectiveBottom != null)
            {
                result.Add(new Directive(17, DepthByDirectiveBottom.Value, DepthByDirectiveTop.Value, string.Empty));
            }

            if (isFake)
            {
                result.Add(new Directive(13, 0.0, 0.0, string.Empty));
            }

            return result;
        }

        /// <summary>
        /// Also clears water levels already recorded, because the Add methods only block new ones
        /// once the flag is set.
        /// </summary>
        private void MakeHoleFake()
        {
            isFake = true;
            WaterFixings.Clear();
            WaterAppearances.Clear();
        }

        /// <summary>
        /// Ignores a layer already present. A new layer is appended at the bottom and subscribed
        /// to. If it shares a non-null GeoAge with the layer just above, it extends the last
        /// element's height and depth; otherwise a non-null GeoAge starts a new element. Example:
        /// ages A, A, B with heights 1, 2, 3 give element A of height 3 and element B of height 3.
        /// Observers are notified after the element update.
        /// </summary>
        public void AddLayer(GeoLayer layer)
        {
            if (!Layers.Contains(layer))
            {
                Layers.AddLast(layer);
                layersUnsubscribers.Add(layer, layer.Subscribe(this));

                var previousLayer = PreviousLayer(layer);
                if (previousLayer != null && previousLayer.GeoAge == layer.GeoAge &&
                    previousLayer.GeoAge != null && layer.GeoAge != null)
                {
                    Elements.Last.Value.Height += layer.Height;
                    Elements.Last.Value.Depth = layer.Depth;
                }
                else if (layer.GeoAge != null)
                {
                    Elements.AddLast(new GeoElement(layer.GeoAge) { Height = layer.Height, Depth = layer.Depth });
                }
                Notify();
            }
        }

        /// <summary>
        /// Drops the layer and disposes its subscription, so its later changes no longer reach this
        /// borehole. Elements is not updated.
        /// </summary>
        public void RemoveLayer(GeoLayer layer)
        {
            if (Layers.Contains(layer))
            {
                Layers.Remove(layer);
                layersUnsubscribers[layer].Dispose();
                layersUnsubscribers.Remove(layer);
                Notify();
            }
        }

        /// <summary>
        /// Returns the depth of the layer's bottom by summing heights from the top down to and
        /// including the given layer. Example: heights 1.5, 2.0, 3.0 give 3.5 for the second layer.
        /// Throws for a layer that is not in this borehole.
        /// </summary>
        internal double LayerDepth(GeoLayer geoLayer)
        {
            if (!Layers.Contains(geoLayer))
            {
                throw new InvalidOperationException("Can determine depth only own layer. Layers do not contain this layer");
            }

            var result = 0d;

            foreach (var layer in Layers)
            {
                result += layer.Height;

                if (layer.Equals(geoLayer))
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Called after a layer's height changed from oldHeight. The layer below absorbs the
        /// difference, so the bottom of that next layer stays at the same depth. Example: a layer
        /// grows from 2.0 to 3.0, and the next layer of 4.0 becomes 3.0. Nothing happens for the
        /// last layer.
        /// </summary>
        internal void UpdateNextLayer(GeoLayer layer, double oldHeight)
        {
            var nextLayer = NextLayer(layer);

            if (nextLayer != null)
            {
                nextLayer.SetHeight(nextLayer.Height - layer.Height + oldHeight);
            }
        }

        /// <summary>
        /// Observers are called synchronously, in subscription order.
        /// </summary>
        private void Notify()
        {
            foreach (var observer in observers)
            {
                observer.OnNext(this);
            }
        }

        /// <summary>
        /// Returns null both when the layer is the first one and when it is not in the list.
        /// </summary>
        public GeoLayer PreviousLayer(GeoLayer geoLayer)
        {
            var linkedListNode = Layers.Find(geoLayer)?.Previous;

            if (linkedListNode == null)
            {
                return null;
            }

            return linkedListNode.Value;
        }

        public GeoLayer NextLayer(GeoLayer geoLayer)
        {
            var linkedListNode = Layers.Find(geoLayer)?.Next;

            if (linkedListNode == null)
            {
                return null;
            }

            return linkedListNode.Value;
        }

        /// <summary>
        /// Unlike water levels and core directives, samples are still added on a fake hole.
        /// Duplicates, judged by Equals, are skipped, and no notification is raised.
        /// </summary>
        private void AddSample(PhysicalSample sample)
        {
            if (!PhysicalSamples.Contains(sample))
            {
                PhysicalSamples.Add(sample);
            }
        }

        private void AddSample(BrokenSample sample)
        {
            if (!BrokenSamples.Contains(sample))
            {
                BrokenSamples.Add(sample);
            }
        }

        private void AddSample(WaterSample sample)
        {
            if (!WaterSamples.Contains(sample))
            {
                WaterSamples.Add(sample);
            }
        }

        private void AddWaterAppearance(GroundWater groundWater)
        {
            if (isFake)
            {
                return;
            }

            if (!WaterAppearances.Contains(groundWater))
            {
                WaterAppearances.AddLast(groundWater);
            }
        }

        private void AddWaterFixing(GroundWater groundWater)
        {
            if (isFake)
            {
                return;
            }

            if (!WaterFixings.Contains(groundWater))
            {
                WaterFixings.AddLast(groundWater);
            }
        }

        /// <summary>
        /// Core and water-head directives notify observers when added; samples and water levels do
        /// not.
        /// </summary>
        private void AddDirective(CoreDirective directive)
        {
            if (isFake)
            {
                return;
            }

            if (!CoreDirectives.Contains(directive))
            {
                CoreDirectives.Add(directive);
                Notify();
            }
        }

        private void AddDirective(WaterHeadDirective directive)
        {
            if (isFake)
            {
                return;
            }

            if (!WaterHeadDirectives.Contains(directive))
            {
                WaterHeadDirectives.Add(directive);
                Notify();
            }
        }

        /// <summary>
        /// Adding the same observer twice keeps a single entry, but each call returns a new
        /// Unsubscriber over the shared observers list.
        /// </summary>
        public IDisposable Subscribe(IObserver<Boreholl> observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }

            return new Unsubscriber<Boreholl>(observers, observer);
        }

        /// <summary>
        /// Any change reported by a layer marks the borehole Modified unless it is still Added,
        /// then passes the change on to this borehole's observers.
        /// </summary>
        public void OnNext(GeoLayer value)
        {
            if (BorehollState != DataRowState.Added)
            {
                BorehollState = DataRowState.Modified;
            }
            Notify();
        }

        /// <summary>
        /// Layer errors are not handled here; every call throws NotSupportedException.
        /// </summary>
        public void OnError(Exception error)
        {
            throw new NotSupportedException();
        }

        public void OnCompleted()
        {
            // Iterates over a copy, so the observers list can change during the OnCompleted calls
            // without breaking the enumeration.
            var tempObserver = new List<IObserver<Boreholl>>(observers);

            foreach (var observer in tempObserver)
            {
                observer.OnCompleted();
            }
        }

        /// <summary>
        /// Equality is by reference. Comparing two distinct instances that have the same Id throws,
        /// so duplicate ids surface in any Equals-based lookup such as Contains or ContainsValue.
        /// </summary>
        public override bool Equals(object obj)
        {
            var boreholl = obj as Boreholl;

            if (boreholl == null)
            {
                return false;
            }

            if (this.Id == boreholl.Id && !ReferenceEquals(this, boreholl))
            {
                throw new InvalidOperationException("Was created any holes with some Id");
            }

            return ReferenceEquals(this, boreholl);
        }

        /// <summary>
        /// Uses the reference-based hash, matching the reference equality in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Builds a new Added borehole with a fresh id, the same CoordZ and a copy of each layer
        /// with its own fresh id. Other properties, samples and directives are not copied. The
        /// layers go through AddLayer, so the clone's Elements and layer subscriptions are rebuilt.
        /// </summary>
        public Boreholl GetFakeClone()
        {
            var boreholl = new Boreholl
            {
                Id = Core.IdService.GetUniqueId(),
                CoordZ = CoordZ,
                BorehollState = DataRowState.Added
            };

            foreach (var geoLayer in Layers)
            {
                // The nested GeoEge initializer assigns into the GeoEge instance the new layer
                // already holds rather than replacing it.
                var layer = new GeoLayer(boreholl)
                {
                    Id = Core.IdService.GetUniqueId(),
                    OrderGeoEge = geoLayer.OrderGeoEge.Clone(),
                    Height = geoLayer.Height,
                    GeoEge =
                    {
                        GeoAge = geoLayer.GeoEge.GeoAge,
                        Color = geoLayer.GeoEge.Color,
                        NumberEGE = geoLayer.GeoEge.NumberEGE,
                        Patterns = geoLayer.GeoEge.Patterns
                    }
                };

                boreholl.AddLayer(layer);
            }

            return boreholl;
        }

        #endregion Method Public

        #region Depth

        public bool Deleted { get; set; }

        /// <summary>
        /// For well kinds the result is the larger of the layer depth and the probe depth, and
        /// missing probe sets are ignored. StaticZond needs both resistance sets and DynamicProbe
        /// needs DynamicProbes, or the method throws; any other kind throws
        /// ArgumentOutOfRangeException. Example: layers summing to 5.0 with probe keys 2.0 and 7.5
        /// give 7.5.
        /// </summary>
        public double CalculateDepth()
        {
            switch (BorehollKind)
            {
                case BorehollKind.Well:
                case BorehollKind.CombineWell:
                case BorehollKind.PauseWell:
                case BorehollKind.HoleWithFakePause:
                    var y = 0d;
                    if (LateralResistanceProbes != null || HeadResistanceProbes != null)
                    {
                        y = DepthByProbes(LateralResistanceProbes, HeadResistanceProbes);
                    }

                    return Math.Max(Depth, y);

                case BorehollKind.StaticZond:
                    if (LateralResistanceProbes == null || HeadResistanceProbes == null)
                    {
                        throw new InvalidOperationException("Probes values is not initialised");
                    }

                    return DepthByProbes(LateralResistanceProbes, HeadResistanceProbes);

                case BorehollKind.DynamicProbe:
                    if (DynamicProbes == null)
                    {
                        throw new InvalidOperationException("Probes values is not initialised");
                    }
                    return DepthByProbes(DynamicProbes);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private double DepthByProbes(Dictionary<double, double> probes, Dictionary<double, double> probes2)
        {
            var probesDepth = DepthByProbes(probes);
            var probes2Depth = DepthByProbes(probes2);

            return Math.Max(probesDepth, probes2Depth);
        }

        /// <summary>
        /// Returns 0 for a null dictionary and otherwise the larger of the layer depth and the
        /// deepest key. An empty dictionary therefore yields Depth.
        /// </summary>
        private double DepthByProbes(Dictionary<double, double> probes)
        {
            if (probes == null)
            {
                return 0;
            }

            var maxDepth = probes.Count != 0
                ? probes.Keys.Max()
                : 0.0;

            return Math.Max(Depth, maxDepth);
        }
    }

    #endregion Depth
}
