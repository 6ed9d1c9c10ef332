using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// User transportation.
/// </summary>
public class UserTransport : MonoBehaviour {

	/// <summary>
	/// Request delegate.
	/// </summary>
	public delegate void RequestDelegate(Hashtable jsonResponse);

	/// <summary>
	/// The m secret.
	/// </summary>
	private const string mSecret = "YOUR_SECRET_HERE";

	/// <summary>
	/// The m URL.
	/// </summary>
	private const string mURL = "http://203.0.113.12";

	// The address in use: the setting GAME_SERVER_URL when set, otherwise mURL.
	private static string mServerURL { get { return System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? mURL; } }

	/// <summary>
	/// The m instance.
	/// </summary>
	private static UserTransport mInstance;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake() {
		// Save and Get go through this instance, so calling them before any Awake throws on the
		// null mInstance; the most recent Awake wins.
		mInstance = this;
	}

	/// <summary>
	/// Save the specified data, onSuccess and onError.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onError">On error.</param>
	public static void Save(UserData data, UserTransport.RequestDelegate onSuccess = null, UserTransport.RequestDelegate onError = null) {
		Debug.Log ("UserTransport.Save " + data.AsJSONString);
		mInstance.StartCoroutine (
			mInstance.DoSave(data.AsBase64String, onSuccess, onError)
		);
	}

	/// <summary>
	/// Get the specified data, onSuccess and onError.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onError">On error.</param>
	public static void Get(UserData data, UserTransport.RequestDelegate onSuccess = null, UserTransport.RequestDelegate onError = null) {
		mInstance.StartCoroutine (
			mInstance.DoGet(data.AccessToken, onSuccess, onError)
		);
	}

	/// <summary>
	/// DoSave the specified data, onSuccess and onError.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onError">On error.</param>
	private IEnumerator DoSave(string data, UserTransport.RequestDelegate onSuccess, UserTransport.RequestDelegate onError) {
		// The hash covers the unescaped data followed by mSecret, while only the data is escaped
		// in the URL, so the receiver must unescape before rehashing.
		WWW www = new WWW (mServerURL + "?data=" + System.Uri.EscapeDataString (data) + "&hash=" + sha256(data + mSecret));
		yield return www;
		HandleResponse (www, onSuccess, onError);
	}

	/// <summary>
	/// DoGet the specified accessToken, onSuccess and onError.
	/// </summary>
	/// <param name="accessToken">Access token.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onError">On error.</param>
	private IEnumerator DoGet(string accessToken, UserTransport.RequestDelegate onSuccess, UserTransport.RequestDelegate onError) {
		WWW www = new WWW (mServerURL + "?accessToken=" + accessToken);
		yield return www;
		HandleResponse (www, onSuccess, onError);
	}
	
	/// <summary>
	/// Handles the server response.
	/// </summary>
	/// <param name="www">WWW.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onError">On error.</param>
	private void HandleResponse(WWW www, UserTransport.RequestDelegate onSuccess, UserTransport.RequestDelegate onError) {
		D.Log ("HandleResponse: " + www);
		// A non-empty error means the request itself failed; the body is not parsed, and onError
		// gets success=false plus the error text.
		if (!string.IsNullOrEmpty (www.error)) {

			// request failed
			
			Hashtable hash = new Hashtable ();
			hash ["success"] = false;
			hash ["reason"] = www.error;
			if (onError != null) {
				onError (hash);
			} else {
				Debug.LogError ("UserTransport.HandleResponse: please take care of errors! " +
				                "Error message: " + www.error);
			}
			// Return here so a failed request never reaches the success or malformed branches.
			return;
		}

		// Only a JSON object counts as success; null, or any decoded value that is not a
		// Hashtable, goes to the malformed branch.
		Hashtable response = MiniJSON.jsonDecode (www.text) as Hashtable;
		if (response != null) {
			
			// successfull response
			
			if (onSuccess != null) {
				onSuccess (response);
			} else {
				Debug.LogWarning ("UserTransport.HandleResponse: please take care of return! " +
				                  "Message: " + www.text);
			}

		} else if (onError != null) {
			
			// malformed response
			
			Hashtable hash = new Hashtable ();
			hash ["success"] = false;
			hash ["reason"] = "Malformed JSON response: " + www.text;
			onError (hash);
			
		} else {

		// malformed response
			
			Debug.LogError ("UserTransport.HandleResponse: please take care of errors! " +
			                "Malformed JSON: " + www.text);

		}

	}

	/// <summary>
	/// Hash this sha256.
	/// </summary>
	/// <returns>The sha.</returns>
	/// <param name="data">Data.</param>
	private string sha256(string data)
	{
		SHA256Managed crypt = new SHA256Managed();
		string hash = string.Empty;
		// The count equals the full UTF-8 byte length, so the whole encoded string is hashed.
		byte[] crypto = crypt.ComputeHash(Encoding.UTF8.GetBytes(data), 0, Encoding.UTF8.GetByteCount(data));
		foreach (byte theByte in crypto)
		{
		// "x2" gives two lowercase hex digits per byte, so 32 bytes become 64 characters, with
		// 0x0A written as "0a".
		hash += theByte.ToString("x2");
		}
		return hash; 
	}

}
