/*
 * Static helpers shared across the game: argument-array builders, URL escaping, platform data
 * paths, directory walking, binary save and load, time and percentage formatting, reward string
 * parsing and merging, transform and camera helpers, LZMA compression and zip extraction, and file
 * writes. The methods are independent of each other apart from a few delegations: serialize clears
 * the target through DeleteFile, the two-argument GetStartingLinePos passes a width of 2, and
 * CompressFileLZMA writes the header that DecompressFileLZMA reads back. The only mutable shared
 * state is ignoreMetaFile, which iterateFiles reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;

public	class BpUtil
{
    /// <summary>
    /// When true, iterateFiles skips files whose extension is ".meta". It is static, so the setting
    /// applies to every caller.
    /// </summary>
    public static bool ignoreMetaFile = true;



    /// <summary>
    /// The path is looked up under "luaBin/". The asset must exist and be a TextAsset; otherwise
    /// the as-cast yields null and reading bytes throws.
    /// </summary>
    public static byte[] LoadLuaSource(String luaFilePath)
    {
        string bundlePath = string.Format("luaBin/{0}",luaFilePath);
        TextAsset textAsset = GameAssetManager.getInstance().LoadPrefab(bundlePath, true) as TextAsset;
        return textAsset.bytes;
    }
    
    
    /// <summary>
    /// Puts arg1 in front of argArray's elements, e.g. ("a", {1, 2}) gives {"a", 1, 2}; a null
    /// argArray gives a one-element array.
    /// </summary>
    public static object[] appendArgs(object arg1, object[] argArray)
    {
        object[] args;
        if (argArray != null) {
            args = new object[argArray.Length + 1];
            argArray.CopyTo(args, 1);
        }
        else {
            args = new object[1];
        }
        args[0] = arg1;
        return args;
    }
    
    /// <summary>
    /// Same as the one-argument form with two leading values; a null argArray gives {arg1, arg2}.
    /// </summary>
    public static object[] appendArgs(object arg1, object arg2, object[] argArray)
    {
        object[] args;
        if (argArray != null) {
            args = new object[argArray.Length + 2];
            argArray.CopyTo(args, 2);
        }
        else {
            args = new object[2];
        }
        args[0] = arg1;
        args[1] = arg2;
        return args;
    }


    /// <summary>
    /// Three leading values; a null argArray gives {arg1, arg2, arg3}.
    /// </summary>
    public static object[] appendArgs(object arg1, object arg2, object arg3, object[] argArray)
    {
        object[] args;
        if (argArray != null) {
            args = new object[argArray.Length + 3];
            argArray.CopyTo(args, 3);
        }
        else {
            args = new object[3];
        }
        args[0] = arg1;
        args[1] = arg2;
        args[2] = arg3;
        return args;
    }
    
    /// <summary>
    /// Appends args after argArray's elements. When argArray is null, the params array itself is
    /// returned rather than a new array.
    /// </summary>
    public static object[] appendArgs(object[] argArray, params object[] args)
    {
        if(argArray == null)
        {
            return args;
        }
        object[] arguments = new object[argArray.Length + args.Length];
        argArray.CopyTo(arguments, 0);
        args.CopyTo(arguments, argArray.Length);
        return arguments;
    }

    //转换%encode为大写字母
    public static string EscapeURLWithReg(string s)
    {
        // Escapes as UTF-8, then upper-cases the hex digits of each percent escape, e.g. "%e4"
        // becomes "%E4". The regex matches only lowercase hex, so escapes that are already
        // uppercase stay as they are.
        string tmp = WWW.EscapeURL(s, Encoding.UTF8);
        Regex reg = new Regex("%[a-f0-9]{2}");

        tmp = reg.Replace(tmp, delegate(Match m)
        {
            return m.Value.ToUpperInvariant();
        });

        return tmp;
    }

    //获得资源路径
    public static string dataPath
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "jar:file://" + Application.dataPath + "!/assets";
                case RuntimePlatform.IPhonePlayer:
                    return Application.dataPath + "/Raw";
                default:
                    return "file://" + Application.dataPath;
            }
        }
    }

    //flash类IO遍历操作
    public delegate bool itFileDeletegate(string dir, string fullpath);

    //path与系统一样，dir/分割线，cb文件回调函数（返回 boolean,true继续遍历,false结束遍历）
    public static bool iterateFiles(string path, bool isRecursive, itFileDeletegate cb)
    {
        // Backslashes are normalised so the directory and file paths handed to cb use '/'. The
        // files of a directory are visited before its subdirectories.
        path = path.Replace('\\', '/');
        string[] fullpath = Directory.GetFiles(path);
        foreach (string s in fullpath)
        {
            if (ignoreMetaFile && Path.GetExtension(s).Equals(".meta"))
            {
                continue;
            }
            // A false return from cb stops the walk at once. The false is passed back up through
            // every recursive level, so no further files or directories are visited.
            if (!cb(path, s.Replace('\\', '/')))
            {
                return false;
            }
        }
        if (isRecursive)
        {
            string[] dirs = Directory.GetDirectories(path);
            foreach (string d in dirs)
            {
                if (!iterateFiles(d, isRecursive, cb))
                {
                    return false;
                }
            }
        }
        return true;
    }

    //将对象序列化到本地磁盘
    public static void serialize(string path, object data)
    {
        // Any existing file is deleted before it is recreated. Exceptions from Serialize are
        // caught and ignored, and the stream is closed in finally either way. An exception from
        // opening the stream is thrown before the try and reaches the caller.
        DeleteFile(path);
        FileStream fs = new FileStream(path, FileMode.Create);
        BinaryFormatter bf = new BinaryFormatter();
        try
        {
            bf.Serialize(fs, data);
        }
        catch (Exception)
        {
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }
    }

    //将对象反序列化为内存对象
    public static object unserialize(string path)
    {
        // Returns null both for a missing file and for any failure to open or deserialize, so
        // callers cannot tell the two cases apart.
        if (!File.Exists(path))
        {
            return null;
        }
        object result = null;
        FileStream fs = null;
        try
        {
            fs = new FileStream(path, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            result = bf.Deserialize(fs);
        }
        catch (Exception)
        {
            result = null;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }
        return result;
    }





    //根据当前设备当前环境判断网络环境(只判断wifi和运营商网络，不判断是否联网)
    public static bool isNetwork
    {
        get
        {
            // True for both carrier and LAN reachability; it reflects only the device's network
            // type, not a working connection.
            return !(Application.internetReachability == NetworkReachability.NotReachable);
        }
    }

    public static bool isWifi
    {
        get
        {
            return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
        }
    }

    #region 静态方法
    //时间转换格式
    public static string TimeToString(float timeInSec)
    {
        // Minutes come from the floored time, while the seconds keep their fraction, e.g. 125.5
        // gives minute 2 and sec 5.5, shown as "2'05.50".
        int time = (int)Math.Floor(timeInSec);
        int minute = time / 60;
        float sec = timeInSec - minute * 60;
        return string.Format("{0}'{1:00.00}", minute, sec);
    }

    public static string TimeToStringChn(float timeInSec)
    {
        int time = (int)Math.Floor(timeInSec);
        int minute = time / 60;
        float sec = timeInSec - minute * 60;
        // Below one minute the minute part is left out, e.g. 5.5 gives "05.50秒".
        if (minute == 0)
        {
            return string.Format("{0:00.00}秒", sec);
        }
        return string.Format("{0}分{1:00.00}秒", minute, sec);
    }

    public static string TimeToUIString(float timeInSec)
    {
        int time = (int)Math.Floor(timeInSec);
        int minute = time / 60;
        float sec = timeInSec - minute * 60;
        // The seconds are rounded to two digits by the format, e.g. 125.4 gives "2'05".
        return string.Format("{0:0}'{1:00}", minute, sec);
    }

    public static string TimeToUITickString(float timeInSec)
    {
        int time = (int)Math.Floor(timeInSec);
        int minute = time / 60;
        // Uses whole seconds from the floored time, so fractions are dropped, e.g. 125.9 gives
        // "2:05".
        int sec = time - minute * 60;
        return string.Format("{0}:{1:00}", minute, sec);
    }

    public static string TimeToUIDayString(long sec)
    {
        string result = string.Empty;
        // Splits the value into whole days and hours within the day, with the minutes truncated.
        // For example, 90000 gives 1 day and 3600 remaining, which is shown as "1d1h".
        long days = sec / (24 * 3600);
        int dayCount = (int)days;
        sec %= (3600 * 24);
        int hour = (int)(sec / 3600);
        // A zero hour count is shown as 1, so any value under an hour with no days reads "1h", and
        // exactly 86400 reads "1d1h".
        if (hour == 0)
        {
            hour = 1;
        }
        if (dayCount == 0)
        {
            return string.Format("{0}h", hour);
        }

        return string.Format("{0}d{1}h", dayCount, hour);
    }


    public static string TimeToStringNoMin(float timeInSec)
    {
        float sec = timeInSec;
        // Seconds only, with three decimals, e.g. 5.25 gives "05.250".
        return string.Format("{0:00.000}", sec);
    }
    #endregion

    public static string ReplaceRichText(string s)
    {
        // Turns bracket tags into rich-text tags, e.g. "[b]x[/b]" becomes "<b>x</b>". Every
        // bracket in the string is replaced, not only those that form tags.
        s = s.Replace('[', '<');
        s = s.Replace(']', '>');
        return s;
    }

    public static string RichtextFontSize(string str, int size)
    {
		return str.RichtextFontSize(size);
    }

    #region MyRegion
    public static bool ArrayContains(Array arr, System.Object obj)
    {
        return (Array.IndexOf(arr, obj) >= 0) ? true : false;
    }
    #endregion

    #region 数据操作
    public static Color GetColorWithRGBA(string rgba)
    {
        // Expects four comma-separated 0–255 integers in r,g,b,a order, e.g. "255,128,0,255" gives
        // (1, about 0.502, 0, 1). Fewer than four parts throws.
        string[] strs = rgba.Split(',');
        int r = int.Parse(strs[0]);
        int g = int.Parse(strs[1]);
        int b = int.Parse(strs[2]);
        int a = int.Parse(strs[3]);
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f); ;
    }
    #endregion

    #region 数据操作
    public static Vector3 GetVectorWithStr(string s)
    {
        string[] strs = s.Split(',');
        // The invariant culture makes '.' the decimal separator whatever the device locale is.
        float x = float.Parse(strs[0], CultureInfo.InvariantCulture);
        float y = float.Parse(strs[1], CultureInfo.InvariantCulture);
        float z = float.Parse(strs[2], CultureInfo.InvariantCulture);
        return new Vector3(x, y, z);
    }
    #endregion

    //合并相同的奖励
    public static void MergeReward(List<RewardItem> list)
    {
        // Rewards are grouped by type and id and their counts summed; the list is then rebuilt in
        // place. For example, (1, 5, 10) and (1, 5, 20) become a single item built from "1_5_30".
        Dictionary<string, int> dic = new Dictionary<string, int>();
        for (int i = 0; i < list.Count; i++)
        {
            string key = list[i].rewardType + "_" + list[i].rewardId;
            if (dic.ContainsKey(key))
            {
                dic[key] += list[i].rewardNum;
            }
            else
            {
                dic.Add(key, list[i].rewardNum);
            }
        }
        list.Clear();
        foreach (var item in dic)
        {
            string s = item.Key + "_" + item.Value;
            list.Add(new RewardItem(s));
        }
    }
    /// <summary>
    /// 获取解析后 的 奖励列表
    /// </summary>
    /// <param name="uiReward"></param>
    /// <returns></returns>
    public static List<RewardItem> GetRewardItem(string uiReward)
    {
        // Each comma-separated piece is handed to the RewardItem constructor. An empty input still
        // yields one item, built from an empty string.
        string[] arr = uiReward.Split(',');

        List<RewardItem> rwd = new List<RewardItem>();
        for (int i = 0; i < arr.Length; i++)
        {
            rwd.Add(new RewardItem(arr[i]));
        }
        return rwd;
    }


    #region


    public static IEnumerator WaitForRealSeconds(float time)
    {
        // Uses realtimeSinceStartup, so the wait is not scaled by Time.timeScale. It yields once
        // per frame until the time has passed.
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    public static ObstacleModelBase GetObstacleModel(Transform transform)
    {
        // Looks on the object itself, then on its parent, then among its children. When the object
        // has no component, it must have a parent, or reading the parent's component throws.
        ObstacleModelBase ret = transform.GetComponent<ObstacleModelBase>();
        if (ret == null)
        {
            ret = transform.parent.GetComponent<ObstacleModelBase>();
            if (ret == null)
            {
                ret = transform.GetComponentInChildren<ObstacleModelBase>();
            }
        }
        return ret;       
    }

    //位于唯一的父节点下 partent
    public static GameObject InstantiateObject(String path, Transform parent)
    {
        UnityEngine.Object prefab = GameAssetManager.getInstance().LoadPrefab(path, true);
        GameObject go = prefab.CloneSingleObject(parent);
        // Making it the last sibling draws it above its UGUI siblings; its local position is then
        // reset to the parent's origin.
        go.transform.SetAsLastSibling();
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    public static Vector3 GetStartingLinePos(Transform wp, int trackId)
    {
        return GetStartingLinePos(wp, trackId, 2f);
    }

    public static string GetAdditonWord(double para)
    {
        // Divides by 100 and adds a percent sign, e.g. 1500 gives "15%".
        return string.Format("{0}%", para/100);
    }


    public static Vector3 GetStartingLinePos(Transform wp, int trackId, float width)
    {
        int playerCount = RaceScene.getInstance().raceInfo.totalPlayerCount;
        Vector3 ret;
        
        // A single player stands at the waypoint, which also avoids dividing by zero below.
        if (playerCount == 1)
        {
            ret = wp.position;
        }
        else
        {
            // Tracks are spread evenly across the width, centred on the waypoint. Track 1 is at
            // +width/2 along wp.right, and each later track steps back by one offset. For example,
            // with 3 players and width 2 the offset is 1, so tracks 1, 2 and 3 sit at +1, 0 and
            // −1.
            float xOffset = width / (playerCount - 1);
            Vector3 right = wp.right;
            Vector3 leftPos = wp.position + right * width / 2f;
            ret = leftPos - right * ((float)(trackId - 1)) * xOffset;            
        }
        return ret;
    }

    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        // Sets the layer on obj and then, depth-first, on every descendant.
        obj.layer = layer;
        for (int i = 0, count = obj.transform.childCount; i < count; i++)
        {
            SetLayerRecursively(obj.transform.GetChild(i).gameObject, layer);
        }
    }


    //替换制表符为   换行符
    public static string ReplaceNew(string s)
    {
        return s.ReplaceNewLine();
    }

    #endregion


    /// <summary>
    /// The Unix epoch in UTC, the base for CurrentTimeMilli.
    /// </summary>
    static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long CurrentTimeMilli()
    {
        return (long)((DateTime.UtcNow - Jan1st1970).TotalMilliseconds);
    }

    //传入DateTime 获取时间间隔。
    public static string GetTimeLeft(DateTime dt)
    {
        string strHourLeft = ExtensionFunction.GetLanguage("ladder_tip8");
        string strMinLeft = ExtensionFunction.GetLanguage("ladder_tip9");
        string strDayLeft = ExtensionFunction.GetLanguage("ladder_tip10");

        // Measures how long ago dt was, using local DateTime.Now, so dt should be a local time.
        // Whole days take precedence, then whole hours, then minutes. Anything under a minute,
        // including a dt in the future, is reported as 1 minute.
        var time = DateTime.Now - dt;

        if (time.TotalDays >= 1)
        {
            return string.Format(strDayLeft, time.Days);
        }
        else if (time.TotalHours >= 1)
        {
            return string.Format(strHourLeft, (int)time.TotalHours);
        }
        else if (time.TotalMinutes >= 1) //剩余时间为分钟
        {
            return string.Format(strMinLeft, (int)time.TotalMinutes);
        }
        else
        {
            return string.Format(strMinLeft, 1);
        }
    }

    //加成数值显示
    public static string GetAdditionStr(float addition)
    {
        // Shows how much the multiplier exceeds 1, as a percentage, e.g. 1.25 gives "25%" and 1.0
        // gives "0%".
        return (addition - 1).ToString("0.##%");
    }


    //2dcamera的UI 转换到3d cmr下成为该3d的世界坐标
    //即使是相同的坐标系 camera不同UI是不一样的。
    public static Vector3 Point2dTo3d(Transform point2d, Camera cmr2d, Camera cmr3d)
    {
        // Projects the 2D element to screen space, then back into the 3D camera's world at a fixed
        // depth of 2.1 from that camera.
        Vector3 screenPoint = cmr2d.WorldToScreenPoint(point2d.position);
        return cmr3d.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 2.1f));
    }

    //根据接口判断是否可以执行
    public static bool DoAction(UnityEngine.Events.UnityAction act)
    {
        // Returns whether the action was run, so callers can tell a missing action from one that
        // executed.
        if (act == null)
        {
            return false;
        }
        else
        {
            act();
            return true;
        }
    }

	//动作替换
	public static void ChangeAnimationClip(AnimatorOverrideController overrideController, string clipName,int avatarType)
	{
		// The clip is loaded by name plus "_" and the avatar type. The override is replaced only
		// when loading succeeds, and it is keyed by the original clip name.
		AnimationClip newClip = GameAssetManager.getInstance().LoadPrefab("iArts/dalsarex_anim/" + clipName + "_" + avatarType, true) as AnimationClip;	
		if (newClip != null)
		{
			overrideController[clipName] = newClip;				
		}
	}
    #region 
    //文件压缩   
    public static void CompressFileLZMA(string inFile, string outFile)
    {
        // The output layout is the encoder properties, then an 8-byte length from BitConverter,
        // then the compressed data. DecompressFileLZMA reads exactly this header.
        SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();
        FileStream input = new FileStream(inFile, FileMode.Open);
        FileStream output = new FileStream(outFile, FileMode.Create);

        // Write the encoder properties
        coder.WriteCoderProperties(output);

        // Write the decompressed file size.
        output.Write(BitConverter.GetBytes(input.Length), 0, 8);

        // Encode the file.
        coder.Code(input, output, input.Length, -1, null);
        output.Flush();
        output.Close();
        input.Close();
    }

    //解压lzma文件
    public static bool DecompressFileLZMA(string inFile, string outFile)
    {
        FileStream input = null;
        FileStream output = null;
        bool valid = false;
        try
        {
            SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
            input = new FileStream(inFile, FileMode.Open);
            output = new FileStream(outFile, FileMode.Create);

            // Read the decoder properties
            byte[] properties = new byte[5];
            // Reads the 5 property bytes and then the 8-byte original length that CompressFileLZMA
            // writes, in that order.
            input.Read(properties, 0, 5);

            // Read in the decompress file size.
            byte[] fileLengthBytes = new byte[8];
            input.Read(fileLengthBytes, 0, 8);
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            // Decompress the file.
            coder.SetDecoderProperties(properties);
            // The known original length tells the decoder where to stop. Any exception leaves
            // valid false, and both streams are closed in finally.
            coder.Code(input, output, input.Length, fileLength, null);
            output.Flush();
            valid = true;
        }
        catch (System.Exception)
        {
        }
        finally
        {
            if (output != null)
            {
                output.Close();
            }
            if (input != null)
            {
                input.Close();
            }
        }
        return valid;
    }

    public static void UnzipFile(ICSharpCode.SharpZipLib.Zip.ZipEntry zip, ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInStream, string dirPath)
    {
        try
        {
            if (!String.IsNullOrEmpty(zip.Name))
            {
                // The entry name is joined onto dirPath. Names ending in '/' are created as
                // directories; any other name is written as a file, replacing an existing one.
                string path = dirPath;

                path = path + "/" + zip.Name;

                // The trailing separator on the base path stops a sibling such as "out2" from
                // matching "out". Entries like "../x" that resolve outside the directory are
                // rejected.
                string basePath = Path.GetFullPath(dirPath + "/");
                string fullPath = Path.GetFullPath(path);
                if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
                {
                    throw new IOException("Zip entry is outside the target directory: " + zip.Name);
                }

                if (IsDirectory(path))
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                else
                {
                    FileStream fileStream = null;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    fileStream = File.Create(path);
                    int size = 2048;
                    byte[] bufferData = new byte[2048];
                    // Copies in 2048-byte chunks until Read returns 0, which marks the end of the
                    // current entry's data.
                    while (true)
                    {

                        size = zipInStream.Read(bufferData, 0, bufferData.Length);
                        if (size > 0)
                        {
                            fileStream.Write(bufferData, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    fileStream.Close();
                }
            }
        }
        catch (System.Exception)
        {
            // Any failure, including the outside-directory check above, reaches the caller only as
            // a plain Exception.
            throw new Exception();
        }
    }

    static bool IsDirectory(string path)
    {
        // A trailing '/' is the only sign of a directory entry; the path is never empty here,
        // because dirPath and "/" are always prepended.
        if (path[path.Length - 1] == '/')
        {
            return true;
        }
        return false;
    }
    #endregion

    #region 文件IO操作

    //写入文件
    public static void WriteFile(string path, string name, byte[] info)
    {
        WriteFile(path + "/" + name, info);
    }

    public static void WriteFile(string filePath, byte[] info)
    {
        // Any existing file is deleted first, then the whole array is written in one call.
        FileInfo fi = new FileInfo(filePath);
        if (fi.Exists)
        {
            fi.Delete();
        }
        Stream os = fi.Create();
        os.Write(info, 0, info.Length);
        os.Close();
        os.Dispose();
    }


    /// <summary>
    /// 删除制定文件
    /// </summary>
    /// <param name="file">文件名</param>
    public static void DeleteFile(string file)
    {
        // Does nothing when the file does not exist.
        if (File.Exists(file))
        {
            File.Delete(file);
        }
    }


    #endregion
    
    public static string RegexDomain(string url)
    {
        string s = url;
        const string pattern = "(?<=://)([\\w-]+\\.)+[\\w-]+(?<=/?)";    //获取域名 （获取//后pattern）
        string strRet = string.Empty;
        MatchCollection mc = Regex.Matches(s, pattern);
        foreach (Match m in mc)
		{
            strRet = m.ToString();
		}
        return strRet;
    }
}
