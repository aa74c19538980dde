/*
 * Holds one shop row and serializes it through BinaryCodec, with Decode reading fields in exactly
 * the order Encode writes them. GetSize adds the three ints at 4 bytes each and the three strings
 * by BinaryCodec.Size. It sums in declaration order, which gives the same total. Encode and Decode
 * return false at their first failed call.
 */
namespace db {
    /// <summary>
    /// The fields are declared in a different order from how they are stored: index, hint and bonus
    /// as ints, then google_IAP, apple_IAP and textid as strings.
    /// </summary>
    public class DB_Shop {
        private int                     _index = 0;
        private string                  _google_IAP = string.Empty;
        private string                  _apple_IAP = string.Empty;
        private int                     _hint = 0;
        private int                     _bonus = 0;
        private string                  _textid = string.Empty;

        // copy construction
        public DB_Shop() {
        }

        /// <summary>
        /// Copies all six values from rho through the properties.
        /// </summary>
        public DB_Shop(DB_Shop rho) {
            this.index = rho.index;
			this.google_IAP = rho.google_IAP;
			this.apple_IAP = rho.apple_IAP;
			this.hint = rho.hint;
			this.bonus = rho.bonus;
			this.textid = rho.textid;
		}
		
		public int index {
            get {
                return _index;
            }
            set {
                _index = value;
            }
        }

        public string google_IAP {
            get {
                return _google_IAP;
            }
            set {
                _google_IAP = value;
            }
        }

        public string apple_IAP {
            get {
                return _apple_IAP;
            }
            set {
                _apple_IAP = value;
            }
        }

        public int hint {
            get {
                return _hint;
            }
            set {
                _hint = value;
            }
        }

        public int bonus {
            get {
                return _bonus;
            }
            set {
                _bonus = value;
            }
        }

        public string textid {
            get {
                return _textid;
            }
            set {
                _textid = value;
            }
        }


        /// <summary>
        /// Counts 12 bytes of ints plus the three strings. Strings of size 8, 8 and 6 give 34 in
        /// total.
        /// </summary>
        public uint GetSize() {
            uint size = 0;

            // index
            size += sizeof(int);

            // google_IAP
            size += BinaryCodec.Size(google_IAP);

            // apple_IAP
            size += BinaryCodec.Size(apple_IAP);

            // hint
            size += sizeof(int);

            // bonus
            size += sizeof(int);

            // textid
            size += BinaryCodec.Size(textid);
            return size;
        }

        public bool Encode(BinaryEncoder encoder) {
            // index
            if (!BinaryCodec.Encode(encoder, index)) {
                return false;
            }

            // hint
            if (!BinaryCodec.Encode(encoder, hint)) {
                return false;
            }

            // bonus
            if (!BinaryCodec.Encode(encoder, bonus)) {
                return false;
            }

            // google_IAP
            if (!BinaryCodec.Encode(encoder, google_IAP)) {
                return false;
            }

            // apple_IAP
            if (!BinaryCodec.Encode(encoder, apple_IAP)) {
                return false;
            }

            // textid
            if (!BinaryCodec.Encode(encoder, textid)) {
                return false;
            }

            return true;
        }

        public bool Decode(BinaryDecoder decoder) {
            // index
            {
                // Decode's order matches Encode's. Reordering either one alone would assign the
                // bytes written for one field to another.
                int val;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                index = val;
            }

            // hint
            {
                int val;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                hint = val;
            }

            // bonus
            {
                int val;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                bonus = val;
            }

            // google_IAP
            if (!BinaryCodec.Decode(decoder, out _google_IAP)) {
                return false;
            }

            // apple_IAP
            if (!BinaryCodec.Decode(decoder, out _apple_IAP)) {
                return false;
            }

            // textid
            if (!BinaryCodec.Decode(decoder, out _textid)) {
                return false;
            }

            return true;
        }
    }
}
