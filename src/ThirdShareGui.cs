/*
 * Runs a share panel that turns stored text, title, URL and image settings into a ShareContent and
 * sends it to ShareService for one social platform. Awake subscribes to ShareService's success,
 * fail and cancel events and wires the platform buttons; OnDestroy unsubscribes. The caller stores
 * content with SetCommonArgs or SetImage and may limit the buttons with SetPlatformType. The user
 * then picks a button, or the caller uses InitData followed by PlayShare to share straight to a
 * preset platform with the picker hidden. Every result handler runs its callback and destroys the
 * panel.
 */
using System;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using TaldeTec;
using UnityEngine;
using System.IO;
using System.Threading.Tasks;
using Fensabex.Infrastructure;
using uFrame.Kernel;
using UnityEngine.UI;

public class ThirdShareGui : uFrameComponent
{
	/// <summary>
	/// Chosen platform, set by a button click or InitData and read when the content is sent.
	/// </summary>
	private PlatformType _platformType;
	private GameObject WeChat;
	private GameObject QQ;
	private GameObject QZone;
	private GameObject SinaWeibo;
	private GameObject WeChatMoments;
	/// <summary>
	/// Rebuilt from the stored fields on every send.
	/// </summary>
	private ShareContent shareContent;
	private GameObject closeBG;
	/// <summary>
	/// Platform picker, hidden whenever autoPlay is on.
	/// </summary>
	private GameObject center;

		/// <summary>
		/// Called by the matching result handler just before the panel is destroyed.
		/// </summary>
		public Action shareSuccess;
		public Action shareFail;
		public Action shareCancel;


	/// <summary>
	/// The GameObjectRef on this object must contain all seven named entries InitUI looks up.
	/// </summary>
	void Awake()
	{
		ShareService.Instance.ShareFail += OnShareFail;
		ShareService.Instance.ShareSuccess += OnShareSuccess;
		ShareService.Instance.ShareCancel += OnShareCancel;
		InitUI();
	}

	private void InitUI()
	{
		var component = transform.GetComponent<GameObjectRef>();
		WeChat = component["ShareWX"].gameObject;
		QQ = component["ShareQQ"].gameObject;
		SinaWeibo = component["ShareWEIBO"].gameObject;
		QZone = component["ShareQZone"].gameObject;
		WeChatMoments = component["ShareMoments"].gameObject;
		closeBG = component["CloseBG"].gameObject;
		center = component["Center"].gameObject;

		// The five platform buttons share one handler, which tells them apart by object identity.
		EventTriggerListener.Get(WeChat).OnClick += OnClick;
		EventTriggerListener.Get(QQ).OnClick += OnClick;
		EventTriggerListener.Get(QZone).OnClick += OnClick;
		EventTriggerListener.Get(SinaWeibo).OnClick += OnClick;
		EventTriggerListener.Get(WeChatMoments).OnClick += OnClick;
		EventTriggerListener.Get(closeBG).OnClick += OnCloseClick;
	}

	/// <summary>
	/// Resetting first means any argument left out becomes an empty string instead of keeping a
	/// value from an earlier call.
	/// </summary>
	public void SetCommonArgs(int ContentType, string text = "", string title = "", string url = "", string imagePath = "",
		string imagePathName = "", string imagePathUrl = "")
	{
		ResetArgs();
		this.ContentType = ContentType;
		this.text = text;
		this.title = title;
		this.url = url;
		this.imagePath = imagePath;
		this.imagePathName = imagePathName;
		this.imagePathUrl = imagePathUrl;
	}

	/// <summary>
	/// Keeps only the content type and image path; all other fields are cleared.
	/// </summary>
	public void SetImage(int ContentType, string imagePath)
	{
		ResetArgs();
		this.ContentType = ContentType;
		this.imagePath = imagePath;
	}


	public void ResetArgs()
	{
		ContentType = 0;
		text = "";
		title = "";
		url = "";
		imagePath = "";
		imagePathName = "";
		imagePathUrl = "";
	}

		/// <summary>
		/// A nonzero platform already set on ShareService is taken, hides the picker and turns on
		/// autoPlay; zero shows the picker.
		/// </summary>
		public void InitData()
		{
			if (ShareService.Instance.PlatformType != 0)
			{
				_platformType = ShareService.Instance.PlatformType;
				SetAutoPlay(true);
				return;
			}
			SetAutoPlay(false);
		}

		void SetAutoPlay(bool autoPlay)
		{
			this.autoPlay = autoPlay;
		    center.gameObject.SetActive(!autoPlay);
		}

		public void InitData(PlatformType platformType)
		{
			_platformType = platformType;
			SetAutoPlay(true);
		}

		/// <summary>
		/// Does nothing unless InitData has turned on autoPlay; it then builds the content and
		/// sends it to the platform InitData chose.
		/// </summary>
		public async void PlayShare()
		{
			if (autoPlay)
			{
				await GetShareContent();
				if (shareContent != null)
				{
					ShareService.Instance.SetShare(_platformType, shareContent);
				}
			}
		}

	private string screenShotPath;
	private string text;
	private string title;
	private string url;
	private string imagePath;
	private string imagePathName;
	private string imagePathUrl;
	private int ContentType;
	private bool autoPlay;


	/// <summary>
	/// An object matching no button leaves _platformType unchanged, but the share is still sent.
	/// </summary>
	private async void OnClick(GameObject obj)
	{
		if (WeChat == obj)
		{
			_platformType = PlatformType.WeChat;
		}
		else if (QQ == obj)
		{
			_platformType = PlatformType.QQ;
		}
		else if (QZone == obj)
		{
			_platformType = PlatformType.QZone;
		}
		else if (SinaWeibo == obj)
		{
			_platformType = PlatformType.SinaWeibo;
		}
		else if (WeChatMoments == obj)
		{
			_platformType = PlatformType.WeChatMoments;
		}

		await GetShareContent();
		if (shareContent != null)
		{
			ShareService.Instance.SetShare(_platformType, shareContent);
		}
	}

		/// <summary>
		/// Empty fields are skipped; the URL is used for both the link and the title link, the
		/// ContentType value is used for both the content and share type, and imagePath is applied
		/// after the saved icon path, so it is the later call when both are set.
		/// </summary>
		private async Task GetShareContent()
		{
			shareContent = new ShareContent();
			shareContent.SetContentType(ContentType);
			shareContent.SetShareType(ContentType);

			if (!string.IsNullOrEmpty(title)) shareContent.SetTitle(title);
			if (!string.IsNullOrEmpty(text)) shareContent.SetText(text);
			if (!string.IsNullOrEmpty(url)) shareContent.SetUrl(url);
			if (!string.IsNullOrEmpty(url)) shareContent.SetTitleUrl(url);
			if (!string.IsNullOrEmpty(imagePathName))
			{
				var saveIcon = await SaveIcon(imagePathName);
				shareContent.SetImagePath(saveIcon);
			}
			if (!string.IsNullOrEmpty(imagePath)) shareContent.SetImagePath(imagePath);
			if (!string.IsNullOrEmpty(imagePathUrl)) shareContent.SetImageUrl(imagePathUrl);
		}


	/// <summary>
	/// Destroying the panel triggers OnDestroy, which unsubscribes from ShareService.
	/// </summary>
	private void OnCloseClick(GameObject obj)
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Unsubscribing here stops ShareService from calling handlers on a destroyed panel.
	/// </summary>
	protected override void OnDestroy()
	{
		ClerShareEvents();
		shareContent = null;
	}

	/// <summary>
	/// Hides every button, then shows those in the list in a fixed order, each moved to last
	/// sibling. For example, [QZone, WeChat] ends with WeChat before QZone. A null list leaves all
	/// buttons hidden.
	/// </summary>
	public void SetPlatformType(List<PlatformType> data)
	{
		WeChat.SetActive(false);
		QQ.SetActive(false);
		SinaWeibo.SetActive(false);
		WeChatMoments.SetActive(false);
		QZone.SetActive(false);
		if (data == null)
		{
			Debug.LogError("类型不能传null");
			return;
		}
		if (data.Contains(PlatformType.WeChat))
		{
			WeChat.SetActive(true);
			WeChat.transform.SetAsLastSibling();
		}
		if (data.Contains(PlatformType.QQ))
		{
			QQ.SetActive(true);
			QQ.transform.SetAsLastSibling();
		}
		if (data.Contains(PlatformType.SinaWeibo))
		{
			SinaWeibo.SetActive(true);
			SinaWeibo.transform.SetAsLastSibling();
		}
		if (data.Contains(PlatformType.WeChatMoments))
		{
			WeChatMoments.SetActive(true);
			WeChatMoments.transform.SetAsLastSibling();
		}
		if (data.Contains(PlatformType.QZone))
		{
			QZone.SetActive(true);
			QZone.transform.SetAsLastSibling();
		}
	}

			private void OnShareSuccess()
			{
				if (shareSuccess != null)
				{
					shareSuccess();
				}
				Destroy(gameObject);
			}

			private void OnShareFail()
			{
				Toast.Instance.ShowMessage("分享失败");
				if (shareFail != null)
				{
					shareFail();
				}
				Destroy(gameObject);
			}

			private void OnShareCancel()
			{
				if (shareCancel != null)
				{
					shareCancel();
				}
				Destroy(gameObject);
			}


	private void ClerShareEvents()
	{
		if (ShareService.Instance.ShareFail != null)
			ShareService.Instance.ShareFail -= OnShareFail;
		if (ShareService.Instance.ShareSuccess != null)
			ShareService.Instance.ShareSuccess -= OnShareSuccess;
		if (ShareService.Instance.ShareCancel != null)
			ShareService.Instance.ShareCancel -= OnShareCancel;
	}

	/// <summary>
	/// Loads the texture named filename through ResourceService, encodes it as PNG and writes it to
	/// filename.png under PathForFile, replacing any existing file, then returns that path.
	/// </summary>
	public async Task<string> SaveIcon(string filename)
	{
	    var imagePath = PathForFile(filename + ".png");
        if (File.Exists(imagePath))
		{
			File.Delete(imagePath);
		}
	    var bytes = (await ResourceService.Instance.LoadTexture2DAsync(filename)).EncodeToPNG();
	    File.WriteAllBytes(imagePath, bytes);
		return imagePath;
	}

	/// <summary>
	/// On iOS, for example "/a/b/ABC/Documents" loses five characters to "/a/b/ABC/Docu", is cut at
	/// the last slash to "/a/b/ABC", and gets "Documents/icon.png" appended. Android uses the
	/// parent of persistentDataPath, so "/p/q/files" gives "/p/q/icon.png". Other platforms use the
	/// parent of dataPath.
	/// </summary>
	public string PathForFile(string filename)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			var str = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
			str = str.Substring(0, str.LastIndexOf('/'));
			return Path.Combine(Path.Combine(str, "Documents"), filename);
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			var str = Application.persistentDataPath;
			str = str.Substring(0, str.LastIndexOf('/'));
			return Path.Combine(str, filename);
		}
		else
		{
			var str = Application.dataPath;
			str = str.Substring(0, str.LastIndexOf('/'));

			return Path.Combine(str, filename);
		}
	}
}
