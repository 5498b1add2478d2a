/*
 * Pools FloatColor buffers for reuse. GetAllocatedMemory takes a big-enough array from the pool or
 * allocates a new one, ReleaseAllocatedMemory returns it, and ClearCache empties the pool, all
 * under one static lock.
 */
namespace RalteNia.PhotoTouch.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using RalteNia.PhotoLibrary.Color;

    public class MemoryCache
    {
        private IList<FloatColor[]> AllocatedMemoryCache { get; set; }

        public MemoryCache()
        {
            AllocatedMemoryCache = new List<FloatColor[]>();
        }

        public FloatColor[] GetAllocatedMemory(int width, int height)
        {
            FloatColor[] allocatedMemory = null;

            lock (syncObject)
            {
                // First fit, so the array can be longer than requested: with pooled lengths 100
                // and 400, a 10x20 request gets the 400 array, with its old contents left in
                // place.
                allocatedMemory = AllocatedMemoryCache.FirstOrDefault(cachedMemory => cachedMemory.Length >= width * height);
                
                if (allocatedMemory != null)
                {
                    AllocatedMemoryCache.Remove(allocatedMemory);
                    return allocatedMemory;
                }
                else
                {
                    // On a miss the oldest pooled array is dropped before allocating, so a 30x30
                    // request with only a 100-element array pooled discards it and allocates 900.
                    if (AllocatedMemoryCache.Count > 0)
                    {
                        AllocatedMemoryCache.RemoveAt(0);
                    }
                }
            }

            return CreateFloatMatrix(width, height);
        }

        public void ReleaseAllocatedMemory(FloatColor[] allocatedMemory)
        {
            lock (syncObject)
            {
                AllocatedMemoryCache.Add(allocatedMemory);
            }
        }

        public void ClearCache()
        {
            lock (syncObject)
            {
                AllocatedMemoryCache.Clear();
            }
        }

        private FloatColor[] CreateFloatMatrix(int width, int height)
        {
            return new FloatColor[width * height];
        }

        private static object syncObject = new object();
    }
}
