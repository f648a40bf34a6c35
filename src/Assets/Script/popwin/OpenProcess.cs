/*
 * Reads the first line of a text file under the streaming assets folder.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class OpenProcess
{
    public OpenProcess(string param)
    {
        OpenWebbroser(param);
    }

    private void OpenWebbroser(string param)
    {
    }

    public string ReadOrder()
    {
        // Returns an empty string when the file does not exist.
        var path = Application.streamingAssetsPath + "/QQGame/temporder.data";
        if (File.Exists(path))
        {
            var sr = new StreamReader(path, Encoding.Default);
            var linestr = sr.ReadLine();
            sr.Close();
            return linestr;
        }
        return string.Empty;
    }
}
