using UnityEngine;

namespace MellaNix
{
    /// <summary>
    /// The platform SDK's log: Info and Error go to the engine's log with a "[MellaNix]" tag.
    /// </summary>
    public static class ELVELIALog
    {
        public static void Info(string message)
        {
            Debug.Log("[MellaNix] " + message);
        }

        public static void Error(string message)
        {
            Debug.LogError("[MellaNix] " + message);
        }
    }
}
