/*
 * A borehole layer that publishes its own changes and also listens to other layers. Notify sends
 * updates to observers whose type name lacks "Drawer" before those whose name contains it. A
 * Height change also asks the host Boreholl to adjust the following layer. As an observer, a layer
 * copies the sender's OrderGeoEge and rebroadcasts it, and the updating flag stops that echo from
 * coming back into itself. Depth comes from a delegate, and absolute heights come from the host's
 * CoordZ.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BelsaTra.Core;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    /// <summary>
    /// Слой
    /// </summary>
    public sealed class GeoLayer : IObservable<GeoLayer>, IObserver<GeoLayer>, IDisposable, IExtensive, DRARARO_Utils.IEntity
    {
        private int capability;
        private double height;
        private Boreholl host;
        private GeoEge geoEge;

        /// <summary>
        /// Kept apart from geoEge. OnNext overwrites this one from other layers, while geoEge is
        /// set only by the constructor, Empty and Clone.
        /// </summary>
        private GeoEge orderGeoEge;

        /// <summary>
        /// Depth comes from the host's LayerDepth, so boreholl must not be null here. The factories
        /// below use the other constructor with a null or given host and a constant zero depth.
        /// </summary>
        public GeoLayer(Boreholl boreholl) : this(boreholl, boreholl.LayerDepth)
        {
        }
        private readonly List<IObserver<GeoLayer>> observers = new List<IObserver<GeoLayer>>();
        /// <summary>
        /// True only while Notify is broadcasting. OnNext checks it to drop notifications that loop
        /// back to this layer.
        /// </summary>
        private bool updating = false;
        private readonly Func<GeoLayer, double> getDepth;
        private int id;

        /// <summary>
        /// Orders observers so that those whose type name contains "Drawer" come last in Notify.
        /// </summary>
        private readonly IComparer<string> comparer = new CompareByContain("Drawer");

        public GeoLayer(Boreholl boreholl, Func<GeoLayer, double> getDepth)
        {
            host = boreholl;
            geoEge = new GeoEge();
            orderGeoEge = new GeoEge();
            this.getDepth = getDepth;
        }

        /// <summary>
        /// Уникальный идентификатор слоя
        /// </summary>
        public int Id
        {
            get { return id; }
            // A negative id counts as not yet saved, and assigning a new value moves it into
            // OldId. Example: on a fresh layer (id 0), Id = -5 leaves OldId null. Then Id = 42
            // sets OldId to -5. A further Id = 43 throws, because OldId is set and id is positive.
            set
            {
                // Если еще присутствовал старый отрицательный идентификатор
                if (OldId != null && id > 0)
                {
                    throw new InvalidOperationException("Attempt saving saved layer " + "OldId=" + OldId.Value + " newId=" + value);
                }
                if (id < 0)
                {
                    OldId = id;
                }
                id = value;
            }
        }

        /// <summary>
        /// Идентификатор до сохранения
        /// </summary>
        public int? OldId { get; set; }


        ///<summary>
        ///Порядковый номер
        ///</summary>
        public int Number { get; set; }

        /// <summary>
        /// Описание ГЭЭ
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Высота слвоя(в метрах)
        /// </summary>
        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                // Changes of 0.0001 or less are ignored. Observers are notified first, then the
                // host adjusts the next layer using the previous height.
                if (Math.Abs(height - value) > Constants.Precision)
                {
                    double oldHeight = height;
                    height = value;
                    Notify();
                    host.UpdateNextLayer(this, oldHeight);
                }
            }
        }

        /// <summary>
        /// Глубина залегания относительно поверхности земли
        /// </summary>
        public double Depth
        {
            // Computed on every read by the delegate given at construction.
            get { return getDepth(this); }
        }

        /// <summary>
        /// Абсолютная глубина залегания 
        /// </summary>
        public double AbsDepth
        {
            get { return host.CoordZ - Depth; }
        }

        /// <summary>
        /// Кровля слоя
        /// </summary>
        public double AbsTop
        {
            // Adds Height to AbsDepth: with CoordZ 150, Depth 3 and Height 1, AbsDepth is 147 and
            // AbsTop is 148.
            get { return host.CoordZ - Depth + Height; }
        }

        /// <summary>
        /// Позиция  
        /// (Порядковый номер при выборе в файл ЕГЭ)
        /// </summary>
        public double Mark { get; set; }

        /// <summary>
        /// Штриховка ГЭЭ
        /// </summary>
        public string Patterns { get { return GeoEge.Patterns; } }

        /// <summary>
        /// Цвет ГЭЭ
        /// </summary>
        public Color Color { get { return GeoEge.Color; } }

        /// <summary>
        /// Номер ГЭЭ
        /// </summary>
        public string NumberEGE { get { return GeoEge.NumberEGE; } }

        /// <summary>
        /// Геологический возраст
        /// </summary>
        public string GeoAge { get { return geoEge.GeoAge; } }

        /// <summary>
        /// ГЭЭ пришедшая из справочника
        /// </summary>
        public GeoEge GeoEge
        {
            get { return geoEge; }
        }

        /// <summary>
        /// ГЭЭ видоизменённая командой лабиринт
        /// </summary>
        public GeoEge OrderGeoEge
        {
            get { return orderGeoEge; }
            // OnNext replaces the whole object with a fresh copy, so code still holding the old
            // object does not see later values.
            set {
                orderGeoEge = value; }
        }

        /// <summary>
        /// Скважина, к которой принадлежит данный слой
        /// </summary>
        public Boreholl Hole
        {
            get { return host; }
        }

        /// <summary>
        /// The only way to change the host after construction. Layers from Clone and the first two
        /// Empty overloads start with no host. Next, Previous, AbsDepth, AbsTop, ShouldBeTruncated
        /// and Height changes all dereference the host.
        /// </summary>
        public void SetHole(Boreholl hole)
        {
            host = hole;
        }


        /// <summary>
        /// Слой, следующий за данным
        /// </summary>
        public GeoLayer Next
        {
            get { return host.NextLayer(this); }
        }

        /// <summary>
        /// Слой, предшествующий данному
        /// </summary>
        public GeoLayer Previous
        {
            get { return host.PreviousLayer(this); }
        }

        public int Capability
        {
            get { return capability; }
            set
            {
                // Plain integer comparison, so any different value notifies.
                if (capability != value)
                {
                    capability = value;
                    Notify();
                }
            }
        }

        /// <summary>
        /// Unlike the Height setter, this sets height with no precision check and leaves the next
        /// layer alone. Observers are still notified.
        /// </summary>
        internal void SetHeight(double value)
        {
            height = value;
            Notify();
        }

        public void Dispose()
        {
            OnCompleted();
        }

        public IDisposable Subscribe(IObserver<GeoLayer> observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
            return new Unsubscriber<GeoLayer>(observers, observer);
        }

        /// <summary>
        /// Returns the current observers that are of type T, in subscription order.
        /// </summary>
        public List<T> DependentItems<T>()
        {
            return observers.OfType<T>().ToList();
        }



        /// <summary>
        /// Equality is identity. Two different objects with the same Id throw instead of returning
        /// false. Subscribe's Contains check and UnSubscribe compare observers through Equals, so
        /// they can throw the same way when those observers are layers.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GeoLayer other)) return false;
            if (Id == other.Id && !(ReferenceEquals(this, other)))
            {
                throw new InvalidOperationException("Was created any layers with some Id");
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            // Object identity hash, which matches the reference equality in Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Host is null and depth is always 0. Both element records start as GeoEge.Empty, and pId
        /// goes through the Id setter.
        /// </summary>
        public static GeoLayer Empty(int pId)
        {
            return new GeoLayer(null, l => 0.0)
            {
                geoEge = GeoEge.Empty,
                orderGeoEge = GeoEge.Empty,
                Id = pId
            };
        }
        /// <summary>
        /// Each of the two records gets its own clone of the given geoEge.
        /// </summary>
        public static GeoLayer Empty(int pId, GeoEge geoEge)
        {
            return new GeoLayer(null, l => 0.0)
            {
                geoEge = geoEge.Clone(),
                orderGeoEge = geoEge.Clone(),
                Id = pId
            };
        }

        /// <summary>
        /// Keeps the host, but GeoEge is always GeoEge.Empty. Only OrderGeoEge uses the argument,
        /// falling back to GeoEge.Empty when it is null.
        /// </summary>
        public static GeoLayer Empty(Boreholl hole, int pId, GeoEge geoEge = null)
        {
            return new GeoLayer(hole, l => 0.0)
            {
                geoEge = GeoEge.Empty,
                orderGeoEge = geoEge ?? GeoEge.Empty,
                Id = pId
            };
        }

        /// <summary>
        /// Copies only Description plus clones of both element records. The clone has no host, zero
        /// depth, and default Height, Number, Mark and Capability.
        /// </summary>
        public GeoLayer Clone(int pId)
        {
            return new GeoLayer(null, l => 0.0)
            {
                Description = Description,
                geoEge = GeoEge.Clone(),
                orderGeoEge = OrderGeoEge.Clone(),
                Id = pId
            };
        }


        public void Notify()
        {
            // Set before the loop so that OnNext on this layer ignores any notification that
            // cycles back while observers run.
            updating = true;
            // Сперва нужно обновить слой в слоевой колонке, потом в профиле.
            var observersCopy = new List<IObserver<GeoLayer>>(observers);
            // Sorting a copy leaves the subscription list untouched and lets observers unsubscribe
            // while they are being notified.
            observersCopy.Sort((x, y) => comparer.Compare(x.GetType().Name, y.GetType().Name));
            foreach (var observer in observersCopy)
            {
                observer.OnNext(this);
            }
            updating = false;
        }

        /// <summary>
        /// Two layers subscribed to each other: A.Notify sets A.updating. B.OnNext copies A's
        /// OrderGeoEge and calls B.Notify. B.Notify calls back into A.OnNext, which returns at
        /// once, ending the loop.
        /// </summary>
        public void OnNext(GeoLayer value)
        {
            if (updating)
                return;
            // A new GeoEge with copied fields, so this layer never shares the sender's object.
            OrderGeoEge = new GeoEge();
            OrderGeoEge.Id = value.OrderGeoEge.Id;
            OrderGeoEge.Patterns = value.OrderGeoEge.Patterns;
            OrderGeoEge.Color = value.OrderGeoEge.Color;
            OrderGeoEge.NumberEGE = value.OrderGeoEge.NumberEGE;
            OrderGeoEge.GeoAge = value.OrderGeoEge.GeoAge;
            Notify();
        }

        public void OnError(Exception error)
        {
        }

        /// <summary>
        /// Forwards completion over a copy of the list, so observers that unsubscribe in response
        /// do not disturb the loop.
        /// </summary>
        public void OnCompleted()
        {
            var observersCopy = new List<IObserver<GeoLayer>>(observers);
            foreach (var observer in observersCopy)
            {
                observer.OnCompleted();
            }
        }

        /// <summary>
        /// Finds the last observer that Equals the argument and removes that one entry. Observers
        /// that are not subscribed are ignored.
        /// </summary>
        public void UnSubscribe(IObserver<GeoLayer> geoLayer)
        {
            IObserver<GeoLayer> observerCopy = null;
            foreach (var observer in observers)
                if (observer.Equals(geoLayer))
                    observerCopy = observer;
            if (observerCopy != null)
                observers.Remove(observerCopy);
        }

        public bool Deleted { get; set; }

        /// <summary>
        /// Слой подлежит усечению: верх директивы скважины не выше кровли слоя.
        /// </summary>
        public bool ShouldBeTruncated()
        {
            // False when the host has no directive top. With DepthByDirectiveTop 148, AbsTop 148.5
            // gives true and AbsTop 147 gives false.
            bool result = false;
            if (host.DepthByDirectiveTop != null)
            {
                result = host.DepthByDirectiveTop.Value <= AbsTop;
            }
            return result;
        }

        private static Action<int, GeoLayer> checkId = (i, l) => { };


        class CompareByContain : IComparer<string>
        {
            private readonly string pattern;

            public CompareByContain(string pattern)
            {
                this.pattern = pattern;
            }

            /// <summary>
            /// Returns 0 when both names or neither contain the pattern, 1 when only x does and -1
            /// when only y does, so matching names sort last.
            /// </summary>
            public int Compare(string x, string y)
            {
                bool xContain = x.Contains(pattern);
                bool yContain = y.Contains(pattern);
                if ((xContain && yContain) || (!xContain && !yContain))
                    return 0;
                if (xContain)
                    return 1;
                return -1;
            }
        }
    }
}
