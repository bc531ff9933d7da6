/*
 * Stores entities by their Identity Id. The queue service queues job.Id read right after Add, so
 * the id is expected to be set by then.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IRepository<T> where T : Identity
    {
        void Add(T item);
        T GetById(int id);
        List<T> GetAll();
        void Update(T item);
    }
}
