/*
 * Holds a numeric result code and a message, built directly or from a JSON object's id and msg
 * fields, with zero meaning success.
 */
namespace MellaNix
{

    public class ELVELIAResult
    {
        public const int SUCCESS = 0;

        private int code;
        private string message;

        public ELVELIAResult(int code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public ELVELIAResult(JSONObject resultJSON)
        {
            this.code = (int)resultJSON.GetField("id").n;
            this.message = resultJSON.GetField("msg").str;
        }

        /// <summary>
        /// Any nonzero code, including a negative one, counts as failure.
        /// </summary>
        public bool IsSuccess()
        {
            if (code == SUCCESS)
            {
                return true;
            }
            return false;
        }
    }
}
