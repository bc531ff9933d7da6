/*
 * Keeps entities of type T in a dictionary keyed by an identifier that the repository itself
 * assigns, counting up from 1.
 */
using System.Collections.Generic;
using System.Threading;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    /// <summary>
    /// Implements a thread-safe in-memory repository pattern.
    /// Stores data in a <see cref="Dictionary{TKey,TValue}"/> and uses <see cref="ReaderWriterLockSlim"/> to ensure thread safety:
    /// - Multiple threads can read simultaneously.
    /// - Writers have exclusive access, blocking readers during updates.
    /// </summary>
    public class MemoryRepository<T> : IRepository<T> where T : Identity
    {
        private readonly Dictionary<int, T> _data = new();
        private readonly ReaderWriterLockSlim _lock = new();
        /// <summary>
        /// Only Add advances this counter, and only under the write lock, so ids are unique and
        /// never reused.
        /// </summary>
        private int _nextId = 1;

        public void Add(T item)
        {
            _lock.EnterWriteLock();
            try
            {
                // Any Id already set on the item is overwritten; three adds in a row get ids 1, 2
                // and 3.
                item.Id = _nextId++;
                _data[item.Id] = item;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public T GetById(int id)
        {
            _lock.EnterReadLock();
            try
            {
                if (_data.TryGetValue(id, out var item))
                {
                    return item;
                }
            }
            finally
            {
                _lock.ExitReadLock();
            }

            // The exception is raised after the read lock has been released, since the finally
            // block runs on leaving the try.
            throw new EntityNotFoundException(id);
        }

        public List<T> GetAll()
        {
            _lock.EnterReadLock();
            try
            {
                // The returned list is a new copy, so callers can iterate it without holding the
                // lock, though the entities in it are the stored objects themselves.
                return new List<T>(_data.Values);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        public void Update(T item)
        {
            _lock.EnterWriteLock();
            try
            {
                // Update never inserts: an item whose Id is not stored raises
                // EntityNotFoundException instead.
                if (_data.ContainsKey(item.Id))
                {
                    _data[item.Id] = item;
                    return;
                }
            }
            finally
            {
                _lock.ExitWriteLock();
            }

            throw new EntityNotFoundException(item.Id);
        }
    }
}
