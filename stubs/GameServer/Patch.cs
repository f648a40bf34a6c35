// Stands in for the game's server (part of stubs/GameServer): the patch step's update XML and pieces, built and compressed at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using SharpCompress.Compressors.LZMA;

namespace GameServer
{
    // GET /patch/update.xml: <root p_id vc ver need_space clean> with a <piece pp_id pp_url vc size md5 [zip_file_count]/>
    // per file (PatchInfo/PatchPieceInfo.initWithXml). The client decodes an LZMA piece to <name>.assetbundle in its
    // patch folder (BpUtil.DecompressFileLZMA: 5 property bytes, the decoded length as 8 bytes, the raw stream) and
    // unzips a .zip piece there. The client checks each download against md5 (lower-case hex of the served bytes).
    public class Patch
    {
        public const string UpdatePath = "/patch/update.xml";
        public const int PatchId = 1, VersionCode = 2;

        public class Piece
        {
            public int Id, VersionCode, ZipFileCount;
            public string FileName;
            public byte[] Data;
            public long PlainSize;
        }

        public readonly List<Piece> Pieces = new List<Piece>();

        // Version 1.4.2 of the data: the config tables' bundle (a changed language row), and a zip holding the shader
        // bundle (GameAssetManager.LoadBaseAB opens it) and the patch notes. The engine stand-in's bundles hold no assets:
        // the client shows the patch as its files in the patch folder, PLAY_PREF_PATCH and the version text 1.4.2.
        public Patch()
        {
            byte[] table = Encoding.UTF8.GetBytes("<root>\n  <row word_id=\"update_success\" language=\"更新完成 (1.4." + VersionCode + ")\" />\n</root>\n");
            Pieces.Add(new Piece { Id = 1, VersionCode = 1, FileName = "ConfigXml.lzma", Data = Lzma(table), PlainSize = table.Length });
            var files = new Dictionary<string, byte[]>
            {
                ["ShadersList.assetbundle"] = Encoding.UTF8.GetBytes("ShadersList: UIGrayScale\n"),
                ["patch_notes.txt"] = Encoding.UTF8.GetBytes("1.4." + VersionCode + ": the word shown when an update is done names the version\n"),
            };
            long plain = 0;
            foreach (byte[] f in files.Values) plain += f.Length;
            Pieces.Add(new Piece { Id = 2, VersionCode = 1, FileName = "BaseBundles.zip", Data = Zip(files), ZipFileCount = files.Count, PlainSize = plain });
        }

        public string UpdateXml(string baseUrl)
        {
            long space = 0;
            var sb = new StringBuilder();
            foreach (Piece p in Pieces)
            {
                space += p.PlainSize;
                sb.Append("  <piece pp_id=\"").Append(p.Id).Append("\" pp_url=\"").Append(baseUrl).Append("/patch/").Append(p.FileName)
                  .Append("\" vc=\"").Append(p.VersionCode).Append("\" size=\"").Append(p.Data.Length).Append("\" md5=\"").Append(Md5(p.Data)).Append('"');
                if (p.ZipFileCount > 0) sb.Append(" zip_file_count=\"").Append(p.ZipFileCount).Append('"');
                sb.Append(" />\n");
            }
            return "<root p_id=\"" + PatchId + "\" vc=\"" + VersionCode + "\" ver=\"1.4." + VersionCode + "\" need_space=\"" + space + "\" clean=\"0\">\n" + sb + "</root>\n";
        }

        // Answers GET /patch/...; false for any other path.
        public bool Serve(HttpListenerContext ctx, string baseUrl)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (!path.StartsWith("/patch/", StringComparison.Ordinal)) return false;
            byte[] body = null;
            if (path == UpdatePath) body = Encoding.UTF8.GetBytes(UpdateXml(baseUrl));
            foreach (Piece p in Pieces)
                if (path == "/patch/" + p.FileName) body = p.Data;
            ctx.Response.StatusCode = body == null ? 404 : 200;
            if (body != null)
            {
                ctx.Response.ContentType = path == UpdatePath ? "text/xml; charset=utf-8" : "application/octet-stream";
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
            }
            ctx.Response.Close();
            return true;
        }

        static byte[] Lzma(byte[] plain)
        {
            var coded = new MemoryStream();
            var lzma = new LzmaStream(new LzmaEncoderProperties(false, 1 << 16, 32), false, coded);
            lzma.Write(plain, 0, plain.Length);
            lzma.Dispose();
            var file = new MemoryStream();
            file.Write(lzma.Properties, 0, 5);
            file.Write(BitConverter.GetBytes((long)plain.Length), 0, 8);
            byte[] body = coded.ToArray();
            file.Write(body, 0, body.Length);
            return file.ToArray();
        }

        static byte[] Zip(Dictionary<string, byte[]> files)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipOutputStream(ms) { IsStreamOwner = false })
            {
                foreach (var f in files)
                {
                    zip.PutNextEntry(new ZipEntry(f.Key) { Size = f.Value.Length });
                    zip.Write(f.Value, 0, f.Value.Length);
                    zip.CloseEntry();
                }
            }
            return ms.ToArray();
        }

        public static string Md5(byte[] data) => Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
    }
}
