/*
 * Decides which package files of a theme to download and keeps a version.txt for each theme that
 * records which file is at which version. The constructor picks one version of the theme from
 * GlobalData's user content and filters its packages into bundleVersion, keyed by file name.
 * Whenever data is missing, it shows a notice modal and returns early, which leaves bundleVersion
 * empty or partly filled. CheckVersion compares each entry with version.txt, downloads and writes
 * the files that changed or are missing, records failures in failedDownloads, and then rewrites
 * version.txt. The paths in CheckVersion and its helpers come from GlobalData's CurrentTheme, not
 * from the theme passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gravitons.UI.Modal;
using UnityEngine;

public class BundleVersionChecker
{
    private static readonly string TAG = "BundleVersionChecker";
    /// <summary>
    /// Maps a package file name to its Package, filled only by the constructor; CheckVersion and
    /// WriteVersion both iterate it.
    /// </summary>
    private Dictionary<string, Package> bundleVersion = new Dictionary<string, Package>();
    /// <summary>
    /// Holds the keys whose download callback had not run when DownloadAsset returned; WriteVersion
    /// omits them from version.txt.
    /// </summary>
    private HashSet<string> failedDownloads = new HashSet<string>();
    private Theme _theme;

    public BundleVersionChecker() : this(GlobalData.Instance.CurrentTheme)
    {
    }

    public BundleVersionChecker(Theme theme)
    {
        _theme = theme;

        // Each early return leaves bundleVersion empty, so a later CheckVersion call downloads
        // nothing and does not write version.txt.
        if (string.IsNullOrEmpty(GlobalData.Instance.UserContent))
        {
            ModalManager.Show(LoadingScene.PopupType.Default.ToString(),
                new GenericModalContent
                {
                    Title = "Notice",
                    Body = "Cannot retrieve theme list."
                },
                new ModalButton
                {
                    Text = "Close",
                    CloseModalOnClick = true,
                    Color = GenericModal.ButtonColor.Gray,
                    IsActive = true
                });
            return;
        }

        if (GlobalData.Instance.UserContentDic.Count == 0)
        {
            ModalManager.Show(LoadingScene.PopupType.Default.ToString(),
                new GenericModalContent
                {
                    Title = "Notice",
                    Body = "User content not found."
                },
                new ModalButton
                {
                    Text = "Close",
                    CloseModalOnClick = true,
                    Color = GenericModal.ButtonColor.Gray,
                    IsActive = true
                });
            return;
        }

        bundleVersion = new Dictionary<string, Package>();
        Version version;
        // Versions are sorted by their version string in descending order; a user with status 3
        // takes the newest version that has any package, and any other user also needs the first
        // package's status to equal their own; for example, with user status 1, version "2" is
        // skipped when its first package has status 2.
        if (GlobalData.Instance.UserInfo.status == 3)
        {
            version = GlobalData.Instance.UserContentDic.FirstOrDefault(fod => fod.Value.themeId == theme.themeId).Value?
                .versions.OrderByDescending(obd => obd.version)
                .FirstOrDefault(fod => fod.packages.Count() > 0);
        }
        else
        {
            version = GlobalData.Instance.UserContentDic.FirstOrDefault(fod => fod.Value.themeId == theme.themeId).Value?
                .versions.OrderByDescending(obd => obd.version)
                .FirstOrDefault(fod =>
                    fod.packages.Count() > 0
                    && fod.packages.FirstOrDefault().status == GlobalData.Instance.UserInfo.status);
        }

        if (version == null)
        {
            ModalManager.Show(LoadingScene.PopupType.Default.ToString(),
                new GenericModalContent
                {
                    Title = "Notice",
                    Body = "Theme contains no version."
                },
                new ModalButton
                {
                    Text = "Close",
                    CloseModalOnClick = true,
                    Color = GenericModal.ButtonColor.Gray,
                    IsActive = true
                });
            return;
        }

        // Stored before the package check, so Preload keeps this version even when it has no
        // packages.
        Preload.Instance.versionBundle = version.version;

        var packages = version.packages;
        if (packages.Length == 0)
        {
            ModalManager.Show(LoadingScene.PopupType.Default.ToString(),
                new GenericModalContent
                {
                    Title = "Notice",
                    Body = "Version contains no package."
                },
                new ModalButton
                {
                    Text = "Close",
                    CloseModalOnClick = true,
                    Color = GenericModal.ButtonColor.Gray,
                    IsActive = true
                });
            return;
        }

        foreach (var raw in packages)
        {
            // Compares lower-cased names: skips empty names, .zip files and names starting with
            // "database", then keeps names without "bundle" or starting with "window";
            // "windowsbundle" and "config.json" are kept, "androidbundle" is dropped, and a
            // duplicate name throws on Add.
            if (!string.IsNullOrEmpty(raw.fileName) && !raw.fileName.ToLower().EndsWith(".zip") &&
                !raw.fileName.ToLower().StartsWith("database"))
            {
                if (!raw.fileName.ToLower().Contains("bundle") || raw.fileName.ToLower().StartsWith("window"))
                {
                    bundleVersion.Add(raw.fileName, raw);
                }
            }
        }//for.

        // This test is case-sensitive, unlike the filter above, so a kept key must contain a
        // lower-case "bundle"; otherwise the Exit button calls ExitApplication.
        if (bundleVersion.Keys.Where(w => w.Contains("bundle")).FirstOrDefault() == null)
        {
            ModalManager.Show(LoadingScene.PopupType.Default.ToString(),
                new GenericModalContent
                {
                    Title = "Notice",
                    Body = "Bundle not found."
                },
                new ModalButton
                {
                    Text = "Exit",
                    CloseModalOnClick = true,
                    Color = GenericModal.ButtonColor.Gray,
                    IsActive = true,
                    Callback = Preload.Instance.ExitApplication
                });
            return;
        }
    }//BundleVersionChecker ctor.

    public void CheckVersion()
    {
        var filePath = Path.Combine(
            Path.Combine(ConfigScript.AssetPath, GlobalData.Instance.CurrentTheme.themeId.ToString()),
            "version.txt");
        var hasVersionTXT = File.Exists(filePath);
        var needToUpdateVersionTxt = false;
        Dictionary<string, string> assetVersion = null;

        if (hasVersionTXT)
        {
            assetVersion = ReadAssetVersion(filePath);
        }

        foreach (var raw in bundleVersion)
        {

            // A file is skipped only when version.txt lists it, both versions compare equal and
            // the file exists on disk; every other case falls through to download.
            if (hasVersionTXT &&
                assetVersion.ContainsKey(raw.Key))
            {
                System.Version versionA = null;
                System.Version versionB = null;
                int temp;
                // A bare integer becomes major.0.0, so "3" equals "3.0.0", but "3" does not equal
                // "3.0", because that string has no build part; text System.Version cannot parse,
                // such as "v3", throws.
                if (int.TryParse(assetVersion[raw.Key], out temp))
                {
                    versionA = new System.Version(temp, 0, 0);
                }
                else
                {
                    versionA = new System.Version(assetVersion[raw.Key]);
                }

                if (int.TryParse(raw.Value.version, out temp))
                {
                    versionB = new System.Version(temp, 0, 0);
                }
                else
                {
                    versionB = new System.Version(raw.Value.version);
                }

                if (versionA.CompareTo(versionB) == 0
                    && IsAssetExist(raw.Value.fileName))
                {
                    continue;
                }
            }//if (hasVersionTXT).

            var themeFolderPath = Path.Combine(ConfigScript.AssetPath,
                GlobalData.Instance.CurrentTheme.themeId.ToString());
            var bundleFilePath = Path.Combine(themeFolderPath, raw.Value.fileName);
            // Rejects file names that resolve outside the theme folder, such as "../x"; a rejected
            // entry is not added to failedDownloads, so WriteVersion still writes its line
            // whenever another file triggers a rewrite.
            if (!IsInsideFolder(themeFolderPath, bundleFilePath))
            {
                DebugUtils.PrintLog(TAG, "CheckVersion",
                    $"Package file name is outside the theme folder ({raw.Value.fileName}).",
                    DebugUtils.LogType.Error);
                continue;
            }
            var downloaded = false;
            // The callback writes the bytes and sets downloaded, so the key counts as failed
            // unless the callback has run by the time DownloadAsset returns; version.txt is marked
            // for rewrite either way.
            DownloadFileHandler.Instance.DownloadAsset(raw.Value.path, raw.Value.fileSize,
                data => { WriteAsset(bundleFilePath, data); downloaded = true; });
            if (!downloaded) failedDownloads.Add(raw.Key);
            needToUpdateVersionTxt = true;
        }

        // Rewrites version.txt only when at least one file was attempted, so a run where
        // everything is current leaves the file untouched.
        if (needToUpdateVersionTxt)
        {
            //try save file.
            WriteVersion();
        }
    }//CheckVersion.

    /// <summary>
    /// Replaces the version on the first line whose part before ':' equals the file name, ignoring
    /// case; for example, "a.bundle:2" becomes "a.bundle:5". version.txt must already exist,
    /// because ReadAllLines throws if it does not.
    /// </summary>
    private void UpdateVersionText(string fileNeedToUpdate, string version)
    {
        var assetPath = ConfigScript.AssetPath;
        var filePath = Path.Combine(
            Path.Combine(assetPath, GlobalData.Instance.CurrentTheme.themeId.ToString()),
            "version.txt");

        var lines = new List<string>(File.ReadAllLines(filePath));

        foreach (var line in lines)
        {
            if (line.Contains(fileNeedToUpdate))
            {
                var temp = line.Split(':')[0];
                if (temp.Equals(fileNeedToUpdate, StringComparison.InvariantCultureIgnoreCase))
                {
                    lines[lines.IndexOf(line)] = temp + ":" + version;
                    break;
                }
            }
        }

        using (var sw = new StreamWriter(filePath))
        {
            foreach (var line in lines)
                sw.WriteLine(line);

            sw.Flush();
            sw.Close();
        }
    }//UpdateVersionText.

    /// <summary>
    /// The trailing separator stops folder "/data/12" from accepting "/data/123/x"; both paths are
    /// made absolute first, so ".." segments are resolved before the ordinal prefix check.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        var folderFull = Path.GetFullPath(folder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        var pathFull = Path.GetFullPath(path);
        return pathFull.StartsWith(folderFull, StringComparison.Ordinal);
    }

    private bool IsAssetExist(string fileName)
    {
        var filePath = Path.Combine(
            Path.Combine(ConfigScript.AssetPath, GlobalData.Instance.CurrentTheme.themeId.ToString()),
            fileName);
        return File.Exists(filePath);
    }

    private void WriteVersion()
    {
        var assetPath = ConfigScript.AssetPath;
        var themeFolderPath = Path.Combine(assetPath, GlobalData.Instance.CurrentTheme.themeId.ToString());
        var filePath = Path.Combine(themeFolderPath, "version.txt");

        // Overwrites the whole file with one "fileName:version" line for each entry that did not
        // fail.
        if (!Directory.Exists(themeFolderPath)) Directory.CreateDirectory(themeFolderPath);
        using (var sw = new StreamWriter(filePath))
        {
            // A file whose download failed gets no line, so the next check downloads it again.
            foreach (var raw in bundleVersion.Where(w => !failedDownloads.Contains(w.Key)))
            {
                sw.WriteLine(raw.Value.fileName + ":" + raw.Value.version);
            }

            sw.Flush();
            sw.Close();
        }
    }//WriteVersion.

    /// <summary>
    /// Creates the parent folder if needed, and FileMode.Create truncates any existing file before
    /// the bytes are written.
    /// </summary>
    private void WriteAsset(string file, Byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (var sw = new FileStream(file, FileMode.Create, FileAccess.Write))
        {
            //data is already bytes array.
            sw.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// Splits each line at ':', so "a.bundle:1.2" becomes key "a.bundle" and value "1.2"; a line
    /// without ':' or a repeated name throws, and a value containing ':' keeps only its first part.
    /// Keys are case-sensitive, unlike UpdateVersionText.
    /// </summary>
    private Dictionary<string, string> ReadAssetVersion(string versionText)
    {
        var rs = new Dictionary<string, string>();
        using (var sr = new StreamReader(versionText))
        {
            while (!sr.EndOfStream)
            {
                var dataSplit = sr.ReadLine().Split(':');

                rs.Add(dataSplit[0], dataSplit[1]);
            }

            sr.Close();
        }

        return rs;
    }
}
