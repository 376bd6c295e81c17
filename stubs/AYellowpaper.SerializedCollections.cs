// Stand-in for the AYellowpaper.SerializedCollections package; not the package itself.
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
