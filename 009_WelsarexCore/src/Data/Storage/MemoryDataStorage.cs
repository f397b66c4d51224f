/*
 * Keeps serialized objects and directed links between identities in memory: Store serializes an
 * object and its info record, with an ItemHash of the object bytes, into an entry keyed by
 * identity, and Load, LoadInfo, QueryInfo and LoadRawData read those bytes back. Links are a plain
 * list of from/to pairs that GetLinks filters, treating Guid.Empty as a wildcard for either end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Welsarex.Core.Data.Storage;

namespace Welsarex.Core.Data.Storage
{
    public class MemoryDataStorage : BaseDataStorage, IDataStorage, IRawStorage
    {
        public void ModifyLinks(Guid oldFrom, Guid oldTo, Guid newFrom, Guid newTo)
        {
            var links = GetLinks(oldFrom, oldTo);
            foreach (var link in links)
            {
                // Guid.Empty means keep the current end, so ModifyLinks(A, Empty, C, Empty)
                // repoints every link leaving A to leave C instead.
                if (newFrom != Guid.Empty)
                    link.From = newFrom;
                if (newTo != Guid.Empty)
                    link.To = newTo;
            }
        }

        private List<LinkEntry> GetLinks(Guid from, Guid to)
        {
            // Materialized with ToList so callers can remove entries from links while iterating
            // the result.
            return (from i in links
                where (@from == Guid.Empty || i.From == @from) && (to == Guid.Empty || i.To == to)
                select i).ToList();
        }

        private readonly Dictionary<Guid, DataEntry> storage = new Dictionary<Guid, DataEntry>();

        private class DataEntry
        {
            public Type Type { get; set; }
            public byte[] Info { get; set; }
            public byte[] Data { get; set; }
        }


        public T Load<T>(Guid identity)
        {
            DataEntry data;
            // A missing identity gives default(T), which is null for reference types.
            if (!storage.TryGetValue(identity, out data))
                return default(T);

            return this.LoadObject<T>(data.Data);
        }

        public void Store<T>(T data) where T: ISerializableObject
        {
            var identity = data.Identity;
            // The type recorded is the generic argument, not the runtime type, and QueryInfo
            // matches on it exactly.
            var entry = new DataEntry { Type = typeof(T) };

            using (var ms = new MemoryStream())
            {
                this.StoreObject(ms, data);
                entry.Data = ms.ToArray();
            }

            var info = this.CreateInfoData<T>(identity, data);
            info.InformationValues.Add("ItemHash", CalculateHash(entry.Data).ToString());

            using (var ms = new MemoryStream())
            {
                this.StoreObject(ms, info);
                entry.Info = ms.ToArray();
            }

            // Storing an identity again replaces its entry.
            storage[identity] = entry;
        }

        public bool Delete<T>(Guid identity)
        {
            return storage.Remove(identity);
        }

        private class LinkEntry
        {
            public Guid From { get; set; }
            public Guid To { get; set; }
        }

        private readonly List<LinkEntry> links = new List<LinkEntry>();

        public void StoreLink(Guid from, Guid to)
        {
            var entry = new LinkEntry { From = from, To = to };
            // Duplicates are kept, and DeleteLink removes all copies.
            links.Add(entry);
        }

        public void DeleteLink(Guid from, Guid to)
        {
            var cEntries = GetLinks(from, to);
            foreach (var entry in cEntries)
            {
                links.Remove(entry);
            }
        }

        public List<Guid> QueryLinks(Guid from, Guid to)
        {
            // With from empty the result lists sources, otherwise targets: for links (A,B) and
            // (C,B), QueryLinks(Empty, B) gives [A, C] and QueryLinks(A, Empty) gives [B].
            return (from e in GetLinks(@from, to)
                select @from == Guid.Empty ? e.From : e.To).ToList();
        }

        public IDataInformation LoadInfo<T>(Guid identity, string properties)
        {
            DataEntry data;
            if (!storage.TryGetValue(identity, out data))
                return null;

            return LoadInfoObject(data.Info);
        }

        public List<IDataInformation> QueryInfo<T>(Predicate<IDataInformation> predicate)
        {
            // Every entry of type T is deserialized before the predicate runs, and a null
            // predicate keeps all of them.
            return (from e in storage.Values
                where e.Type == typeof(T)
                select LoadInfoObject(e.Info) into d
                where predicate == null || predicate(d)
                select d).ToList();
        }

        public IEnumerable<KeyValuePair<Guid, Guid>> GetLinkMap()
        {
            return from le in links
                   select new KeyValuePair<Guid, Guid>(le.From, le.To);
        }

        public byte[] LoadRawData(Type t, Guid id)
        {
            // A missing identity yields null.
            if (!storage.TryGetValue(id, out var entry))
                return default;
            return entry.Data;
        }
    }
}
