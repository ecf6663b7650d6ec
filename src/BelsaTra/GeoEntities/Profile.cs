/*
 * Holds a profile's boreholes keyed by chain number and keeps those numbers consecutive when a
 * borehole is inserted. Save requests go out through the SaveProfile event, and XML creation is
 * handed to an action that callers can assign.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using BelsaTra;
using BelsaTra.GeoEntities;
using static DRARARO_Utils.Consts;

namespace BelsaTra.GeoEntities
{
    public class Profile : IGeoEntity
    {
        public event EventHandler SaveProfile;

        /// <summary>
        /// Copies the handler to a local before the null check, so an unsubscribe between the check
        /// and the call cannot lead to a null call.
        /// </summary>
        public void OnSaveProfile(EventArgs e)
        {
            var handler = SaveProfile;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Defaults to a no-op, so CreateXml can be invoked before anything is assigned. XmlIgnore
        /// keeps the delegate out of XML serialization.
        /// </summary>
        private Action createXml = () => { };

        #region Properties

        public Profile() { }

        public Profile(int ownerUserId, ProcessingStatus orderResultStatus)
        {
            OwnerUserId = ownerUserId;
            OrderResultStatus = orderResultStatus;
        }

        public int Id { get; set; }

        public int Number { get; set; }

        public string NumberRoman { get; set; }

        public int OrId { get; set; }

        public string OrderPermNum { get; set; }

        public string Name { get; set; }

        public Dictionary<int, Boreholl> Chains { get; set; }

        /// <summary>
        /// Builds a new dictionary on each read and leaves out boreholes whose state is Deleted.
        /// The remaining keys stay unchanged.
        /// </summary>
        public Dictionary<int, Boreholl> ActualChains
        {
            get
            {
                return Chains
                    .Where(keyValuePair => keyValuePair.Value.BorehollState != DataRowState.Deleted)
                    .ToDictionary(p => p.Key, p => p.Value);
            }
        }

        public List<GeoEge> GeoEges { get; set; }

        #region Xml

        public string BcXml { get; set; }

        public int OwnerUserId { get; private set; }

        public ProcessingStatus OrderResultStatus { get; private set; }

        [XmlIgnore]
        public Action CreateXml
        {
            get { return createXml; }
            set { createXml = value; }
        }

        #endregion Xml

        #endregion Properties

        #region Holes

        /// <summary>
        /// Inserts after position orderNum. Keys above orderNum move up by one, highest first so
        /// that no move collides, and then the new borehole takes orderNum + 1. Example: keys 1, 2,
        /// 3 with orderNum 1 give 1, the new borehole at 2, old 2 at 3 and old 3 at 4. Chains must
        /// be assigned before the call.
        /// </summary>
        public void AddHole(Boreholl boreholl, int orderNum)
        {
            var chainNumbers = Chains.Keys.ToList();
            chainNumbers.Sort((x, y) => -(Comparer<int>.Default.Compare(x, y)));

            foreach (var number in chainNumbers)
            {
                if (number <= orderNum)
                {
                    break;
                }

                var saveBoreholl = Chains[number];
                Chains.Remove(number);
                Chains.Add(number + 1, saveBoreholl);
            }

            Chains.Add(orderNum + 1, boreholl);
        }

        /// <summary>
        /// Removes the first key holding that borehole, compared by reference. Later keys are not
        /// renumbered.
        /// </summary>
        public bool RemoveHole(Boreholl boreholl)
        {
            if (Chains.ContainsValue(boreholl))
            {
                var key = Chains
                    .Where(pair => pair.Value == boreholl)
                    .Select(pair => pair.Key)
                    .FirstOrDefault();

                return Chains.Remove(key);
            }

            return false;
        }

        #endregion Holes

        public bool Deleted { get; set; }
    }
}
