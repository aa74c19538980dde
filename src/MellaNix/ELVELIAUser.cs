/*
 * Holds a user's account ID, GoogleID, FBUserID, GameCenterID, CustomID and nickname as settable
 * strings. An instance can be created empty, from a JSON object, or from six given values.
 */
namespace MellaNix
{
    public class ELVELIAUser
    {
        public ELVELIAUser()
        {

        }

        /// <summary>
        /// Each missing JSON field becomes an empty string and each present one is trimmed. For
        /// example, {"id":" 42 "} gives ELVELIAUserID "42" and empty strings for the other five.
        /// </summary>
        public ELVELIAUser(JSONObject userJSON)
        {
            this.ELVELIAUserID = userJSON.GetField("id") == null ? string.Empty : userJSON.GetField("id").str.Trim();
            this.GoogleID = userJSON.GetField("google_id") == null ? string.Empty : userJSON.GetField("google_id").str.Trim();
            this.FBUserID = userJSON.GetField("fb_id") == null ? string.Empty : userJSON.GetField("fb_id").str.Trim();
            this.GameCenterID = userJSON.GetField("gamecenter_id") == null ? string.Empty : userJSON.GetField("gamecenter_id").str.Trim();
            this.CustomID = userJSON.GetField("custom_id") == null ? string.Empty : userJSON.GetField("custom_id").str.Trim();
            this.UserNick = userJSON.GetField("nick") == null ? string.Empty : userJSON.GetField("nick").str.Trim();
        }

        /// <summary>
        /// Stores the values exactly as given, without the trimming or the missing-to-empty
        /// handling of the JSON constructor.
        /// </summary>
        public ELVELIAUser(string ELVELIAUserID, string GoogleID, string FBUserID, string GameCenterID, string CustomID, string UserNick)
        {
            this.ELVELIAUserID = ELVELIAUserID;
            this.GoogleID = GoogleID;
            this.FBUserID = FBUserID;
            this.GameCenterID = GameCenterID;
            this.CustomID = CustomID;
            this.UserNick = UserNick;
        }

        public string ELVELIAUserID { get; set; }
        public string GoogleID { get; set; }
        public string FBUserID { get; set; }
        public string GameCenterID { get; set; }
        public string CustomID { get; set; }
        public string UserNick { get; set; }
    }
}
