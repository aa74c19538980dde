/*
 * Holds one achievement row and writes and reads it in a fixed order: index, type as an int,
 * condition, googleID, appleID. GetSize adds up the same five fields, 4 bytes per int plus
 * BinaryCodec.Size for each string, so all three methods must change together. Encode and Decode
 * stop and return false at the first failed call.
 */
namespace db {
    public class DB_Achievement {
        private int                     _index = 0;
        private AchievementType         _type = 0;
        private int                     _condition = 0;
		private string                  _googleID = string.Empty;
		private string                  _appleID = string.Empty;

        // copy construction
        public DB_Achievement() {
        }

        /// <summary>
        /// Copies all five values from rho through the properties. The two strings share their
        /// references with rho.
        /// </summary>
        public DB_Achievement(DB_Achievement rho) {
            this.index = rho.index;
			this.type = rho.type;
			this.condition = rho.condition;
			this.googleID = rho.googleID;
			this.appleID = rho.appleID;
		}
		
		public int index {
            get {
                return _index;
            }
            set {
                _index = value;
            }
        }

        public AchievementType type {
            get {
                return _type;
            }
            set {
                _type = value;
            }
        }

        public int condition {
            get {
                return _condition;
            }
            set {
                _condition = value;
            }
        }
		

		public string googleID {
			get {
				return _googleID;
			}
			set {
				_googleID = value;
			}
		}
		
		
		public string appleID {
			get {
				return _appleID;
			}
			set {
				_appleID = value;
			}
		}


        /// <summary>
        /// Counts three 4-byte ints plus both strings. For example, two strings whose
        /// BinaryCodec.Size is 5 each give 12 + 10 = 22.
        /// </summary>
        public uint GetSize() {
            uint size = 0;

            // index
            size += sizeof(int);

            // type
            size += sizeof(int);
			
			// condition
            size += sizeof(int);
			
			// googleID
            size += BinaryCodec.Size(googleID);
			
			// appleID
            size += BinaryCodec.Size(appleID);
            return size;
        }

        public bool Encode(BinaryEncoder encoder) {
            // index
            if (!BinaryCodec.Encode(encoder, index)) {
                return false;
            }

            // type
            {
                // The enum goes out as its underlying int value, and Decode casts it back.
                int val = (int)type;
                if (!BinaryCodec.Encode(encoder, val)) {
                    return false;
                }
            }


			// condition
            if (!BinaryCodec.Encode(encoder, condition)) {
                return false;
            }
			
			// googleID
            if (!BinaryCodec.Encode(encoder, googleID)) {
                return false;
            }
			
			// appleID
            if (!BinaryCodec.Encode(encoder, appleID)) {
                return false;
            }

            return true;
        }

        public bool Decode(BinaryDecoder decoder) {
            // index
            {
                int val;
                // Reads must follow Encode's order exactly, because the stream carries no field
                // tags. Swapping two reads would shift every value after them.
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                index = val;
            }

            // type
            {
                int val = 0;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                // The cast accepts any int, so a stored value that names no AchievementType member
                // still comes back unchanged.
                _type = (AchievementType)val;
            }

			// condition
            {
                int val;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                condition = val;
            }
			
			// googleID
            if (!BinaryCodec.Decode(decoder, out _googleID)) {
                return false;
            }
			
			// appleID
            if (!BinaryCodec.Decode(decoder, out _appleID)) {
                return false;
            }

            return true;
        }
    }
}
