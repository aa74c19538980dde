/*
 * Holds one named integer setting and serializes it as settingName through BinaryCodec, then
 * settingValue as an int; Decode reads in that same order. GetSize returns
 * BinaryCodec.Size(settingName) plus 4 bytes. Encode and Decode return false at the first failed
 * call.
 */
namespace db {
    public class DB_ClientSettings {
        private string                  _settingName = string.Empty;
        private int                     _settingValue = 0;

        // copy construction
        public DB_ClientSettings() {
        }

        /// <summary>
        /// Copies both values from rho through the properties.
        /// </summary>
        public DB_ClientSettings(DB_ClientSettings rho) {
            this.settingName = rho.settingName;
			this.settingValue = rho.settingValue;
		}
		
		public string settingName {
            get {
                return _settingName;
            }
            set {
                _settingName = value;
            }
        }

        public int settingValue {
            get {
                return _settingValue;
            }
            set {
                _settingValue = value;
            }
        }


        public uint GetSize() {
            uint size = 0;

            // settingName
            size += BinaryCodec.Size(settingName);

            // settingValue
            size += sizeof(int);
            return size;
        }

        public bool Encode(BinaryEncoder encoder) {
            // settingName
            if (!BinaryCodec.Encode(encoder, settingName)) {
                return false;
            }

            // settingValue
            if (!BinaryCodec.Encode(encoder, settingValue)) {
                return false;
            }

            return true;
        }

        public bool Decode(BinaryDecoder decoder) {
            // settingName
            if (!BinaryCodec.Decode(decoder, out _settingName)) {
                return false;
            }

            // settingValue
            {
                int val;
                if (!BinaryCodec.Decode(decoder, out val)) {
                    return false;
                }
                settingValue = val;
            }

            return true;
        }
    }
}
