// Stand-in for the Unity engine (UnityEngine): WWW for local file:// and jar:file:// URLs (no network); the URL names an asset bundle folder (or file).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class WWW : IWaitable
    {
        readonly Func<AssetBundle> mBundle;
        readonly int mFrame;
        AssetBundle mAssetBundle;
        string mError;

        // Reads at once, but is in flight (half-way, no error yet) until a frame has passed, as a download is.
        public WWW(string url)
        {
            mFrame = Time.frameCount;
            try
            {
                if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase) && url.Contains("!/"))
                {
                    int bang = url.IndexOf("!/", StringComparison.Ordinal);
                    mBundle = ReadJar(LocalPath(url.Substring(4, bang - 4)), url.Substring(bang + 2).TrimEnd('/'));
                }
                else if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url))
                {
                    string path = LocalPath(url);
                    if (Directory.Exists(path))
                    {
                        mBundle = () => AssetBundle.FromFolder(path);
                    }
                    else if (File.Exists(path))
                    {
                        byte[] bytes = File.ReadAllBytes(path);
                        // A file that is not a zip becomes a bundle holding just that file,
                        // whereas Unity gives no asset bundle for data that is not one.
                        mBundle = () => bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K' ? FromZip(path, bytes) : OneFile(path, bytes);
                    }
                    else
                    {
                        mError = "Couldn't open file " + path;
                    }
                }
                else
                {
                    mError = string.IsNullOrEmpty(url) ? "Empty URL" : "Couldn't resolve host: no network";
                }
            }
            catch (Exception e)
            {
                mError = e.Message;
            }
        }

        static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                url = url.Substring("file://".Length);
            }
            else if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                url = url.Substring("file:".Length);
            }
            return Uri.UnescapeDataString(url);
        }

        static AssetBundle OneFile(string path, byte[] bytes)
        {
            return new AssetBundle(Path.GetFileNameWithoutExtension(path), new Dictionary<string, Func<byte[]>> { { Path.GetFileName(path), () => bytes } });
        }

        // A bundle file is a zip archive of its assets.
        static AssetBundle FromZip(string path, byte[] bytes)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes)))
            {
                return new AssetBundle(Path.GetFileName(path), zip.Entries.Where(e => e.Name.Length > 0).ToDictionary(e => e.FullName, e =>
                {
                    byte[] content = Read(e);
                    return (Func<byte[]>)(() => content);
                }));
            }
        }

        // An entry of the archive, or the entries under a folder of it.
        Func<AssetBundle> ReadJar(string archive, string entry)
        {
            if (!File.Exists(archive))
            {
                mError = "Couldn't open file " + archive;
                return null;
            }
            using (ZipArchive zip = ZipFile.OpenRead(archive))
            {
                ZipArchiveEntry file = zip.GetEntry(entry);
                if (file != null)
                {
                    byte[] bytes = Read(file);
                    return () => bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K' ? FromZip(entry, bytes) : OneFile(entry, bytes);
                }
                string prefix = entry + "/";
                List<string> names = zip.Entries.Where(e => e.FullName.StartsWith(prefix, StringComparison.Ordinal) && e.Name.Length > 0).Select(e => e.FullName).ToList();
                if (names.Count == 0)
                {
                    mError = "Couldn't open file " + entry + " in " + archive;
                    return null;
                }
                return () => new AssetBundle(Path.GetFileName(entry), names.ToDictionary(n => n.Substring(prefix.Length), n => (Func<byte[]>)(() =>
                {
                    using (ZipArchive again = ZipFile.OpenRead(archive))
                    {
                        return Read(again.GetEntry(n));
                    }
                })));
            }
        }

        static byte[] Read(ZipArchiveEntry entry)
        {
            using (Stream stream = entry.Open())
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached, so each call reads the file again,
            // whereas Unity keeps a versioned cache of downloaded bundles.
            return new WWW(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            // The crc is not checked, unlike Unity, which fails the load when the bundle's
            // checksum differs.
            return new WWW(url);
        }

        public string error
        {
            get { return isDone ? mError : null; }
        }

        public bool isDone
        {
            get { return Time.frameCount > mFrame; }
        }

        bool IWaitable.Done
        {
            get { return isDone; }
        }

        public float progress
        {
            // Jumps from 0.5 straight to 1, unlike Unity, which reports the fraction actually
            // downloaded.
            get { return isDone ? 1f : 0.5f; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if ((object)mAssetBundle == null && mBundle != null)
                {
                    mAssetBundle = mBundle();
                }
                return mAssetBundle;
            }
        }
    }
}
