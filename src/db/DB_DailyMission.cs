/*
 * Holds one daily mission row, a prefab name and a DailyMissionType, and serializes prefabName
 * through BinaryCodec followed by dailyGroupType as an int. GetSize returns
 * BinaryCodec.Size(prefabName) plus 4 bytes. Decode reads in the same order and returns false at
 * the first failed read.
 */
namespace db {
    public class DB_DailyMission {
        private string                  _prefabName = string.Empty;
        private DailyMissionType        _dailyGroupType = 0;

        // copy construction
        public DB_DailyMission() {
        }

        public DB_DailyMission(DB_DailyMission rho) {
            this.prefabName = rho.prefabName;
			this.dailyGroupType = rho.dailyGroupType;
        }
		
		public string prefabName {
            get {
                return _prefabName;
            }
            set {
                _prefabName = value;
            }
        }

        public DailyMissionType dailyGroupType {
            get {
                return _dailyGroupType;
            }
            set {
                _dailyGroupType = value;
            }
        }


        public uint GetSize() {
            uint size = 0;

            // prefabName
            size += BinaryCodec.Size(prefabName);

            // dailyGroupType
            size += sizeof(int);
            return size;
        }

        public bool Encode(BinaryEncoder encoder) {
            // prefabName
            if (!BinaryCodec.Encode(encoder, prefabName)) {
                return false;
            }

            // dailyGroupType
            {
                // The enum is written as its int value so Decode can cast it back.
                int val = (int)dailyGroupType;
                if (!BinaryCodec.Encode(encoder, val)) {
                    return false;
                }
            }

            return true;
        }

        public bool Decode(BinaryDecoder decoder) {
            // prefabName
            if (!BinaryCodec.Decode(decoder, out _prefabName)) {
                return false;
            }

            // dailyGroupType
            {
                int val = 0;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                // The cast accepts any int, so a value with no DailyMissionType member comes back
                // unchanged.
                _dailyGroupType = (DailyMissionType)val;
            }

            return true;
        }
    }
}
