/*
 * Shows images on a UI Image or a material, taking each from an in-memory texture cache, then from
 * a local file, and downloading through HttpClient when the file is missing. LoadDefaultImg or
 * LoadHead either loads at once or starts a download plus a coroutine that waits for it and then
 * calls LoadLocal. downloadDict lets only one request per url download, while other requests for
 * it wait on the first one's isCacheDone. Head pictures also compare the url saved in PlayerPrefs,
 * so a changed avatar url is downloaded again.
 */
using System.Collections.Generic;

/// <summary>
/// Carries one request through download, cache and display; the public entry points set either
/// uiImage or headMat and null the other.
/// </summary>
public class DownloadImgInfo
{
    public UnityEngine.UI.Image uiImage;
    public UnityEngine.Material headMat;
    public string url;
    public string playerId;
    public bool isDownloadDone;
    public bool isCacheDone;                // 解决同一图片重复下载的问题，或下载完了，还在往缓存空间填
    public bool isNewHead;
    public string filePath;
    public int seq;
}
public class WWWImageManager : SingletonBase<WWWImageManager>
{
    private int seq;
    /// <summary>
    /// Decoded textures keyed by url; once a url is present, later requests reuse its texture
    /// without reading the file.
    /// </summary>
    private Dictionary<string, UnityEngine.Texture2D> downloadImgCache = new Dictionary<string, UnityEngine.Texture2D>();
    /// <summary>
    /// Downloads in progress keyed by url, so a second request for the same url waits for the first
    /// instead of downloading again; each entry is removed when its download finishes.
    /// </summary>
    private Dictionary<string, DownloadImgInfo> downloadDict = new Dictionary<string, DownloadImgInfo>();
    
    public void DownloadFlag(UnityEngine.UI.Image image, string nationCode)
    {
        DownloadImgInfo imgInfo = new DownloadImgInfo();
        imgInfo.uiImage = image;
        imgInfo.headMat = null;
        imgInfo.url = string.Format(GlobalConstant.IMG_URL_9S, nationCode);
        imgInfo.isDownloadDone = false;
        imgInfo.filePath = GlobalConstant.FLAGS_FOLDER + nationCode + ".png";
        imgInfo.seq = seq++;
        this.LoadDefaultImg(imgInfo);
    }

    /// <summary>
    /// 下载图片，本地已有则直接加载
    /// </summary>
    public void DownloadImg(UnityEngine.UI.Image image, string url, string filePath, UnityEngine.Events.UnityAction callback = null)
    {
        DownloadImgInfo imgInfo = new DownloadImgInfo();
        imgInfo.uiImage = image;
        imgInfo.headMat = null;
        imgInfo.url = url;
        imgInfo.isDownloadDone = false;
        imgInfo.filePath = filePath;
        imgInfo.seq = seq++;
        this.LoadDefaultImg(imgInfo, callback);
    }

    public void ShowHeadPic(UnityEngine.UI.Image image, string headUrl, string playerId)
    {
        DownloadImgInfo imgInfo = new DownloadImgInfo();
        imgInfo.uiImage = image;
        imgInfo.headMat = null;
        imgInfo.url = headUrl;
        imgInfo.playerId = playerId;
        imgInfo.isDownloadDone = false;
        imgInfo.filePath = GlobalConstant.HEAD_PIC_FOLDER + playerId + ".png";
        // For the local player, the SDK head url replaces any different url, and the mismatch is
        // reported.
        if (imgInfo.playerId == GameManager._Player.PlayerId && imgInfo.url != GameManager._Player.SdkHeadUrl)
        {
            Message_Game.SendGameException("error head playerId=" + imgInfo.playerId + " ,url=" + imgInfo.url + ", sdkurl=" + GameManager._Player.SdkHeadUrl, null);
            imgInfo.url = GameManager._Player.SdkHeadUrl;
        }
        this.LoadHead(imgInfo);
    }

    public void ShowHeadPic(UnityEngine.Material headMat, string headUrl, string playerId)
    {
        DownloadImgInfo imgInfo = new DownloadImgInfo();
        imgInfo.headMat = headMat;
        imgInfo.uiImage = null;
        imgInfo.url = headUrl;
        imgInfo.playerId = playerId;
        imgInfo.isDownloadDone = false;
        imgInfo.filePath = GlobalConstant.HEAD_PIC_FOLDER + playerId + ".png";
        if (imgInfo.playerId == GameManager._Player.PlayerId && imgInfo.url != GameManager._Player.SdkHeadUrl)
        {
            Message_Game.SendGameException("error head playerId=" + imgInfo.playerId + " ,url=" + imgInfo.url + ", sdkurl=" + GameManager._Player.SdkHeadUrl, null);
            imgInfo.url = GameManager._Player.SdkHeadUrl;
        }
        this.LoadHead(imgInfo);
    }

    private void LoadHead(DownloadImgInfo headInfo)
    {
        // PlayerPrefs under head+playerId holds the url the saved file came from; when it differs
        // from this request's url, the picture is downloaded again even if the file exists.
        string oldUrl = UnityEngine.PlayerPrefs.GetString("head+" + headInfo.playerId);
        // 1:本地没有2:地址字段不相同
        if (!System.IO.File.Exists(headInfo.filePath) || oldUrl != headInfo.url)
        {
            // isNewHead makes LoadLocal store the new url in PlayerPrefs once the file has been
            // decoded.
            headInfo.isNewHead = true;
            SingletonBase<HttpClient>.getInstance().DownloadImg(headInfo);
            // Head downloads bypass downloadDict and always wait on their own isDownloadDone.
            StartCoroutine(this.FinishDownloadImgCoroutine(false, headInfo, null));
        }
        else
        {
            headInfo.isNewHead = false;
            this.LoadLocal(headInfo);
        }
    }

    /// <summary>
    /// 本地没有则下载，同一地址正在下载时等待其写入缓存
    /// </summary>
    private void LoadDefaultImg(DownloadImgInfo imgInfo, UnityEngine.Events.UnityAction callback = null)
    {
        // 1:本地没有
        if (!System.IO.File.Exists(imgInfo.filePath))
        {
            bool isWait4Cache = false;          // 是否等待另一个人下载
            DownloadImgInfo firstImgInfo = null;
            // The first request for a url starts the download and registers itself; later ones
            // wait on that first request's isCacheDone.
            if (!downloadDict.ContainsKey(imgInfo.url))
            {
                SingletonBase<HttpClient>.getInstance().DownloadImg(imgInfo);
                downloadDict.Add(imgInfo.url, imgInfo);
                isWait4Cache = false;
            }
            else
            {
                firstImgInfo = downloadDict[imgInfo.url];
                isWait4Cache = true;
            }
            StartCoroutine(this.FinishDownloadImgCoroutine(isWait4Cache, imgInfo, firstImgInfo, callback));
        }
        else
        {
            this.LoadLocal(imgInfo, callback);
        }
    }

    private System.Collections.IEnumerator FinishDownloadImgCoroutine(bool isWait4Cache, DownloadImgInfo imgInfo, DownloadImgInfo firstImgInfo, UnityEngine.Events.UnityAction callback = null)
    {
        if (!isWait4Cache)
        {
            // Polls every 0.01 s until isDownloadDone is set, then frees the url in downloadDict
            // so a later miss can download it again.
            while (!imgInfo.isDownloadDone)
            {
                yield return new UnityEngine.WaitForSeconds(0.01f);
            }
            if (downloadDict.ContainsKey(imgInfo.url))
            {
                downloadDict.Remove(imgInfo.url);
            }
        }
        else
        {
            // Polls every 0.1 s until the first request has filled the cache, then loads from the
            // cache or from the file it wrote.
            while (firstImgInfo != null && !firstImgInfo.isCacheDone)
            {
                yield return new UnityEngine.WaitForSeconds(0.1f);
            }
        }
        this.LoadLocal(imgInfo, callback);
    }

    private void LoadLocal(DownloadImgInfo imgInfo, UnityEngine.Events.UnityAction callback = null)
    {
        // On a cache hit the shared texture is wrapped in a new centred-pivot sprite, or set on
        // the material, with no file read.
        if (downloadImgCache.ContainsKey(imgInfo.url))
        {
            UnityEngine.Texture2D tex2d = downloadImgCache[imgInfo.url];
            if (imgInfo.uiImage != null)
            {
                UnityEngine.Sprite sprite = UnityEngine.Sprite.Create(tex2d, new UnityEngine.Rect(0, 0, tex2d.width, tex2d.height), new UnityEngine.Vector2(0.5f, 0.5f));
                imgInfo.uiImage.sprite = sprite;
            }
            else if (imgInfo.headMat != null)
            {
                imgInfo.headMat.SetTexture("_MainTex", tex2d);
            }
        }
        else
        {
            if (System.IO.File.Exists(imgInfo.filePath))
            {
                System.IO.FileStream fileStream = new System.IO.FileStream(imgInfo.filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                fileStream.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, (int)fileStream.Length);
                fileStream.Close();
                fileStream.Dispose();
                fileStream = null;
                // LoadImage resizes the texture to match the decoded image.
                UnityEngine.Texture2D tex2d = new UnityEngine.Texture2D(128, 128, UnityEngine.TextureFormat.ARGB32, false);
                tex2d.LoadImage(bytes);

                if (imgInfo.uiImage != null)
                {
                    UnityEngine.Sprite sprite = UnityEngine.Sprite.Create(tex2d, new UnityEngine.Rect(0, 0, tex2d.width, tex2d.height), new UnityEngine.Vector2(0.5f, 0.5f));
                    imgInfo.uiImage.sprite = sprite;
                }
                else if (imgInfo.headMat != null)
                {
                    imgInfo.headMat.SetTexture("_MainTex", tex2d);
                }

                // Added after display so later requests for this url hit the cache; for a new head
                // the url is then saved to PlayerPrefs.
                downloadImgCache.Add(imgInfo.url, tex2d);
                // 更新头像
                if (imgInfo.isNewHead)
                {
                    UnityEngine.PlayerPrefs.SetString("head+" + imgInfo.playerId, imgInfo.url);
                    UnityEngine.PlayerPrefs.Save();
                }
            }
            // Set even when the file is missing, so requests waiting in FinishDownloadImgCoroutine
            // stop polling.
            imgInfo.isCacheDone = true;
        }
        // The callback runs on every path: cache hit, file load or missing file.
        if(callback != null)
        {
            callback();
        }
    }
}
