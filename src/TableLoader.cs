/*
 * Reads encrypted binary data tables from Resources and starts the table singletons.
 * ReadDataTable_Resource builds the Resources path, loads the asset as a TextAsset and
 * XOR-decrypts its bytes. It then hands a BinaryDecoder over those bytes to a table's callback and
 * returns that callback's result. AllScriptLoadAsync_Internal is a coroutine that runs each
 * table's CreateInstance in turn.
 */
using System.Collections;
using System.Text;
using System.IO;
using UnityEngine;

using System.Collections.Generic;

using XOR;

using ICSharpCode.SharpZipLib.Zip;

public static class TableLoader {

	/// <summary>
	/// Fixed key bytes used to decrypt every table read.
	/// </summary>
	private static readonly byte[] encryptKey = System.Text.Encoding.UTF8.GetBytes("TABLE_ENCRYPTION_KEY_PLACEHOLDER");

    private delegate void Callback();
	/// <summary>
	/// A table's decode step; it returns false when the bytes cannot be decoded.
	/// </summary>
	public delegate bool OnReadDataTable(BinaryDecoder decoder);

	public static IEnumerator AllScriptLoadAsync_Internal()
	{
        // Settings load first; each later table loads in a following frame, because every step
        // yields until the end of the frame.
        List<TableLoader.Callback> loadList = new List<TableLoader.Callback>();
        loadList.Add(TableSettings.CreateInstance);
        loadList.Add(TableText.CreateInstance);
        loadList.Add(TableStage.CreateInstance);
        loadList.Add(TableTutorial.CreateInstance);
        loadList.Add(TableShop.CreateInstance);
        loadList.Add(TableAchievement.CreateInstance);

        foreach (var loading in loadList)
        {
            loading();
            yield return new WaitForEndOfFrame();
        }
	}

    #region ReadDataTable
    public static bool ReadDataTable_Resource(string path, OnReadDataTable onReadDataTable)
    {
        // A null callback returns false before anything is loaded, and nothing is logged.
        if (onReadDataTable == null) return false;

        bool success = false;

        string completedPath = GetDataTablePath(path);

        byte[] data = null;

        TextAsset ta = Resources.Load(completedPath, typeof(TextAsset)) as TextAsset;

        // A missing asset leaves success false, so it is logged the same way as a callback that
        // returns false.
        if (null != ta && ta.bytes != null)
        {
            data = XOREncryption.Decrypt(ta.bytes, encryptKey);

            // The stream is disposed once the callback returns, so the callback must finish all
            // decoding before returning.
            using (Stream stream = new MemoryStream(data))
            {
                BinaryDecoder decoder = new BinaryDecoder(stream);
                success = onReadDataTable(decoder);
            }
        }

        if (success == false)
        {
            Debug.LogError(string.Format("[DataTable] '{0}' Resource Failed to read", completedPath));
        }

        return success;
    }
    #endregion

    /// <summary>
    /// Prefixes the Resources folder, e.g. "Settings_Database" becomes
    /// "DataTable/Settings_Database".
    /// </summary>
    private static string GetDataTablePath(string path)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("DataTable/");
		sb.Append(path);
		return sb.ToString();
	}
}
