/*
 * Holds one daily mission group row of six fields and serializes them in declaration order:
 * dailyGroupType as an int, dailyGroupTitle, unlockType as an int, unlockChapter, unlockCondition
 * and hint. GetSize mirrors that layout, Encode writes it and Decode reads it back, so adding or
 * moving a field must change all three. Encode and Decode each return false at the first failed
 * call, and a failed Decode leaves the fields read before it already overwritten.
 */
namespace db {
    public class DB_DailyMissionGroup {
        private DailyMissionType        _dailyGroupType = 0;
        private string                  _dailyGroupTitle = string.Empty;
        private UnlockType              _unlockType = 0;
        private string                  _unlockChapter = string.Empty;
        private int                     _unlockCondition = 0;
        private int                     _hint = 0;

        // copy construction
        public DB_DailyMissionGroup() {
        }

        /// <summary>
        /// Copies all six values from rho through the properties.
        /// </summary>
        public DB_DailyMissionGroup(DB_DailyMissionGroup rho) {
            this.dailyGroupType = rho.dailyGroupType;
			this.dailyGroupTitle = rho.dailyGroupTitle;
			this.unlockType = rho.unlockType;
			this.unlockChapter = rho.unlockChapter;
			this.unlockCondition = rho.unlockCondition;
			this.hint = rho.hint;
		}
		
		public DailyMissionType dailyGroupType {
            get {
                return _dailyGroupType;
            }
            set {
                _dailyGroupType = value;
            }
        }

        public string dailyGroupTitle {
            get {
                return _dailyGroupTitle;
            }
            set {
                _dailyGroupTitle = value;
            }
        }

        public UnlockType unlockType {
            get {
                return _unlockType;
            }
            set {
                _unlockType = value;
            }
        }

        public string unlockChapter {
            get {
                return _unlockChapter;
            }
            set {
                _unlockChapter = value;
            }
        }

        public int unlockCondition {
            get {
                return _unlockCondition;
            }
            set {
                _unlockCondition = value;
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


        /// <summary>
        /// Four ints take 16 bytes, and the two strings add their BinaryCodec sizes. With a title
        /// of size 10 and a chapter of size 6, the total is 32.
        /// </summary>
        public uint GetSize() {
            uint size = 0;

            // dailyGroupType
            size += sizeof(int);

            // dailyGroupTitle
            size += BinaryCodec.Size(dailyGroupTitle);

            // unlockType
            size += sizeof(int);

            // unlockChapter
            size += BinaryCodec.Size(unlockChapter);

            // unlockCondition
            size += sizeof(int);

            // hint
            size += sizeof(int);
            return size;
        }

        public bool Encode(BinaryEncoder encoder) {
            // dailyGroupType
            {
                // Both enums are stored as their underlying int values, matching the sizeof(int)
                // counted for them in GetSize.
                int val = (int)dailyGroupType;
                if (!BinaryCodec.Encode(encoder, val)) {
                    return false;
                }
            }

            // dailyGroupTitle
            if (!BinaryCodec.Encode(encoder, dailyGroupTitle)) {
                return false;
            }

            // unlockType
            {
                int val = (int)unlockType;
                if (!BinaryCodec.Encode(encoder, val)) {
                    return false;
                }
            }

            // unlockChapter
            if (!BinaryCodec.Encode(encoder, unlockChapter)) {
                return false;
            }

            // unlockCondition
            if (!BinaryCodec.Encode(encoder, unlockCondition)) {
                return false;
            }

            // hint
            if (!BinaryCodec.Encode(encoder, hint)) {
                return false;
            }

            return true;
        }

        public bool Decode(BinaryDecoder decoder) {
            // dailyGroupType
            {
                int val = 0;
                // Reads mirror Encode exactly, because the stream carries no field markers. An
                // extra or missing read would misalign every later field.
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                // The cast does not check the value, so an int with no DailyMissionType member is
                // kept as is. unlockType below behaves the same way.
                _dailyGroupType = (DailyMissionType)val;
            }

            // dailyGroupTitle
            if (!BinaryCodec.Decode(decoder, out _dailyGroupTitle)) {
                return false;
            }

            // unlockType
            {
                int val = 0;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                _unlockType = (UnlockType)val;
            }

            // unlockChapter
            if (!BinaryCodec.Decode(decoder, out _unlockChapter)) {
                return false;
            }

            // unlockCondition
            {
                int val;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                unlockCondition = val;
            }

            // hint
            {
                int val;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                hint = val;
            }

            return true;
        }
    }
}
