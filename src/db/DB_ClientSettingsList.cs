/*
 * Stores DB_ClientSettings entries and serializes them as a ushort count followed by each entry in
 * list order, so Decode restores the same order. GetSize is 2 plus each entry's GetSize; for two
 * entries of 9 bytes each it returns 20.
 */
using System.Collections.Generic;

namespace db {
    public class DB_ClientSettingsList : IDatabase {
        private List<DB_ClientSettings> _items = new List<DB_ClientSettings>();

        public DB_ClientSettingsList() {
        }

        public List<DB_ClientSettings> items {
            get {
                return _items;
            }
            set {
                _items = value;
            }
        }

        public uint GetSize() {
            uint size = sizeof(ushort);
            for (int i = 0; i < items.Count; ++i) {
                DB_ClientSettings item = items[i];
                size += item.GetSize();
            }
            return size;
        }

        public bool Encode(BinaryEncoder encoder) {
            // length
            ushort length = (ushort)items.Count;
            if (!BinaryCodec.Encode(encoder, length)) {
                return false;
            }

            for (int i = 0; i < items.Count; ++i) {
                DB_ClientSettings item = items[i];
                if (!item.Encode(encoder)) {
                    return false;
                }
            }
            return true;
        }

        public bool Decode(BinaryDecoder decoder) {
            // length
            ushort length = 0;
            if (!BinaryCodec.Decode(decoder, out length)) {
                return false;
            }
            // Decode adds to any entries already present, and Capacity is raised once to fit them
            // all.
            items.Capacity = items.Count + length;

            for (int i = 0; i < length; ++i) {
                DB_ClientSettings item = new DB_ClientSettings();
                // A failed entry returns false, with the entries decoded before it already added.
                if (!item.Decode(decoder)) {
                    return false;
                }
                items.Add(item);
            }
            return true;
        }
    }
}
