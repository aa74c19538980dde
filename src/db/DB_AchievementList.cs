/*
 * Serializes a list of DB_Achievement as a ushort count followed by each item's own encoding.
 * GetSize returns 2 bytes plus every item's GetSize. Decode appends to the existing items instead
 * of replacing them.
 */
using System.Collections.Generic;

namespace db {
    public class DB_AchievementList : IDatabase {
        private List<DB_Achievement> _items = new List<DB_Achievement>();

        public DB_AchievementList() {
        }

        public List<DB_Achievement> items {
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
                DB_Achievement item = items[i];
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
                DB_Achievement item = items[i];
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
            // Reserves room for the incoming items on top of those already held. For 3 held and a
            // length of 4, Capacity becomes 7.
            items.Capacity = items.Count + length;

            for (int i = 0; i < length; ++i) {
                DB_Achievement item = new DB_Achievement();
                // On failure, the items decoded so far stay in the list.
                if (!item.Decode(decoder)) {
                    return false;
                }
                items.Add(item);
            }
            return true;
        }
    }
}
