namespace MellaNix.Native
{
    /// <summary>
    /// The billing response code the plugin reports as "errorCode" when a purchase fails
    /// (Google Play billing numbering).
    /// </summary>
    public enum iELVELIABillingErrorCode
    {
        BILLING_RESPONSE_RESULT_OK = 0,
        BILLING_RESPONSE_RESULT_USER_CANCELED = 1,
        BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE = 2,
        BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3,
        BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4,
        BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = 5,
        BILLING_RESPONSE_RESULT_ERROR = 6,
        BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7,
        BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8
    }
}
