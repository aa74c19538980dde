/*
 * Serializes DB_Shop rows as a ushort count followed by each row's encoding in list order. GetSize
 * is 2 plus every row's GetSize.
 */
using System.Collections.Generic;

namespace db {
    public class DB_ShopList : IDatabase {
        private List<DB_Shop> _items = new List<DB_Shop>();

        public DB_ShopList() {
        }

        public List<DB_Shop> items {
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
                DB_Shop item = items[i];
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
                DB_Shop item = items[i];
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
            // Decoded rows are appended after any already present, with Capacity raised once to
            // the combined count.
            items.Capacity = items.Count + length;

            for (int i = 0; i < length; ++i) {
                DB_Shop item = new DB_Shop();
                // A bad row returns false immediately, with the rows before it already in items.
                if (!item.Decode(decoder)) {
                    return false;
                }
                items.Add(item);
            }
            return true;
        }
    }
}
