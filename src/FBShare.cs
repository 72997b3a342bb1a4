/*
 * Shares a screenshot to Facebook through the Facebook Unity SDK. After logging in with read and
 * then publish permissions, it fetches the user's id, name and email and captures the screen as a
 * JPEG. It uploads the image with those details to a web service, then shares a link whose picture
 * is the URL the service returns. The path runs Share, then Login and the two login callbacks if
 * needed, then FetchFBProfile, FetchProfileCallback, the MakeShare coroutine on GameControl's
 * object and finally ShareCallback. Outcomes reach the caller through FBShareCallback as a code
 * and a message: 0 for success, 1 to 4 for init and login problems, 10 and 11 for upload problems,
 * and 12 to 14 for the share. Init must run first so that FB.Init starts and FBUserDetails exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Facebook;
using Facebook.Unity;

public class FBShare
{
	private string lastResponse = string.Empty;
	private Texture2D lastResponseTexture;

	public bool isLoggedOk;
	public bool isLoggedPublishOk;
	public bool isSharedOk;

	/// <summary>
	/// Action run once the publish login succeeds; Share sets it to FetchFBProfile.
	/// </summary>
	private System.Action loginCallbackValue;

	
	protected Dictionary<string, object> FBUserDetails;
    /// <summary>
    /// Receives a result code and a user message; set by Share and used by the login, upload and
    /// share steps.
    /// </summary>
    protected System.Action<int, string> FBShareCallback;
	
	private string ApiQuery = string.Empty;

	public string Screenshot_Name = "FBShare_test.png";
	public string wsUrl = "https://screenshots.example/ds-data/";
	
	protected string FBUserRaw = string.Empty;
	
	public FBShare()
	{
	}
	
	public void Init()
	{
		FB.Init(OnInitComplete, OnHideUnity);
		
		Debug.LogWarning("FB.Init() called with " + FB.AppId);

		FBUserDetails = new Dictionary<string, object>();
	}
	
	void OnInitComplete()
	{
		Debug.LogWarning("FB Init: Success - Check log for details. Success Response: OnInitComplete Called");
	}
	
	void OnHideUnity(bool isGameShown)
	{
		Debug.LogWarning("Success Response: OnHideUnity Called = " + isGameShown + "\n");
	}

	public void Login(System.Action callback)
	{
		loginCallbackValue = callback;
		var perms = new List<string>() { "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions(perms, LoginCallback);
	}

	public void LoginPublish()
	{
		var perms = new List<string>() { "publish_actions" };
		FB.LogInWithPublishPermissions(perms, LoginPublishCallback);
	}
	
	protected void LoginCallback(IResult result)
	{
		// Reset first so that a failed or cancelled login leaves it false.
		isLoggedOk = false;

		if (result == null)
		{           
			Debug.LogWarning("FB Login: Null Response");
			if (FBShareCallback != null) {
				FBShareCallback(2, "Facebook not responded. Should be issues with your connection.");
			}
			return;
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogWarning("FB Login: Error - Check log for details. Error Response:\n" + result.Error);
			if (FBShareCallback != null) {
				FBShareCallback(3, "Facebook login error. Please try again.");
			}
		}
		else if (result.Cancelled)
		{
			Debug.LogWarning("Cancelled - Check log for details. Cancelled Response:\n" + result.RawResult);
			if (FBShareCallback != null) {
				FBShareCallback(4, "Facebook login cancelled.");
			}	
		}
		
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.LogWarning("Success - Check log for details. Success Response received");
			isLoggedOk = true;
			// A successful read login chains straight into the publish login; the stored callback
			// runs only after that.
			LoginPublish();
		}
		else
		{
			Debug.LogWarning("Empty Response");
		}

		Debug.LogWarning(result.ToString());
	}

	protected void LoginPublishCallback(IResult result)
	{
		// Same result checks as LoginCallback, but success here runs the stored login callback.
		isLoggedPublishOk = false;
		if (result == null)
		{           
			Debug.LogWarning("FB Login Publish: Null Response");
			if (FBShareCallback != null) {
				FBShareCallback(2, "Facebook not responded. Should be issues with your connection.");
			}
			return;
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogWarning("FB Login Publish: Error - Check log for details. Error Response:\n" + result.Error);
			if (FBShareCallback != null) {
				FBShareCallback(3, "Facebook login error. Please try again.");
			}
		}
		else if (result.Cancelled)
		{
			Debug.LogWarning("FB Login Publish: Cancelled - Check log for details. Cancelled Response:\n" + result.RawResult);
			if (FBShareCallback != null) {
				FBShareCallback(4, "Facebook login cancelled.");
			}
		}
		
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.LogWarning("FB Login Publish: Success - Check log for details. Success Response received");
			isLoggedPublishOk = true;

			if (loginCallbackValue != null) {
				loginCallbackValue();
			}
		}
		else
		{
			Debug.LogWarning("Empty Response");
		}

		Debug.LogWarning(result.ToString());
	}




	
	private void FetchFBProfile()
	{
		FB.API("/me?fields=id,name,email",HttpMethod.GET, FetchProfileCallback);
	}
	
	private void FetchProfileCallback(IGraphResult result)
	{
		Debug.Log(result.RawResult);

		FBUserRaw = result.RawResult;
		// The cast requires ResultDictionary to be a Dictionary<string, object>; MakeShare reads
		// email, name and id from it.
		FBUserDetails = (Dictionary<string,object>)result.ResultDictionary;

		// FBShare is not a MonoBehaviour, so the upload coroutine runs on GameControl's object.
		GameControl.control.StartCoroutine(MakeShare());
	}

	public void Share(System.Action<int, string> callback)
	{
		FBShareCallback = callback;

		// The not-initialized code is reported only when a callback was given; with no callback
		// and no init, execution continues to the login check.
		if (!FB.IsInitialized && FBShareCallback != null) {
			FBShareCallback(1, "Facebook module not initialized");
			return;
		}
	
		if (!FB.IsLoggedIn) {
			Debug.LogError("Not logged in");
			// Login stores FetchFBProfile, so sharing resumes after both logins succeed.
			Login(FetchFBProfile);
			return;
		}

		Debug.LogError("Logged in ok, sharing!");
		FetchFBProfile();
	}

	protected IEnumerator MakeShare()
	{
		// ReadPixels needs the frame to be fully rendered, hence the wait for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		Texture2D screenTexture = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,true);
		screenTexture.ReadPixels(new Rect(0,0,Screen.width,Screen.height), 0, 0);
		screenTexture.Apply();
		// The texture is created with mipmaps and encoded at JPEG quality 85, then destroyed once
		// the bytes are taken.
		byte[] dataToSave = screenTexture.EncodeToJPG(85);
		Object.Destroy(screenTexture);

		WWWForm wf = new WWWForm();
		wf.AddField("action", "uploadimage"); //needed for the service to understand how to handle the request
        wf.AddField("gameId", Application.productName);
        wf.AddField("dId", SystemInfo.deviceUniqueIdentifier);
		// Missing profile keys are sent as empty strings.
		wf.AddField("email", FBUserDetails.ContainsKey("email") ? (string)FBUserDetails["email"] : string.Empty);
		wf.AddField("full_name", FBUserDetails.ContainsKey("name") ? (string)FBUserDetails["name"] : string.Empty);
		wf.AddField("profileId", FBUserDetails.ContainsKey("id") ? (string)FBUserDetails["id"] : string.Empty);
		wf.AddBinaryData("screenshot", dataToSave, Screenshot_Name , "image/jpeg");
		
		WWW w = new WWW(wsUrl, wf);
		
		yield return w;
		if(!string.IsNullOrEmpty(w.error)){
			// A transport error gives code 10; a reply without the expected prefix gives code 11.
			Debug.Log("Error uploading image: "+w.error);
            if (FBShareCallback != null) {
				FBShareCallback(10, "Не удалось отправить скриншот, произошла жёлтая ошибка! Попробуйте снова.");
			}
		}else{
			Debug.Log("Successfully upload: " + w.text);

			// The service answers ok: followed by the image URL; Substring(3) drops that
			// three-character prefix and keeps the URL starting with http.
			if (w.text.StartsWith("ok:http")) {
				string imgstr = w.text.Substring(3);

				FB.ShareLink(new System.Uri(GameControl.control.googlePlayUrl), "Demolition Sheep - Космический дрон", "Новое достижение!",
				           new System.Uri(imgstr), 
				           ShareCallback);
			}
			else {
                if (FBShareCallback != null) {
					FBShareCallback(11, "Не удалось отправить скриншот, произошла зелёная ошибка! Попробуйте снова.");
                }
			}
		}
		
	}

	/// <summary>
	/// Same capture and upload as MakeShare, but with empty profile fields and only logging the
	/// outcome, so it needs no login.
	/// </summary>
	public IEnumerator TestShareScreen()
	{
		yield return new WaitForEndOfFrame();
		Texture2D screenTexture = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,true);
		screenTexture.ReadPixels(new Rect(0,0,Screen.width,Screen.height), 0, 0);
		screenTexture.Apply();
		byte[] dataToSave = screenTexture.EncodeToJPG(85);
		Object.Destroy(screenTexture);
		
		WWWForm wf = new WWWForm();
		wf.AddField("action", "uploadimage"); //needed for the service to understand how to handle the request
        wf.AddField("gameId", Application.productName);
        wf.AddField("dId", SystemInfo.deviceUniqueIdentifier);
		wf.AddField("email", string.Empty);
		wf.AddField("full_name", string.Empty);
		wf.AddField("profileId", string.Empty);
		wf.AddBinaryData("screenshot", dataToSave, Screenshot_Name , "image/jpeg");
		
		WWW w = new WWW(wsUrl, wf);
		
		yield return w;
		if(!string.IsNullOrEmpty(w.error)){
			Debug.Log("Error uploading image: "+w.error);
		}else{
			Debug.Log("Successfully upload: " + w.text);
		}
	}
	
	private void ShareCallback(IResult result)
	{
		// Reset first so that only a non-empty raw result marks the share as done.
		isSharedOk = false;

		if (result == null)
		{           
			Debug.LogWarning("FB ShareLink: Null Response");
			if (FBShareCallback != null) {
				FBShareCallback(12, "Не удалось опубликовать заметку. Попробуйте ещё раз.");
			}
			return; 
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogWarning("FB ShareLink: Error - Check log for details. Error Response:\n" + result.Error);
			if (FBShareCallback != null) {
				FBShareCallback(13, "Не удалось опубликовать заметку. Попробуйте снова.");
			}
		}
		else if (result.Cancelled)
		{
			Debug.LogWarning("FB ShareLink: Cancelled - Check log for details. Cancelled Response:\n" + result.RawResult);
			if (FBShareCallback != null) {
				FBShareCallback(14, "Публикация отменена.");
			}			
		}
		
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.LogWarning("FB ShareLink: Success - Check log for details. Success Response:\n" + result.RawResult);
			isSharedOk = true;
			if (FBShareCallback != null) {
				FBShareCallback(0, "Вы успешно опубликовали заметку!");
			}
		}
		else
		{
			Debug.LogWarning("FB ShareLink: Empty Response");
		}
		
		Debug.LogWarning(result.ToString());
	}
}
