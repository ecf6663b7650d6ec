using System.Collections.Generic;
using DRARARO_Utils.DBAccess;

namespace BelsaTra.DataAccess
{
    /// <summary>
    /// Хранилище производных от Table объектов и запросы к базе
    /// </summary>
    public abstract class EntityRepository<T> where T : DRARARO_Utils.IEntity
    {

        protected readonly Dictionary<int, T> entities = new Dictionary<int, T>();

        /// <summary>
        /// Loads on first access. If LoadInternal does not put the id into entities, the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public virtual T GetById(int id)
        {
            LazyLoad(id);
            return entities[id];
        }

        /// <summary>
        /// Ленивая загрузка из базы
        /// </summary>
        /// <param name="id"></param>
        private void LazyLoad(int id)
        {
            if (!entities.ContainsKey(id))
                Load(new List<int> { id });
        }

        /// <summary>
        /// Checks only what is already cached and never loads.
        /// </summary>
        public bool Contains(int id)
        {
            return entities.ContainsKey(id);
        }


        public void Load(List<int> ids)
        {
            LoadInternal(ids);
        }

        /// <summary>
        /// The base does nothing. Derived repositories must fill entities here for GetById to work.
        /// </summary>
        protected virtual void LoadInternal(List<int> ids)
        {

        }
    }
}
