/*
 * Converts between absolute file paths and project paths relative to the folder that holds
 * Application.dataPath, and GetAbsolutePath reverses what GetRelativePath produces; any failure
 * yields null.
 */
using System;
using System.IO;
using UnityEngine;

namespace BRARIMEX.Utility
{
    public static class PathTool
    {
        public static string GetRelativePath(string filename)
        {
            if (String.IsNullOrEmpty(filename)) return null;

            Uri file = new Uri(filename);
            Uri folder = new Uri(Application.dataPath);

            // dataPath has no trailing slash, so Uri treats its last segment as a file: with
            // dataPath /P/Assets, /P/Assets/T/a.png gives Assets/T/a.png and /P/Lib/x gives Lib/x.
            string relativePath = folder.MakeRelativeUri(file).ToString().Replace('/', Path.DirectorySeparatorChar);

            return Uri.UnescapeDataString(relativePath);
        }

        public static string GetAbsolutePath(string relativePath, string defaultPath = null)
        {
            try
            {
                if (relativePath != null)
                {
                    // dataPath already ends in Assets, so that prefix is dropped; any other path
                    // is taken from the project root, so Lib/x becomes ../Lib/x and resolves back
                    // to /P/Lib/x.
                    if (relativePath.StartsWith("Assets", StringComparison.OrdinalIgnoreCase))
                        relativePath = relativePath.Substring("Assets/".Length);
                    else
                        relativePath = "../" + relativePath;
                }

                string path = Path.Combine(Application.dataPath, relativePath ?? defaultPath ?? String.Empty);
                string absoluteUri = new Uri(path).AbsoluteUri;

                return Uri.UnescapeDataString(new Uri(absoluteUri).AbsolutePath).Replace('/', Path.DirectorySeparatorChar);
            }
            catch
            {
                return null;
            }
        }
    }
}
