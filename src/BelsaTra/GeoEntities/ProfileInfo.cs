/*
 * Lightweight copy of a profile: an id, a name and holes keyed by their order number. It is filled
 * through an explicit cast from Profile.
 */
using System.Collections.Generic;
using BelsaTra.BusinessEntities;
using DRARARO_Utils;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities {
    public class ProfileInfo : IGeoEntity, IEntity {

        public ProfileInfo() {
            Chain = new Dictionary<int, Hole>();
        }

        /// <summary>
        /// Id профиля
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Имя профиля
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Map<Порядковый номер в командной,Hole>
        /// </summary>
        public Dictionary<int, Hole> Chain { get; set; }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the number is already in use.
        /// </summary>
        public void AddHole(int i, Hole hole) {
            Chain.Add(i,hole);
        }

        /// <summary>
        /// Name takes the profile's NumberRoman. Each ActualChains entry becomes a Hole under the
        /// same key, with its X and Y coordinates, its Id, and its CoordZ as Z. Depth stays 0.
        /// </summary>
        public static explicit operator ProfileInfo(Profile profile) {
            var result = new ProfileInfo() {
                Id = profile.Id,
                Name = profile.NumberRoman
            };
            foreach (var pair in profile.ActualChains) {
                result.AddHole(pair.Key, new Hole(pair.Value.CoordX, pair.Value.CoordY) {
                    Id = pair.Value.Id,
                    Z = pair.Value.CoordZ
                });
            }
            return result;
        }

        #region IGeoEntity Members

		public bool Deleted { get; set; }
        #endregion
    }
}
