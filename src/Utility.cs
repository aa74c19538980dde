/*
 * Static helpers shared across the UI: editor-only logging, enum parsing, visibility and
 * child-lookup extensions, memory cleanup, and restarting NGUI tweens from their start. Two string
 * cipher pairs turn UTF-8 text into Base64 and back, one with DES and a built-in key and one with
 * AES and a caller-supplied key. Each Decrypt only reverses the Encrypt of its own pair.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public static class Utility
{
	/// <summary>
	/// Calls to these, along with their argument expressions, compile away unless UNITY_EDITOR is
	/// defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void Log (string log)
	{
		Debug.Log (log);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void LogWarning (string log)
	{
		Debug.LogWarning (log);
	}

	/// <summary>
	/// Falls back to default(T) for a null or empty string, a non-enum T or a failed parse.
	/// Enum.Parse is case-sensitive, so "Play" gives StageState.Play but "play" gives NoPlay.
	/// </summary>
	public static T ParseAsEnum<T> (this string value)
	{
		Type enumType = typeof(T);
		if (!string.IsNullOrEmpty (value) && enumType.IsEnum)
		{
			try
			{
				return (T)Enum.Parse (enumType, value);
			}
			catch
			{
				return default(T);
			}
		}
		return default(T);
	}
		
	/// <summary>
	/// Every overload switches the whole GameObject, so children are hidden too, and MonoBehaviours
	/// on the object stop their Update and coroutines.
	/// </summary>
	public static void SetVisible (this UIButton button, bool visible)
	{
		button.gameObject.SetActive (visible);
	}

	public static void SetVisible (this UIWidget widget, bool visible)
	{
		widget.gameObject.SetActive (visible);
	}

	public static void SetVisible (this UIProgressBar progressBar, bool visible)
	{
		progressBar.gameObject.SetActive (visible);
	}

	public static void SetVisible (this Transform transform, bool visible)
	{
		transform.gameObject.SetActive (visible);
	}

	public static void SetVisible (this UIToggle toggle, bool visible)
	{
		toggle.gameObject.SetActive (visible);
	}

	/// <summary>
	/// childName is a path under parent, such as "Button/BtnLabel". The method logs a warning and
	/// returns null when the child or the component is missing.
	/// </summary>
	public static T GetComponent<T> (this Transform parent, string childName) where T : Component //parent간에 child이름이 아니면사용 불가
	{
		Transform child = parent.Find (childName);
		if (child != null)
		{
            T component = child.GetComponent<T>();
            if (component == null) {
                Debug.LogWarning(string.Format("{0} can't find component '{1}'", childName, typeof(T).Name), child);                
            }
            return component;
		}
		else
		{			
			Debug.LogWarning (parent.name + " can't find " + childName, parent);
		}
		return null;
	}
		
	/// <summary>
	/// Starts Resources.UnloadUnusedAssets without waiting for its AsyncOperation, then forces a
	/// full collection and waits for finalizers, which blocks the calling frame.
	/// </summary>
	public static void GetMemory()
	{
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
		GC.WaitForPendingFinalizers ();
	}

	/// <summary>
	/// Each tween helper does nothing when the component is absent; otherwise it rewinds the tween
	/// and enables it, so the tween plays from its start on every call.
	/// </summary>
	public static void UITweenPosition (this Transform transform)
	{
		TweenPosition tempPosition = transform.GetComponent<TweenPosition> ();
		if (tempPosition != null) {
			tempPosition.ResetToBeginning ();
			tempPosition.enabled = true;
		}
	}

	/// <summary>
	/// The target is set before rewinding, so the replay ends at vectorTo.
	/// </summary>
	public static void UITweenScale (this Transform transform, Vector3 vectorTo)
	{
		TweenScale tempScale = transform.GetComponent<TweenScale> ();
		if (tempScale != null) {
			tempScale.to = vectorTo;
			tempScale.ResetToBeginning ();
			tempScale.enabled = true;
		}
	}

	public static void UITweenScale (this Transform transform)
	{
		TweenScale tempScale = transform.GetComponent<TweenScale> ();
		if (tempScale != null) {
			tempScale.ResetToBeginning ();
			tempScale.enabled = true;
		}
	}

	public static void UITweenAlpha (this Transform transform)
	{
		TweenAlpha tempAlpha = transform.GetComponent<TweenAlpha> ();
		if (tempAlpha != null) {
			tempAlpha.ResetToBeginning ();
			tempAlpha.enabled = true;
		}
	}

	public static void UITweenRotation (this Transform transform)
	{
		TweenRotation tempRotation = transform.GetComponent<TweenRotation> ();
		if (tempRotation != null) {
			tempRotation.ResetToBeginning ();
			tempRotation.enabled = true;
		}
	}

	/// <summary>
	/// FlushFinalBlock must run before ToArray, or the padded last block would be missing. DES
	/// takes an 8-byte key and IV, and setting any other length throws.
	/// </summary>
	public static string Encrypt (string p_data)
	{
		using DESCryptoServiceProvider des = new DESCryptoServiceProvider ();
		des.Key = Encoding.ASCII.GetBytes ("YOUR_KEY");
		des.IV = Encoding.ASCII.GetBytes ("YOUR_KEY");

		using MemoryStream memoryStream = new MemoryStream ();
		using CryptoStream cryptoStream = new CryptoStream (memoryStream, des.CreateEncryptor (), CryptoStreamMode.Write);


		byte[] inputdata = Encoding.UTF8.GetBytes (p_data.ToCharArray ());
		cryptoStream.Write (inputdata, 0, inputdata.Length);

		cryptoStream.FlushFinalBlock ();
		return Convert.ToBase64String (memoryStream.ToArray ());
	}

	/// <summary>
	/// Takes Base64 and returns UTF-8 text. Bad Base64 throws FormatException, and a wrong key or
	/// damaged data usually throws CryptographicException at FlushFinalBlock.
	/// </summary>
	public static string Decrypt (string p_data)
	{
		using DESCryptoServiceProvider des = new DESCryptoServiceProvider ();
		des.Key = Encoding.ASCII.GetBytes ("YOUR_KEY");
		des.IV = Encoding.ASCII.GetBytes ("YOUR_KEY");

		using MemoryStream memoryStream = new MemoryStream ();
		using CryptoStream cryptoStream = new CryptoStream (memoryStream, des.CreateDecryptor (), CryptoStreamMode.Write);


		byte[] inputdata = Convert.FromBase64String (p_data);
		cryptoStream.Write (inputdata, 0, inputdata.Length);

		cryptoStream.FlushFinalBlock ();
		return Encoding.UTF8.GetString (memoryStream.ToArray ());
	}

	//text암호화
	public static string Encrypt (string input, string key)
	{
		// Null or empty input returns an empty string, and Decrypt of an empty string also returns
		// empty.
		if (string.IsNullOrEmpty (input))
			return string.Empty;

		var aes = new RijndaelManaged ();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		// The key's UTF-8 bytes must be 16, 24 or 32 long or this line throws. Setting Key also
		// resets KeySize to match, so a 16-byte key gives AES-128 despite the line above.
		aes.Key = System.Text.Encoding.UTF8.GetBytes (key);
		aes.IV = new byte[16];

		var h = aes.CreateEncryptor (aes.Key, aes.IV);

		byte[] xBuff = null;
		using (var ms = new MemoryStream ()) {
			// Leaving this using block disposes the CryptoStream, which writes the final padded
			// block, so ToArray must come after it.
			using (var cs = new CryptoStream (ms, h, CryptoStreamMode.Write)) {
				byte[] xXml = UTF8Encoding.UTF8.GetBytes (input);
				cs.Write (xXml, 0, xXml.Length);
			}

			xBuff = ms.ToArray ();
		}

		return Convert.ToBase64String (xBuff);
	}
		

	//text복호화
	public static string Decrypt (string input, string key)
	{
		// Mirrors Encrypt(input, key) with the same key rules, mode and IV, taking Base64 and
		// returning UTF-8 text; empty input gives empty output.
		if (string.IsNullOrEmpty (input))
			return string.Empty;

		var aes = new RijndaelManaged ();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = System.Text.Encoding.UTF8.GetBytes (key);
		aes.IV = new byte[16];

		var h = aes.CreateDecryptor ();

		byte[] xBuff = null;
		using (var ms = new MemoryStream ()) {
			using (var cs = new CryptoStream (ms, h, CryptoStreamMode.Write)) {
				byte[] xXml = Convert.FromBase64String (input);
				cs.Write (xXml, 0, xXml.Length);
			}

			xBuff = ms.ToArray ();
		}

		return UTF8Encoding.UTF8.GetString (xBuff);
	}

}
