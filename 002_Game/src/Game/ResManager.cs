/*
 * Keeps the game's content files on local storage in step with a server, and serves assets from
 * them. On first run, InstallToDisk and SaveFileToDisk unpack the LZMA-packed files shipped in
 * streaming assets into the persistent data folder. They also write an index named VERSION that
 * lists each file's hash, size, path and dependencies, and LoadVersion reads that index back into
 * the static versionFile map. CheckVersion asks the login server for the current app and resource
 * versions, then installs a new app package, refreshes files from the shipped package or downloads
 * changed files, each time diffing a new index against versionFile. LoadData and the getters built
 * on it open the asset bundles listed in versionFile and cache them in loadedAsset, and Update
 * drops that cache on the next frame unless a level load has turned auto unloading off.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Version, install and overlay state sits in static fields, so every instance shares it and it
    /// lasts across scene loads; loadedAsset and the flags below it belong to each instance.
    /// </summary>
    public class ResManager : MonoBehaviour
    {
        /// <summary>
        /// While true, Update unloads every cached bundle each frame. DoLoadLevel turns it off so
        /// the bundles a scene needs stay open until LoadLevelSync finishes, and LoadLevelSync sets
        /// it back.
        /// </summary>
        private bool autoUnloadAsset = true;
        /// <summary>
        /// Set by OnInstallResume and read once by Update, which clears it and asks whether to run
        /// the installer again.
        /// </summary>
        private bool showInstallNotify = false;
        /// <summary>
        /// True while a version check runs; every exit path of both check coroutines sets it back
        /// to false, and IsCheckVersion exposes it.
        /// </summary>
        private bool check_version = true;
        /// <summary>
        /// Set whenever CheckVersionInternal extracts, downloads or deletes a file; at its end a
        /// true value makes the login level load again.
        /// </summary>
        private bool need_reload_level = false;
        /// <summary>
        /// Level name stored by LoadLevel and loaded later by DoLoadLevel.
        /// </summary>
        private string _levelName = string.Empty;

        /// <summary>
        /// Versions reported by the server. Until CheckVersionInternal parses a reply they keep
        /// these start values, and IsVaildResource compares them with the local ones.
        /// </summary>
        private static string resource_new_version = string.Empty;
        private static string app_new_version = "0.0.0";
        /// <summary>
        /// appPath names a package under the resource server's apk folder. When the server sends
        /// appFullPath, that value is used as the whole download address instead.
        /// </summary>
        private static string app_path = string.Empty;
        private static string app_full_path = string.Empty;
        /// <summary>
        /// Base of every cached file: the index, the INSTALL and FULL_VERSION marks, the app
        /// package and the extracted bundles all live under root plus Config.externalDirectory.
        /// </summary>
        private static string root = Application.persistentDataPath + '/';
        /// <summary>
        /// show_debug turns on the centred overlay in OnGUI; title and debug are the two text lines
        /// it draws, and the coroutines overwrite debug with their current step.
        /// </summary>
        private static bool show_debug = false;
        private static string debug = string.Empty;
        private static string title = "游戏初始化中，请稍后";
        /// <summary>
        /// installed makes InstallToDisk return at once after a finished install; write_install
        /// asks SaveFileToDisk to record the app version in the INSTALL file.
        /// </summary>
        private static bool installed = false;
        private static bool write_install = false;
        /// <summary>
        /// File count declared in an index header and the number of files unpacked so far, both
        /// shown in the install progress text.
        /// </summary>
        private static int total_file_count = 0;
        private static int file_count = 0;

        /// <summary>
        /// Resource version named in the header of the index now on disk. It is sent to the server
        /// and compared with resource_new_version.
        /// </summary>
        public static string resource_local_version = string.Empty;
        /// <summary>
        /// Path-to-entry map of the index on disk. LoadData only opens paths found here, and
        /// DiffVersion compares each new index against it.
        /// </summary>
        private static Dictionary<string, VersionFile> versionFile = new Dictionary<string, VersionFile>();

        /// <summary>
        /// While both are set, OnGUI appends the download's percentage to this label every frame;
        /// the coroutines clear both after each file.
        /// </summary>
        private static string download_progress = null;
        private static WWW download = null;

        /// <summary>
        /// Bundles opened by LoadData, keyed by index path, so repeated requests before the next
        /// unload reuse one bundle.
        /// </summary>
        private Dictionary<string, AssetBundle> loadedAsset = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// These two drive the install loop: the loop waits while app_installing is true after each
        /// install request, and app_install_quit ends it when the user answers no.
        /// </summary>
        private bool app_installing = false;
        private bool app_install_quit = false;

        /// <summary>
        /// True while SaveFileToDisk unpacks files; OnGUI then shows an extra notice above the
        /// title.
        /// </summary>
        public bool installing = false;
        /// <summary>
        /// queryLocation stays true from StartGps until FetchCurrentGps stores a result. latitude
        /// and longitude hold degrees times 100000, or this start value when no reading is usable.
        /// </summary>
        public bool queryLocation = false;
        public int latitude = 1879048191;
        public int longitude = 1879048191;

        void Awake()
        {
        }

        /// <summary>
        /// Turns on logging for the analytics library, starts it with the app key and channel from
        /// Config, then asks it to refresh its online settings.
        /// </summary>
        void Start()
        {
            Debug.Log("start umeng");
            Umeng.Analytics.SetLogEnabled(true);
            Umeng.Analytics.StartWithAppKeyAndChannelId(Config.umeng_appkey, Config.channel);
            Umeng.Analytics.UpdateOnlineConfig();        
        }

        /// <summary>
        /// Draws the app and resource version in the bottom-left corner every frame, joined by a
        /// dot, so app 1.0.3 with resources 27 shows 1.0.3.27. The title, status text and install
        /// notice appear only while show_debug is true.
        /// </summary>
        void OnGUI()
        {
            // GUI.skin is shared, so alignment and font size are set before each group of labels.
            GUI.skin.label.alignment = TextAnchor.LowerLeft;
            GUI.skin.label.fontSize = 12;
            GUI.Label(new Rect(0, Screen.height - 16, 200, 16), Config.appVersion + "." + resource_local_version);

            if (!show_debug)
            {
                return;
            }

            if (download_progress != null && download != null)
            {
                // download.progress runs from 0 to 1, so 0.427 becomes 42.7 and the int cast shows
                // 42.
                debug = string.Format("{0} {1}%", download_progress, (int)(100 * download.progress));
            }

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.label.fontSize = 18;
            GUI.color = Color.white;
            GUI.Label(new Rect(0, Screen.height * (0.45f), Screen.width, 24), title);
            GUI.Label(new Rect(0, Screen.height * (0.55f), Screen.width, 96), debug);

            //这里显示一个弹出消息框
            if (installing)
            {
                GUI.Label(new Rect(0, Screen.height * (0.35f), Screen.width, 48), "正在缓存资源，该过程不产生任何网络流量，请耐心等候！");
            }
        }

        /// <summary>
        /// Does two jobs each frame: it empties the bundle cache, and it shows the reinstall
        /// question after an install attempt hands control back to the app.
        /// </summary>
        void Update()
        {
            //卸载资源代码
            if (autoUnloadAsset && loadedAsset.Count > 0)
            {
                // Unload(false) closes each bundle but keeps the objects already loaded from it,
                // so panels and sprites made this frame stay valid; UnloadResource then frees
                // whatever nothing references.
                foreach (KeyValuePair<string, AssetBundle> kvp in loadedAsset)
                {
                    kvp.Value.Unload(false);
                }
                loadedAsset.Clear();

                StartCoroutine(UnloadResource());

                System.GC.Collect();
            }

            //这里检查是否游戏安装成功
            if (showInstallNotify)
            {
                // Cleared before the box opens, so each resume asks only once.
                showInstallNotify = false;

                Game.MsgBox("更新", "更新程序可能没有正确安装，是否尝试再次安装？", Game.MessageType.ASK, delegate(MessageBox.ButtonType type)
                {
                    // Either answer releases the wait in CheckVersionInternal's install loop. NO
                    // ends the loop, and any other answer makes it start the installer again.
                    app_install_quit = (type == MessageBox.ButtonType.NO);
                    app_installing = false;
                }, "确定");
            }
        }

        public void DownloadVersion()
        {
        }

        public void DiffVersion()
        {
        }

        public void DownloadResource()
        {
        }

        public void SaveVersion()
        {
        }

        /// <summary>
        /// Fills versionFile from the index on disk. The first line must be VERSION|resource
        /// version|file count, and each later line is sha1|size|path followed by any dependency
        /// paths; for example ab12|2048|scene/town.dat|objects/tree.dat gives path scene/town.dat
        /// with one dependency.
        /// </summary>
        public void LoadVersion()
        {
            // A map that already holds entries, from an install, an update or an earlier call, is
            // kept as is and the file is not read again.
            if (versionFile.Count != 0)
            {
                return;
            }

            try
            {
                using (StreamReader sr = new StreamReader(root + Config.externalDirectory + "/VERSION"))
                {
                    string ver_line = sr.ReadLine();

                    // Split on '|' with no limit, so any extra fields after the path become
                    // dependencies.
                    string[] token = ver_line.Split(new char[] { '|' });
                    if (token.Length != 3 || token[0] != "VERSION")
                    {
                        Debug.LogError("local version file broken, need repair " + ver_line);
                        // On a bad header nothing is loaded and resource_local_version keeps its
                        // old value.
                        return;
                    }

                    resource_local_version = token[1];
                    total_file_count = Convert.ToInt32(token[2]);

                    while (!sr.EndOfStream)
                    {
                        string fl = sr.ReadLine();

                        // Blank lines, such as a trailing one after the last entry, are skipped.
                        if (fl == System.String.Empty)
                        {
                            continue;
                        }

                        token = fl.Split(new char[] { '|' });
                        if (token.Length < 3)
                        {
                            Debug.LogError("local version file broken, need repair:" + fl);
                            // A line with fewer than three fields stops reading and leaves the
                            // entries read before it in versionFile.
                            return;
                        }

                        VersionFile vfData = new VersionFile();

                        vfData.path = token[2];
                        vfData.sha1 = token[0];
                        // Convert.ToInt32 throws on a size that is not a number; the outer catch
                        // logs it and keeps the earlier entries.
                        vfData.size = Convert.ToInt32(token[1]);

                        if (token.Length > 3)
                        {
                            vfData.deps = new string[token.Length - 3];
                            // Fields from index 3 on are the dependency paths, so a line with five
                            // fields yields two dependencies.
                            Array.Copy(token, 3, vfData.deps, 0, token.Length - 3);
                        }

                        // A duplicate path makes Add throw; the outer catch logs it and keeps what
                        // was added before.
                        versionFile.Add(vfData.path, vfData);
                    }

                    // A count mismatch is only logged, and the loaded map stays in use.
                    if (total_file_count != versionFile.Count)
                    {
                        Debug.LogError("local version file broken, file mark " + total_file_count + " got " + versionFile.Count);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing index file, ends up here and is only logged.
                Debug.LogError("load version file failed: " + e);
            }
        }

        public bool IsCheckVersion { get { return check_version; } }

        /// <summary>
        /// True only when both server-reported versions equal the local app and resource versions;
        /// before a check has parsed a reply, the start values are compared instead.
        /// </summary>
        public bool IsVaildResource()
        {
            return resource_new_version == resource_local_version && app_new_version == Config.appVersion;
        }

        #region WEB APK模式
        /// <summary>
        /// A lighter check that sends the client versions and reads only payment settings and
        /// notices from the reply. It never compares versions or downloads anything.
        /// </summary>
        public void CheckVersionEditor()
        {
            title = "检查版本更新";
            debug = "检查版本更新中";

            Debug.Log("check version start");

            // Both flags are cleared again on every exit of CheckVersionEditorInternal.
            check_version = true;
            show_debug = true;

            StartCoroutine(CheckVersionEditorInternal());
        }

        IEnumerator CheckVersionEditorInternal()
        {
            WWWForm form = new WWWForm();
            form.AddField("appVersion", Config.appVersion);
            form.AddField("resVersion", resource_local_version);
            form.AddField("channel", Config.channel);
            form.AddField("area", Config.area);

            // The reply is XML. Its first version element carries the attributes, and the notice
            // elements go to Game.notice.
            WWW www = new WWW(Config.loginServer + "check_version.php", form);
            yield return www;

            if (www.error != null)
            {
                debug = "检查版本失败:" + www.error;
                Debug.LogError("check version failed:" + www.error);
                Game.MsgBox("更新失败", "暂时无法获取版本信息，请稍后重试", Game.MessageType.INFO, null, "确定");

                check_version = false;
                show_debug = false;

                yield break;
            }

            Debug.Log("load version:" + www.text);

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the parser does not fetch external resources the reply refers
                // to.
                doc.XmlResolver = null;
                doc.LoadXml(www.text);

                XmlNodeList versions = doc.GetElementsByTagName("version");
                if (versions == null || versions.Count == 0)
                {
                    debug = "版本信息解析失败";

                    Debug.LogError("version query failed");

                    Game.MsgBox("更新失败", "获取版本信息失败，请稍后重试", Game.MessageType.INFO, null, "确定");

                    check_version = false;
                    show_debug = false;

                    yield break;
                }

                XmlNode version = versions.Item(0);

                // Payment attributes are optional. Convert.ToBoolean accepts true or false in any
                // letter case and throws on other text, which the catch below reports as a parse
                // failure.
                if (version.Attributes["payment"] != null)
                    Config.payment = Convert.ToBoolean(version.Attributes["payment"].Value);
                    
                if (version.Attributes["paymentNotify"] != null)
                    Config.payment_notify = version.Attributes["paymentNotify"].Value;

                Game.notice.ParseLoginNotice(doc.GetElementsByTagName("notice"));
            }
            catch (Exception e)
            {
                debug = "版本信息解析失败";

                Debug.LogError("version parse failed:" + e + "\n" + e.StackTrace);
                Game.MsgBox("更新失败", "获取版本信息失败，请稍后重试", Game.MessageType.INFO, null, "确定");

                check_version = false;
                show_debug = false;

                yield break;
            }

            check_version = false;
            show_debug = false;
        }
        #endregion

        #region 正常PATCH模式
        /// <summary>
        /// Starts the update flow. Without a network connection it only shows a message, and
        /// closing it clears the check flags; otherwise it asks the channel layer to run its own
        /// check and then starts CheckVersionInternal.
        /// </summary>
        public void CheckVersion()
        {
            if (!Game.IsNetworkConnected())
            {
                Game.MsgBox("检查更新", "网络连接不可用，请检查是否开启了无线网络", Game.MessageType.INFO, delegate(MessageBox.ButtonType type)
                {
                    check_version = false;
                    show_debug = false;
                }, "确定");

                return;
            }

            title = "检查版本更新";
            debug = "检查版本更新中";

            Debug.Log("check version start");

            check_version = true;
            show_debug = true;

            // CheckVersionInternal first waits until channelInterface.isCheckVersion turns false,
            // so this call has to come before the coroutine starts.
            channelInterface.DoCheckVersion();

            StartCoroutine(CheckVersionInternal());
        }

        /// <summary>
        /// Runs the whole update. It queries the server, then at most the app branch, which always
        /// ends the coroutine, or the shipped-package branch followed by the server download
        /// branch. Every failure shows a message, clears check_version and show_debug and stops. A
        /// full run ends with InitAfterCheckVersion, after reloading the login level if any file
        /// changed.
        /// </summary>
        IEnumerator CheckVersionInternal()
        {
            // Wait until download is done
            while (channelInterface.isCheckVersion)
            {
                yield return new WaitForEndOfFrame();
            }

            // Reset so that only changes made by this run trigger the login reload.
            need_reload_level = false;

            WWWForm form = new WWWForm();
            form.AddField("appVersion", Config.appVersion);
            form.AddField("resVersion", resource_local_version);
            form.AddField("channel", Config.channel);
            form.AddField("area", Config.area);

            WWW www = null;

            // retryCount limits request attempts and is not reset by a parse retry, so all parse
            // passes share the same five requests; parseRetryCount allows five parse passes in
            // total.
            int retryCount = 5;
            int parseRetryCount = 5;

        // Every pass after the first waits five seconds. Trace: the first pass drops the count
        // from 5 to 4 without waiting, and later failed parses jump back with 4, 3, 2 and 1 left.
        // A failure on the pass that leaves 0 gives up.
        CHECK_VERSION_RETRY:
            if (parseRetryCount != 5)
                yield return new WaitForSeconds(5);
            parseRetryCount--;

            // A successful request breaks out at once; a failed one waits five seconds and tries
            // again until attempts run out. On a parse retry with no attempts left this loop is
            // skipped, and the previous reply is parsed again.
            while (retryCount > 0)
            {
                retryCount--;
                www = new WWW(Config.loginServer + "check_version.php", form);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    if (retryCount > 0)
                    {
                        debug = "检查版本失败, 稍后进行重试:" + www.error;
                        Debug.LogError("check version retry " + retryCount + " failed:" + www.error);

                        yield return new WaitForSeconds(5);
                        www.Dispose();
                        continue;
                    }
                    else
                    {
                        debug = "检查版本失败:" + www.error;
                        Debug.LogError("check version failed:" + www.error);
                        Game.MsgBox("更新失败", "暂时无法获取版本信息，请稍后重试。", Game.MessageType.INFO, null, "确定");

                        check_version = false;
                        show_debug = false;

                        yield break;
                    }
                }

                break;
            }

            Debug.Log("load version:" + www.text);

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(www.text);

                XmlNodeList versions = doc.GetElementsByTagName("version");
                if (versions == null || versions.Count == 0)
                {
                    if (parseRetryCount > 0)
                    {
                        debug = "版本信息解析失败，正在尝试重新加载版本文件，请稍后";

                        Debug.LogError("version query failed retry " + parseRetryCount + " :" + www.text);

                        goto CHECK_VERSION_RETRY;
                    }
                    else
                    {
                        debug = "版本信息解析失败";

                        Debug.LogError("version query failed :" + www.text);

                        Game.MsgBox("更新失败", "暂时无法获取当前版本信息，请稍后重试", Game.MessageType.INFO, null, "确定");

                        check_version = false;
                        show_debug = false;

                        yield break;
                    }
                }

                XmlNode version = versions.Item(0);

                // appVersion, resVersion, appPath and forceUpdate must be present. A missing one
                // makes the indexer return null and the Value access throw, and the catch below
                // treats that like any parse failure.
                app_new_version = version.Attributes["appVersion"].Value;
                resource_new_version = version.Attributes["resVersion"].Value;
                app_path = version.Attributes["appPath"].Value;

                if (version.Attributes["appFullPath"] != null)
                {
                    app_full_path = version.Attributes["appFullPath"].Value;
                }
                else
                {
                    app_full_path = string.Empty;
                }

                // forceUpdate is parsed and shown in the status line, but nothing below reads it.
                bool forceUpdate = Convert.ToBoolean(version.Attributes["forceUpdate"].Value);

                debug = app_new_version + "|" + resource_new_version + "|" + app_path + "|" + forceUpdate;

                if (version.Attributes["payment"] != null)
                    Config.payment = Convert.ToBoolean(version.Attributes["payment"].Value);

                if (version.Attributes["paymentNotify"] != null)
                    Config.payment_notify = version.Attributes["paymentNotify"].Value;

                Game.notice.ParseLoginNotice(doc.GetElementsByTagName("notice"));
            }
            catch (Exception e)
            {
                if (parseRetryCount > 0)
                {
                    debug = "版本信息解析失败，正在尝试重新加载版本文件，请稍后";

                    Debug.LogError("version query failed retry " + parseRetryCount + " :" + www.text + "\n" + e);

                    goto CHECK_VERSION_RETRY;
                }
                else
                {
                    debug = "版本信息解析失败";

                    Debug.LogError("version parse failed:" + www.text + "\n" + e);
                    Game.MsgBox("更新失败", "暂时无法获取当前版本信息，请稍后重试", Game.MessageType.INFO, null, "确定");

                    check_version = false;
                    show_debug = false;

                    yield break;
                }
            }

            // continue_download says whether downloads may run. user_setup stays false while the
            // mobile-data question is open, and the loop below waits for it.
            bool continue_download = true;
            bool user_setup = true;
            if (app_new_version != Config.appVersion || resource_new_version != resource_local_version)
            {
                // Asked only when something is out of date and the network type is not wifi.
                // Answering NO skips the app and server downloads, but the shipped-package branch
                // still runs.
                if (Game.GetNetworkType().ToLower() != "wifi")
                {
                    user_setup = false;
                    Game.MsgBox("检查更新", "推荐使用WLAN下载，检测到您当前的WLAN还未打开或连接，是否继续下载", Game.MessageType.ASK, delegate(MessageBox.ButtonType type)
                    {
                        if (type == MessageBox.ButtonType.NO)
                            continue_download = false;

                        user_setup = true;
                    }, "确定");
                }
                else
                {
                    user_setup = true;
                    continue_download = true;
                }
            }

            // Wait until download is prepared
            while (!user_setup)
            {
                // The message box callback sets user_setup, which ends this per-frame wait.
                yield return new WaitForEndOfFrame();
            }

            // 如果应用版本不一致，重新下载客户端。
            if (app_new_version != Config.appVersion && continue_download)
            {            
                // Once entered, the app branch always ends the coroutine, so resource files are
                // not touched in the same run.
                download_progress = "下载游戏更新包";
                download = app_full_path != string.Empty ? new WWW(app_full_path) : new WWW(Config.resServer + "apk/" + app_path);

                // Wait until download is done
                yield return download;

                // On failure the shared download fields are cleared so OnGUI stops drawing a
                // percentage.
                if (!string.IsNullOrEmpty(download.error))
                {
                    debug = "下载游戏更新包失败：" + download.error;
                    Debug.LogError("download new package failed: " + download.url + "," + download.error);
                    Game.MsgBox("更新失败", "游戏更新包暂时无法下载，请稍后重试", Game.MessageType.INFO, null, "确定");

                    download_progress = null;
                    download.Dispose();
                    download = null;
                    check_version = false;
                    show_debug = false;

                    yield break;
                }
            
                try
                {
                    using (FileStream fs = new FileStream(root + Config.externalDirectory + "/app.apk", FileMode.Create))
                    {
                        Debug.Log("download size:" + download.bytesDownloaded + "," + download.bytes.Length);
                        // bytesDownloaded sets how much is written, and FileMode.Create replaces
                        // any package left over from an earlier run.
                        fs.Write(download.bytes, 0, download.bytesDownloaded);
                        fs.Flush();
                        fs.Close();
                    }
                }
                catch (Exception e)
                {
                    debug = "游戏更新包本地保存失败：" + e.Message;

                    Debug.LogError("save new package failed: " + e);
                    Game.MsgBox("更新失败", "游戏更新包保存失败，请稍后重试", Game.MessageType.INFO, null, "确定");

                    download_progress = null;
                    download.Dispose();
                    download = null;
                    check_version = false;
                    show_debug = false;

                    yield break;
                }

                download_progress = null;
                download.Dispose();
                download = null;

                // The resume handler is attached before the first install and removed after the
                // loop, so each return to the app during an install makes Update ask again.
                Game.framework.onResume += OnInstallResume;
                // Each pass hands the saved package to the platform installer and then waits for
                // the answer from Update to clear app_installing.
                do
                {
                    app_installing = true;
                    app_install_quit = false;
                    Debug.Log("app install prepared");
                    Game.framework.InstallUpdate(root + Config.externalDirectory + "/app.apk");
                    Debug.Log("app install started");
                    while (app_installing)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                while (!app_install_quit);

                Game.framework.onResume -= OnInstallResume;

                check_version = false;
                show_debug = false;

                yield break;
            }

            // Runs only when Config.isFullPackage is the text true. FULL_VERSION records which
            // shipped resource version was last unpacked, and a different Config.resourceVersion
            // makes the files that changed in the shipped index get unpacked again.
            if (Config.isFullPackage == "true")
            {
                //这里就是更新本地资源索引文件
                string resource_full_version = "0.0.0";
                try
                {
                    using (StreamReader sr = new StreamReader(root + Config.externalDirectory + "/FULL_VERSION"))
                    {
                        resource_full_version = sr.ReadLine();
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (FileNotFoundException e)
                {
                    // A missing file keeps the start value, which is then compared with
                    // Config.resourceVersion like a value read from disk; IsolatedStorageException
                    // is handled the same way.
                    Debug.LogWarning("no full version file exist, old resource, " + e);
                }
                catch (System.IO.IsolatedStorage.IsolatedStorageException e)
                {
                    Debug.LogWarning("no full version file exist, old resource, weird, " + e);
                }
                catch (Exception e)
                {
                    debug = "获取安装资源版本失败：" + e.Message;
                    Debug.LogError("load full version failed: " + e);
                    Game.MsgBox("更新失败", "游戏安装资源版本获取失败，请稍后重试", Game.MessageType.INFO, null, "确定");

                    check_version = false;
                    show_debug = false;

                    yield break;
                }

                // Any difference counts, including a newer resource version on disk being replaced
                // by the shipped one.
                if (resource_full_version != Config.resourceVersion)
                {
                    debug = "开始本地资源更新";
                    Debug.Log("need update apk resource version from " + resource_full_version + " ==> " + Config.resourceVersion);

                    //下载解压VERSION，再获得
                    retryCount = 5;
                    while (retryCount > 0)
                    {
                        retryCount--;
                        www = new WWW(Path.Combine(Application.streamingAssetsPath, "VERSION"));

                        // Wait until download is done
                        yield return www;

                        if (!string.IsNullOrEmpty(www.error))
                        {
                            if (retryCount > 0)
                            {
                                debug = "本地资源版本文件加载失败，稍后重试：" + www.error;
                                Debug.LogError("local version file exact load retry " + retryCount + " failed:" + www.error);
                                yield return new WaitForSeconds(5);
                                www.Dispose();
                                continue;
                            }
                            else
                            {
                                debug = "本地资源版本文件加载失败：" + www.error;
                                Game.MsgBox("更新失败", "本地资源版本文件加载失败，请稍后重试", Game.MessageType.INFO, null, "确定");

                                Debug.LogError("local version file exact load failed:" + www.error);
                                www.Dispose();
                                www = null;
                                check_version = false;
                                show_debug = false;

                                yield break;
                            }
                        }

                        debug = "本地资源版本文件加载成功";

                        break;
                    }

                    Dictionary<string, VersionFile> apkVersionFile = new Dictionary<string, VersionFile>();
                    byte[] data;
                    // local is true, so the shipped index header must name Config.resourceVersion;
                    // data receives the unpacked index text, which is written to disk at the end
                    // of this branch.
                    if (!GetVersionList(www.bytes, out data, apkVersionFile, true))
                    {
                        Game.MsgBox("更新失败", "本地资源版本文件列表加载失败，请稍后重试", Game.MessageType.INFO, null, "确定");

                        www.Dispose();
                        www = null;
                        check_version = false;
                        show_debug = false;

                        yield break;
                    }
                    
                    List<string> newFile = new List<string>();
                    List<string> delFile = new List<string>();
                    // Diffing against the current versionFile means only new files or files with a
                    // changed hash are unpacked, and files the shipped index lacks are deleted.
                    DiffVersion(apkVersionFile, newFile, delFile);
                    for (int i = 0; i < newFile.Count; i++)
                    {
                        need_reload_level = true;

                        // The label shows how many files are done, so the first of three reads
                        // (0/3).
                        download_progress = "解开本地资源文件:(" + i + "/" + newFile.Count + ")" + newFile[i];
                        Debug.Log("need apk update file:" + newFile[i]);

                        retryCount = 5;
                        while (retryCount > 0)
                        {
                            retryCount--;
                            download = new WWW(Path.Combine(Application.streamingAssetsPath, newFile[i]));
                            yield return download;

                            if (!string.IsNullOrEmpty(download.error))
                            {
                                if (retryCount > 0)
                                {
                                    debug = "本地版本资源文件获取失败，尝试重新读取：" + download.error;
                                    Debug.LogError("download apk resource file " + newFile[i] + "," + retryCount + " failed:" + download.error);

                                    yield return new WaitForSeconds(5);
                                    download.Dispose();
                                    continue;
                                }
                                else
                                {
                                    debug = "本地版本资源文件获取失败：" + download.error;
                                    Debug.LogError("download apk resource file " + newFile[i] + " failed:" + download.error);
                                    Game.MsgBox("更新失败", "本地版本资源文件获取失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                                
                                    download_progress = null;
                                    download.Dispose();
                                    download = null;
                                    check_version = false;
                                    show_debug = false;
                                    yield break;
                                }
                            }
                            break;
                        }

                        try
                        {
                            // Index paths are relative, so a file like objects/x.dat needs its
                            // objects folder created first.
                            String path = root + Config.externalDirectory + '/' + newFile[i];
                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                            using (MemoryStream ms = new MemoryStream(download.bytes))
                            using (FileStream fs = new FileStream(path, FileMode.Create))
                            {
                                // Each file is five LZMA property bytes followed by the compressed
                                // stream; the decoder gets the remaining input length and -1 as an
                                // unknown output size.
                                byte[] properties2 = new byte[5];
                                if (ms.Read(properties2, 0, 5) != 5)
                                {
                                    debug = "本地版本资源文件头部读取错误";
                                    Debug.LogError("read apk file header failed:" + newFile[i]);
                                    Game.MsgBox("更新失败", "本地版本资源文件头部读取错误，请稍后重试", Game.MessageType.INFO, null, "确定");
                                
                                    download_progress = null;
                                    download.Dispose();
                                    download = null;
                                    check_version = false;
                                    show_debug = false;
                                    yield break;
                                }

                                SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
                                coder.SetDecoderProperties(properties2);
                                coder.Code(ms, fs, ms.Length - ms.Position, -1, null);

                                fs.Flush();
                                fs.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            debug = "本地版本资源文件读取错误：" + e.Message;
                            Debug.LogError("read apk file failed:" + newFile[i] + "," + e);
                            Game.MsgBox("更新失败", "本地版本资源文件读取错误，请稍后重试", Game.MessageType.INFO, null, "确定");
                        
                            download_progress = null;
                            download.Dispose();
                            download = null;
                            check_version = false;
                            show_debug = false;
                            yield break;
                        }

                        // The download field is cleared and disposed after each file, so the next
                        // file starts with a fresh request.
                        debug = "本地版本资源文件完成更新";
                        Debug.Log("update apk resource download finish");

                        download_progress = null;
                        download.Dispose();
                        download = null;
                    }
                    
                    for (int i = 0; i < delFile.Count; i++)
                    {
                        need_reload_level = true;

                        Debug.Log("need apk delete file:" + delFile[i]);
                        // Deletions come after all extractions. File.Delete does not throw when
                        // the file is already gone.
                        File.Delete(root + Config.externalDirectory + '/' + delFile[i]);
                    }

                    // VERSION is written before FULL_VERSION, so FULL_VERSION names the new
                    // shipped version only once the matching index is on disk.
                    try
                    {
                        using (FileStream fs = new FileStream(root + Config.externalDirectory + "/VERSION", FileMode.Create))
                        {
                            fs.Write(data, 0, data.Length);
                            fs.Flush();
                            fs.Close();
                        }

                        using (StreamWriter sw = new StreamWriter(root + Config.externalDirectory + "/FULL_VERSION"))
                        {
                            sw.WriteLine(Config.resourceVersion);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        debug = "本地版本资源文件保存失败：" + e.Message;
                        Debug.LogError("save apk version file failed:" + e);
                        Game.MsgBox("更新失败", "本地版本文件列表保存失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                        check_version = false;
                        show_debug = false;
                        yield break;
                    }

                    // From here the in-memory state matches the shipped index, and the server diff
                    // below works against it.
                    resource_local_version = Config.resourceVersion;
                    versionFile = apkVersionFile;
                }
            }

            //这里更新资源文件
            if (resource_new_version != resource_local_version && continue_download)
            {
                debug = "开始更新版本";
                Debug.Log("need update version from " + resource_local_version + " ==> " + resource_new_version);

                //下载解压VERSION，再获得
                retryCount = 5;
                while (retryCount > 0)
                {
                    retryCount--;
                    // Files come from a folder named after the new version on the resource server,
                    // for example resServer plus 15/VERSION for resource version 15.
                    www = new WWW(Config.resServer + resource_new_version + "/VERSION");
                    yield return www;

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        if (retryCount > 0)
                        {
                            debug = "新版本文件下载失败，稍后重试：" + www.error;
                            Debug.LogError("new version failed download retry " + retryCount + " failed:" + www.error);
                            yield return new WaitForSeconds(5);
                            www.Dispose();
                            continue;
                        }
                        else
                        {
                            debug = "新版本文件下载失败：" + www.error;
                            Debug.LogError("new version failed download failed:" + www.error);
                            Game.MsgBox("更新失败", "无法获取新版本文件，请稍后重试", Game.MessageType.INFO, null, "确定");

                            www.Dispose();
                            www = null;
                            check_version = false;
                            show_debug = false;

                            yield break;
                        }
                    }

                    break;
                }

                Dictionary<string, VersionFile> newVersionFile = new Dictionary<string, VersionFile>();
                byte[] data;
                // local is false, so the downloaded header must name resource_new_version from the
                // server reply.
                if (!GetVersionList(www.bytes, out data, newVersionFile, false))
                {
                    Game.MsgBox("更新失败", "新版本文件读取发生错误，请稍后重试", Game.MessageType.INFO, null, "确定");

                    www.Dispose();
                    www = null;
                    check_version = false;
                    show_debug = false;

                    yield break;
                }
            
                List<string> newFile = new List<string>();
                List<string> delFile = new List<string>();
                // Same diff rule as the shipped branch: new or changed hashes are downloaded, and
                // paths dropped from the new index are deleted.
                DiffVersion(newVersionFile, newFile, delFile);
                for (int i = 0; i < newFile.Count; i++)
                {
                    need_reload_level = true;

                    download_progress = "下载资源文件:(" + i + "/" + newFile.Count + ")" + newFile[i];
                    Debug.Log("need update file:" + newFile[i]);

                    retryCount = 5;
                    while (retryCount > 0)
                    {
                        retryCount--;
                        // Downloaded files are packed the same way as shipped ones and are
                        // unpacked below into the same relative path.
                        download = new WWW(Config.resServer + resource_new_version + '/' + newFile[i]);
                        yield return download;

                        if (!string.IsNullOrEmpty(download.error))
                        {
                            if (retryCount > 0)
                            {
                                debug = "新版本资源文件下载失败：" + download.error;
                                Debug.LogError("download resource file " + newFile[i] + " retry " + retryCount + " failed:" + download.error);
                                yield return new WaitForSeconds(5);
                                download.Dispose();
                                continue;
                            }
                            else
                            {
                                debug = "新版本资源文件下载失败：" + download.error;
                                Debug.LogError("download resource file " + newFile[i] + " failed:" + download.error);
                                Game.MsgBox("更新失败", "资源文件下载失败，请稍后重试", Game.MessageType.INFO, null, "确定");

                                download_progress = null;
                                download.Dispose();
                                download = null;
                                check_version = false;
                                show_debug = false;

                                yield break;
                            }
                        }
                        break;
                    }

                    try
                    {
                        String path = root + Config.externalDirectory + '/' + newFile[i];
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (MemoryStream ms = new MemoryStream(download.bytes))
                        using (FileStream fs = new FileStream(path, FileMode.Create))
                        {
                            byte[] properties2 = new byte[5];
                            if (ms.Read(properties2, 0, 5) != 5)
                            {
                                debug = "资源文件下载错误";
                                Debug.LogError("download file header failed:" + newFile[i]);
                                Game.MsgBox("更新失败", "资源文件头部读取错误，请稍后重试", Game.MessageType.INFO, null, "确定");

                                download_progress = null;
                                download.Dispose();
                                download = null;
                                check_version = false;
                                show_debug = false;
                                yield break;
                            }
                            SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
                            coder.SetDecoderProperties(properties2);
                            coder.Code(ms, fs, ms.Length - ms.Position, -1, null);

                            fs.Flush();
                            fs.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        debug = "资源文件下载错误：" + e.Message;
                        Debug.LogError("download file failed:" + newFile[i] + "," + e);
                        Game.MsgBox("更新失败", "资源文件头部读取错误，请稍后重试", Game.MessageType.INFO, null, "确定");
                        
                        download_progress = null;
                        download.Dispose();
                        download = null;
                        check_version = false;
                        show_debug = false;
                        yield break;
                    }

                    debug = "更新资源下载完成";
                    Debug.Log("update resource download finish");

                    download_progress = null;
                    download.Dispose();
                    download = null;
                }

                // Deleted only after every new file has been written, so a failed download leaves
                // all old files in place.
                for (int i = 0; i < delFile.Count; i++)
                {
                    need_reload_level = true;

                    Debug.Log("need delete file:" + delFile[i]);
                    File.Delete(root + Config.externalDirectory + '/' + delFile[i]);
                }

                // The index is written only after all file changes succeed, so an interrupted
                // update leaves the old index on disk and the next run diffs against it again.
                // FULL_VERSION is left unchanged here.
                try
                {
                    using (FileStream fs = new FileStream(root + Config.externalDirectory + "/VERSION", FileMode.Create))
                    {
                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                        fs.Close();
                    }
                }
                catch (Exception e)
                {
                    debug = "资源文件保存错误：" + e.Message;
                    Debug.LogError("download version file save failed:" + e);
                    Game.MsgBox("更新失败", "资源文件列表保存错误，请稍后重试", Game.MessageType.INFO, null, "确定");
                    check_version = false;
                    show_debug = false;
                    yield break;
                }

                // The in-memory index and version are switched only after the index file is saved.
                resource_local_version = resource_new_version;
                versionFile = newVersionFile;
            }

            check_version = false;
            show_debug = false;

            // The flag is cleared before the reload, and Game.OnResourceUpdated runs before the
            // login level is requested.
            if (need_reload_level)
            {
                need_reload_level = false;
                Game.OnResourceUpdated();
                LoadLevel("login");
            }

            // Reached by every run that does not stop early, whether or not anything changed.
            Game.framework.InitAfterCheckVersion();
        }

        /// <summary>
        /// Subscribed to Game.framework.onResume only during the install loop; it sets the flag
        /// that Update turns into the reinstall question.
        /// </summary>
        void OnInstallResume()
        {
            Debug.LogWarning("app install has resumed");
            showInstallNotify = true;
        }
        #endregion

        /// <summary>
        /// Fills newFile with the paths of newVersionFile that are missing from versionFile or have
        /// a different sha1, and delFile with the paths of versionFile that newVersionFile lacks.
        /// Example: current a:11, b:22, d:44 against new a:11, b:23, c:33 gives newFile b, c and
        /// delFile d. Sizes and dependencies are not compared.
        /// </summary>
        void DiffVersion(Dictionary<String, VersionFile> newVersionFile, List<string> newFile, List<string> delFile)
        {
            // The marks of an earlier check that did not finish are cleared first.
            foreach (VersionFile vf in versionFile.Values)
            {
                vf.check = false;
            }

            foreach (String path in newVersionFile.Keys)
            {
                if (versionFile.ContainsKey(path))
                {
                    if(versionFile[path].check)
                    {
                        Debug.LogError("version file " + path + " multi");
                    }
                    else
                    {
                        // Marking the shared entry is how the last loop tells kept paths from
                        // removed ones, so each diff overwrites the check flags on versionFile.
                        versionFile[path].check = true;
                        if (versionFile[path].sha1 != newVersionFile[path].sha1)
                        {
                            newFile.Add(path);
                        }
                    }
                }
                else
                {
                    newFile.Add(path);
                }
            }

            // Every entry left unmarked has no counterpart in the new index.
            foreach (String path in versionFile.Keys)
            {
                if (!versionFile[path].check)
                {
                    delFile.Add(path);
                }
            }
        }
        
        /// <summary>
        /// Unpacks an LZMA-packed index, returns the unpacked bytes through outData and fills vf
        /// from its lines. It returns false with debug set when unpacking fails, the header is not
        /// VERSION|expected version|count, a line has fewer than three fields or the count differs
        /// from the entries read.
        /// </summary>
        bool GetVersionList(byte[] data, out byte[] outData, Dictionary<string, VersionFile> vf, bool local)
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (MemoryStream rs = new MemoryStream())
            {
                try
                {
                    byte[] properties2 = new byte[5];
                    if (ms.Read(properties2, 0, 5) != 5)
                    {
                        throw new Exception("input data is too small");
                    }
                    SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
                    coder.SetDecoderProperties(properties2);
                    long compressSize = ms.Length - ms.Position;
                    coder.Code(ms, rs, compressSize, -1, null);
                }
                catch (Exception e)
                {
                    debug = (local ? "本地" : "远程") + "版本文件解析错误：" + e.Message;
                    Debug.LogError(local + " version file format parse error: " + e);
                    outData = null;
                    return false;
                }

                // outData is set before the checks below, so a later false return still hands back
                // the bytes; both callers ignore them on false.
                outData = rs.ToArray();
                rs.Position = 0;
                using (StreamReader sr = new StreamReader(rs))
                {
                    string version = sr.ReadLine();
                    string[] token = version.Split(new char[] { '|' });

                    // The expected version is Config.resourceVersion for the shipped index and
                    // resource_new_version for a downloaded one; a mismatch means the file does
                    // not belong to the version being installed.
                    if (token.Length != 3 || token[1] != (local ? Config.resourceVersion : resource_new_version) || token[0] != "VERSION")
                    {
                        debug = (local ? "本地" : "远程") + "版本文件头部损坏";
                        Debug.LogError(local + " version file header broken:" + version);
                        return false;
                    }

                    int count = Convert.ToInt32(token[2]);

                    while (!sr.EndOfStream)
                    {
                        string file = sr.ReadLine();

                        if (file == System.String.Empty)
                        {
                            continue;
                        }

                        token = file.Split(new char[] { '|' });
                        if (token.Length < 3)
                        {
                            debug = (local ? "本地" : "远程") + "版本文件内容不完整";
                            Debug.LogError(local + " version file broken:" + file);
                            return false;
                        }

                        VersionFile vfData = new VersionFile();

                        vfData.path = token[2];
                        vfData.sha1 = token[0];
                        vfData.size = Convert.ToInt32(token[1]);

                        if (token.Length > 3)
                        {
                            vfData.deps = new string[token.Length - 3];
                            Array.Copy(token, 3, vfData.deps, 0, token.Length - 3);
                        }

                        vf.Add(vfData.path, vfData);
                    }

                    // Example: a header of VERSION|15|120 with 119 entry lines fails here.
                    if (count != vf.Count)
                    {
                        debug = (local ? "本地" : "远程") + "版本文件列表不一致";
                        Debug.LogError(local + "version file broken mark file " + count + " got " + vf.Count);
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Maps a name to an index path, for example LoginPanel to objects/LoginPanel.dat, and
        /// returns that bundle's main asset, or null when LoadData finds no bundle.
        /// </summary>
        public UnityEngine.Object GetObject(string name)
        {
            string path = "objects/" + name + ".dat";
            return LoadData(path)?.mainAsset;
        }

        /// <summary>
        /// Same lookup under config/; the result is null when the bundle is missing or its main
        /// asset is not a TextAsset.
        /// </summary>
        public TextAsset GetConfig(string name)
        {
            string path = "config/" + name + ".dat";
            return LoadData(path)?.mainAsset as TextAsset;
        }

        /// <summary>
        /// Only stores the name and switches to the scene called loading; DoLoadLevel later reads
        /// _levelName and does the real load.
        /// </summary>
        public void LoadLevel(string name)
        {
            Debug.Log("resource load level " + name);
            _levelName = name;
            Application.LoadLevel("loading");
        }

        /// <summary>
        /// Stops automatic unloading so that bundles opened during the load stay cached until
        /// LoadLevelSync turns it back on, and starts from an empty cache.
        /// </summary>
        public void DoLoadLevel()
        {
            loadingHandler.Waiting(false);
            Game.ShowWaiting(true);
            autoUnloadAsset = false;

            foreach (KeyValuePair<string, AssetBundle> kvp in loadedAsset)
            {
                kvp.Value.Unload(false);
            }
            loadedAsset.Clear();
            System.GC.Collect();

            try
            {
                StartCoroutine(LoadLevelSync(_levelName));
            }
            catch (Exception e)
            {
                Debug.LogError("\nload level " + _levelName + " failed:" + e + "\n" + e.StackTrace);
                loadingHandler.Waiting(true);
                autoUnloadAsset = true;
            }
        }

        /// <summary>
        /// Opens the scene's dependency-list bundle, then each listed bundle with a short wait in
        /// between, then the scene bundle, and only then loads the scene by name, so every bundle
        /// it needs is already open. Unused assets are freed before and after.
        /// </summary>
        IEnumerator LoadLevelSync(string name)
        {
        	Debug.Log("resource load level " + name);
        	yield return Resources.UnloadUnusedAssets();

        	string path = "scene/" + name + "_dep.dat";
        	AssetBundle ab = LoadData(path);
        	// A missing level fails here, after the first yield, where DoLoadLevel's catch no
        	// longer reaches; it is undone as that catch does.
        	if (ab == null)
        	{
        		Debug.LogError("\nload level " + name + " failed: " + path + " not exist");
        		loadingHandler.Waiting(true);
        		autoUnloadAsset = true;
        		yield break;
        	}
        	TextAsset ta = ab.mainAsset as TextAsset;
        	// The list's main asset is text with one bundle path per line; empty entries are
        	// dropped.
        	string[] deps = ta.text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

        	for (int i = 0; i < deps.Length; i++)
        	{
        		path = deps[i];
        	    // Drops the last character of each entry. With CRLF line ends that is the '\r'
        	    // left by splitting on '\n', so objects/tree.dat followed by '\r' becomes
        	    // objects/tree.dat.
        	    path = path.Remove(path.Length - 1);
        		LoadData(path);
        		// The short wait between bundles spreads their opening across frames.
        		yield return new WaitForSeconds(0.001f);
        	}

        	path = "scene/" + name + ".dat";
			LoadData(path);
        	yield return new WaitForSeconds(0.001f);

        	// Loads by scene name, which works once the scene bundle above is open.
        	yield return Application.LoadLevelAsync(name);

			System.GC.Collect();

        	Debug.Log("resource end load level " + name);
        	Game.ShowWaiting(false);
			loadingHandler.Waiting(true);

        	yield return Resources.UnloadUnusedAssets();

			System.GC.Collect();

            // Turning it back on lets the next Update release the bundle cache now that the scene
            // has loaded.
            autoUnloadAsset = true;
        }

        /// <summary>
        /// Opens the texture bundle texture/&lt;path&gt;.texture.dat and sets the renderer to the
        /// first sprite whose name matches. With no bundle or no match, the sprite is set to null.
        /// </summary>
        public void AssignSprite(string path, string name, SpriteRenderer sr)
        {
            AssetBundle ab = null;

            try
            {
                ab = LoadData("texture/" + path + ".texture.dat");
            }
            catch (Exception e)
            {
                Debug.LogError("AssingSprite of " + name + " by " + path + " failed: " + e + "\n" + e.StackTrace);
            }

            if (ab == null)
            {
                sr.sprite = null;
                return;
            }

            UnityEngine.Object[] sprites = ab.LoadAll(typeof(Sprite));
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].name == name)
                {
                    sr.sprite = sprites[i] as Sprite;
                    return;
                }
            }
            sr.sprite = null;
        }

        /// <summary>
        /// Returns every sprite in the texture bundle, in the order LoadAll gives them, or null
        /// when the bundle cannot be opened. The method has no name parameter, so the name in its
        /// log line is this component's own name.
        /// </summary>
        public Sprite[] LoadAllSprite(string path)
        {
            AssetBundle ab = null;

            try
            {
                ab = LoadData("texture/" + path + ".texture.dat");
            }
            catch (Exception e)
            {
                Debug.LogError("AssingSprite of " + name + " by " + path + " failed: " + e + "\n" + e.StackTrace);
            }

            if (ab == null)
            {
                return null;
            }

            UnityEngine.Object[] sprites = ab.LoadAll(typeof(Sprite));

            Sprite[] spr = new Sprite[sprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                spr[i] = sprites[i] as Sprite;
            }
            return spr;
        }

        /// <summary>
        /// Same lookup as the SpriteRenderer overload, assigning to sprite2D instead.
        /// </summary>
        public void AssignSprite(string path, string name, UI2DSprite sr)
        {
            AssetBundle ab = null;

            try
            {
                ab = LoadData("texture/" + path + ".texture.dat");
            }
            catch (Exception e)
            {
                Debug.LogError("AssingSprite of " + name + " by " + path + " failed: " + e + "\n" + e.StackTrace);
            }

            if (ab == null)
            {
                sr.sprite2D = null;
                return;
            }

            UnityEngine.Object[] sprites = ab.LoadAll(typeof(Sprite));
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].name == name)
                {
                    sr.sprite2D = sprites[i] as Sprite;
                    return;
                }
            }
            sr.sprite2D = null;
        }

        /// <summary>
        /// Assigns the result even when it is null, which clears the texture.
        /// </summary>
        public void AssignTexture(string path, UITexture tex)
        {
            tex.mainTexture = GetTexture2D(path);
        }

        /// <summary>
        /// Returns the texture bundle's main asset as a Texture2D, or null when the bundle is
        /// missing or its main asset is not a texture.
        /// </summary>
        public Texture2D GetTexture2D(string path)
        {
            AssetBundle ab = null;

            try
            {
                ab = LoadData("texture/" + path + ".texture.dat");
            }
            catch (Exception e)
            {
                Debug.LogError("AssingSprite of " + name + " by " + path + " failed: " + e + "\n" + e.StackTrace);
            }

            if (ab == null)
            {
                return null;
            }

            Texture2D tex = ab.mainAsset as Texture2D;

            return tex;
        }

        /// <summary>
        /// Returns a cached bundle if one is open. Otherwise it opens only paths listed in
        /// versionFile, after opening each dependency recursively so they are cached first.
        /// Failures are logged and give null, and an unlisted path gives null without a log.
        /// </summary>
        AssetBundle LoadData(string path)
        {
            if (loadedAsset.ContainsKey(path))
            {
                return loadedAsset[path];
            }

            try
            {
                if (!versionFile.ContainsKey(path))
                {
                    return null;
                }

                VersionFile info = versionFile[path];

                if (info.deps != null)
                {
                    for (int i = 0; i < info.deps.Length; i++)
                    {
                        // Dependency results are not checked, so a missing dependency does not
                        // stop the bundle itself from loading.
                        LoadData(info.deps[i]);
                    }
                }

                // Reads the extracted copy under root, never streaming assets, so the file must
                // already have been installed or downloaded.
                AssetBundle ab = AssetBundle.CreateFromFile(root + Config.externalDirectory + '/' + path);
                if (ab != null)
                {
                    // LoadAll loads every asset at once, so the objects stay usable after Update
                    // unloads the bundle with Unload(false).
                    ab.LoadAll();
                    loadedAsset.Add(path, ab);
                    return ab;
                }
                else
                {
                    Debug.LogError("Load data " + path + " not exist");
                }
            }
            catch (Exception e)
            {
                debug += "\nload data " + path + " failed:" + e + "\n" + e.StackTrace;
                Debug.LogError("load data " + path + " failed," + e);
            }

            return null;
        }

        /// <summary>
        /// Instantiates the prefab returned by GetObject under the object named UI Root (2D), using
        /// NGUITools.AddChild. It returns the T component of the new object, which is null if the
        /// prefab has none, and returns null without creating anything when the root or the prefab
        /// is missing.
        /// </summary>
        public T AddPanel<T>(string name) where T : Component
        {
            GameObject root = GameObject.Find("UI Root (2D)");
            if (root == null)
            {
                Debug.LogError("AddPanel failed, UI Root (2D) not exist");
                return null;
            }

            GameObject prefab = GetObject(name) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("AddPanel failed, " + name + " prefab not exist");
                return null;
            }
            GameObject panel = NGUITools.AddChild(root, prefab);
            T panelScript = panel.GetComponent<T>();
            return panelScript;
        }

        /// <summary>
        /// Same as the overload above, but under a parent the caller supplies.
        /// </summary>
        public T AddPanel<T>(GameObject parent, string name) where T : Component
        {
            GameObject prefab = GetObject(name) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("AddPanel failed, " + name + " prefab not exist");
                return null;
            }
            GameObject panel = NGUITools.AddChild(parent, prefab);
            T panelScript = panel.GetComponent<T>();
            return panelScript;
        }

        public void DelPanel(GameObject obj)
        {
            UnityEngine.Object.Destroy(obj);
        }

        /// <summary>
        /// Decides whether the shipped files must be unpacked. It returns true when it has started
        /// SaveFileToDisk or could not create the game folder, and false when everything is already
        /// installed or nothing is needed, in which case it sets installed.
        /// </summary>
        public bool InstallToDisk()
        {
            if (installed)
            {
                return false;
            }
            
            string app_dir = root + Config.externalDirectory;
            
            if (!Directory.Exists(app_dir))
            {
                try
                {
                    Directory.CreateDirectory(app_dir);
                }
                catch (Exception e)
                {
                    debug += "游戏目录创建失败: " + e.Message;
                    Debug.LogError("install to disk create game dir failed:" + e);
                    // Returns true without starting an install or setting installed, so a later
                    // call tries again.
                    return true;
                }
            }

            bool need_install = false;

            string version = app_dir + "/VERSION";
            if (File.Exists(version))
            {
                // With an index present and a resource version other than 0, nothing is unpacked.
                // With version 0, the INSTALL file's first line must equal the app version, so a
                // new app build unpacks again.
                if (Config.resourceVersion == "0")
                {
                    if (File.Exists(app_dir + "/INSTALL"))
                    {
                        using (StreamReader sr = new StreamReader(app_dir + "/INSTALL"))
                        {
                            string line = sr.ReadLine();
                            if (line != Config.appVersion)
                            {
                                need_install = true;
                                write_install = true;
                            }
                            sr.Close();
                        }
                    }
                    else
                    {
                        need_install = true;
                        write_install = true;
                    }
                }
            }
            else
            {
                // With no index at all an install is needed, but write_install stays as it is, so
                // INSTALL is not written for this case alone.
                need_install = true;
            }

            if (need_install)
            {
                show_debug = true;
                StartCoroutine(SaveFileToDisk());
                return true;
            }
            else
            {
                installed = true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the local cache from streaming assets. It reads and unpacks the shipped index,
        /// unpacks every listed file into the persistent folder, adds each one to versionFile, then
        /// writes the unpacked index as VERSION and, if asked, the INSTALL mark. Any failure stops
        /// with installing false and installed unset; success calls Game.framework.Init.
        /// </summary>
        public IEnumerator SaveFileToDisk()
        {
            installing = true;
            // Cleared first so the map ends up holding exactly the shipped entries.
            versionFile.Clear();

            WWW www = null;

            int retryCount = 5;
            while (retryCount > 0)
            {
                retryCount--;
                www = new WWW(Path.Combine(Application.streamingAssetsPath, "VERSION"));

                // Wait until download is done
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    if (retryCount > 0)
                    {
                        debug = "本地版本文件加载失败，尝试重新加载：" + www.error;
                        Debug.LogError("apk version file load failed:" + www.error);
                        yield return new WaitForSeconds(5);
                        www.Dispose();
                        continue;
                    }
                    else
                    {
                        debug = "本地版本文件加载失败：" + www.error;
                        Debug.LogError("apk version file load failed:" + www.error);
                        installing = false;

                        yield break;
                    }
                }

                debug = "本地版本文件加载成功";

                break;
            }

            using (MemoryStream ms = new MemoryStream(www.bytes))
            using (MemoryStream rs = new MemoryStream())
            {
                try
                {
                    byte[] properties2 = new byte[5];
                    if (ms.Read(properties2, 0, 5) != 5)
                    {
                        throw new Exception("input data is too small");
                    }
                    SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
                    coder.SetDecoderProperties(properties2);
                    long compressSize = ms.Length - ms.Position;
                    coder.Code(ms, rs, compressSize, -1, null);
                }
                catch (Exception e)
                {
                    debug = "本地版本文件头部读取错误：" + e.Message;
                    Debug.LogError("apk version file unzip error: " + e);
                    installing = false;
                    yield break;
                }

                debug = "开始缓存本地文件";

                rs.Position = 0;
                using (StreamReader sr = new StreamReader(rs))
                {
                    string version = sr.ReadLine();
                    string[] token = version.Split(new char[] { '|' });

                    // Unlike GetVersionList, the header version is not compared with Config; it is
                    // taken as resource_local_version as it stands.
                    if (token.Length != 3 || token[0] != "VERSION")
                    {
                        debug = "本地版本文件头部损坏";
                        Debug.LogError("apk version file header broken:" + version);
                        installing = false;
                        yield break;
                    }

                    resource_local_version = token[1];
                    total_file_count = Convert.ToInt32(token[2]);
                    file_count = 0;

                    // load and decompress apk resource
                    while (!sr.EndOfStream)
                    {
                        string file = sr.ReadLine();

                        if (file == System.String.Empty)
                        {
                            continue;
                        }

                        token = file.Split(new char[] { '|' });
                        if (token.Length < 3)
                        {
                            debug = "本地版本文件信息读取错误";
                            Debug.LogError("apk version file list broken: " + file);
                            installing = false;
                            yield break;
                        }

                        debug = "缓存本地文件(" + file_count + "/" + total_file_count + "):" + token[2];

                        string path = token[2];

                        retryCount = 5;
                        while (retryCount > 0)
                        {
                            retryCount--;
                            // Each listed file is read from the same relative path under streaming
                            // assets, with five attempts like the index.
                            www = new WWW(Path.Combine(Application.streamingAssetsPath, path));

                            // Wait until download is done
                            yield return www;

                            if (!string.IsNullOrEmpty(www.error))
                            {
                                if (retryCount > 0)
                                {
                                    debug = "本地文件读取(" + file_count + "/" + total_file_count + "):" + token[2] + " 错误，尝试重新加载：" + www.error;
                                    Debug.LogError("apk file " + token[2] + " read failed:" + www.error);

                                    yield return new WaitForSeconds(5);
                                    www.Dispose();
                                    continue;
                                }
                                else
                                {
                                    debug = "本地文件读取(" + file_count + "/" + total_file_count + "):" + token[2] + " 失败：" + www.error;
                                    Debug.LogError("apk file " + token[2] + " read failed:" + www.error);
                                    installing = false;
                                    yield break;
                                }
                            }

                            break;
                        }

                        try
                        {
                            string dir = Path.GetDirectoryName(path);
                            // The folder is built from the path's directory part, so objects/a.dat
                            // creates objects under the game folder.
                            dir = root + Config.externalDirectory + '/' + dir;

                            if (!Directory.Exists(dir))
                            {
                                Directory.CreateDirectory(dir);
                            }

                            using (MemoryStream mss = new MemoryStream(www.bytes))
                            using (FileStream fs = new FileStream(root + Config.externalDirectory + '/' + path, FileMode.Create))
                            {
                                try
                                {
                                    byte[] properties2 = new byte[5];
                                    if (mss.Read(properties2, 0, 5) != 5)
                                    {
                                        throw new Exception("input data is too small");
                                    }
                                    SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
                                    coder.SetDecoderProperties(properties2);
                                    long compressSize = mss.Length - mss.Position;
                                    coder.Code(mss, fs, compressSize, -1, null);

                                    // Counted only after a file is fully unpacked, so the progress
                                    // text shows finished files.
                                    file_count++;

                                    debug = "缓存本地文件(" + file_count + "/" + total_file_count + "):" + token[2] + " 成功";
                                }
                                catch (Exception e)
                                {
                                    debug = "缓存本地文件(" + file_count + "/" + total_file_count + "):" + token[2] + " 发生错误：" + e.Message;
                                    Debug.LogError("apk file:" + token[2] + " unzip and write failed: " + e);
                                    installing = false;
                                    yield break;
                                }

                                fs.Flush();
                                fs.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            debug = "缓存本地文件(" + file_count + "/" + total_file_count + "):" + token[2] + " 发生错误：" + e.Message;
                            Debug.LogError("apk file:" + token[2] + " cache failed: " + e.Message);
                            installing = false;
                            yield break;
                        }

                        // Each entry is recorded only after its file is written. After a failure,
                        // the earlier entries stay in versionFile but no index is saved.
                        VersionFile vfData = new VersionFile();

                        vfData.path = token[2];
                        vfData.sha1 = token[0];
                        vfData.size = Convert.ToInt32(token[1]);

                        if (token.Length > 3)
                        {
                            vfData.deps = new string[token.Length - 3];
                            Array.Copy(token, 3, vfData.deps, 0, token.Length - 3);
                        }

                        versionFile.Add(vfData.path, vfData);
                    }

                    debug = "本地文件缓存完成，保存版本文件";
                    try
                    {
                        rs.Position = 0;
                        using (FileStream fs = new FileStream(root + Config.externalDirectory + "/VERSION", FileMode.Create))
                        {
                            // GetBuffer can be longer than the data, so the length comes from
                            // rs.Length. These bytes are the unpacked index that LoadVersion reads
                            // on later runs.
                            fs.Write(rs.GetBuffer(), 0, (int)rs.Length);
                            fs.Flush();
                            fs.Close();
                        }

                        if (write_install)
                        {
                            write_install = false;

                            using (StreamWriter sw = new StreamWriter(root + Config.externalDirectory + "/INSTALL", false))
                            {
                                sw.WriteLine(Config.appVersion);
                                sw.Flush();
                                sw.Close();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        debug = "本地版本文件保存失败：" + e.Message;
                        Debug.LogError("apk version save failed:" + e);
                        // On a failed save both marks are removed, so the next InstallToDisk finds
                        // no index and installs again.
                        File.Delete(root + Config.externalDirectory + "/VERSION");
                        File.Delete(root + Config.externalDirectory + "/INSTALL");
                        installing = false;
                        yield break;
                    }

                    debug = "所有文件缓存成功，准备进入游戏";
                }
            }

            // Only a complete install reaches here and sets installed, which makes later
            // InstallToDisk calls return false at once.
            installed = true;
            show_debug = false;
            installing = false;

            Game.framework.Init();
        }
        
        /// <summary>
        /// Frees assets nothing references any more once Update has dropped the bundle cache, then
        /// runs a garbage collection after that finishes.
        /// </summary>
        IEnumerator UnloadResource()
        {
            yield return Resources.UnloadUnusedAssets();

            System.GC.Collect();
        }

        /// <summary>
        /// Set only while StartCoroutine runs the report coroutine up to its first yield, so a
        /// report requested from within that synchronous part returns without starting another.
        /// </summary>
        static bool loop_locked_ = false;
        public void PostClientReport(string content, LogType type)
        {
            if (loop_locked_)
                return;

            loop_locked_ = true;
            StartCoroutine(DoPostClientReport(content, type));
            loop_locked_ = false;
        }
        
        /// <summary>
        /// Posts a form with the log text, its type and time, the account, the device id and a
        /// hardware summary. A failure is only logged, and nothing is retried.
        /// </summary>
        private IEnumerator DoPostClientReport(string content, LogType type)
        {
            WWWForm form = new WWWForm();
            form.AddField("key", "REPORT_KEY_PLACEHOLDER");

            // "u" is the universal sortable pattern; it is applied to local time with no
            // conversion.
            form.AddField("title", type.ToString() + "_" + DateTime.Now.ToString("u"));
            form.AddField("log", content);
            // Reports "-" as the account when no network object exists yet.
            form.AddField("account", (Game.network != null) ? Game.network.GetAccount() : "-");
            form.AddField("device", SystemInfo.deviceUniqueIdentifier);

            string hardware = "Model:" + SystemInfo.deviceModel + "\n";
            hardware += "Name:" + SystemInfo.deviceName + "\n";
            hardware += "Pixel:" + Screen.width.ToString() + "," + Screen.height.ToString() + "\n";
            hardware += "Os:" + SystemInfo.operatingSystem + "\n";
            hardware += "Chip:" + SystemInfo.processorType + "x" + SystemInfo.processorCount + "\n";
            hardware += "GPU:" + SystemInfo.graphicsDeviceVersion + "," + SystemInfo.graphicsMemorySize + "," + SystemInfo.graphicsPixelFillrate + "," + SystemInfo.graphicsShaderLevel + "\n";
            hardware += "Mem:" + SystemInfo.systemMemorySize + "\n";
            hardware += "Phone:" + Game.GetPhoneCapacity() + "\n";
            hardware += "Sdcard:" + Game.GetSdcardCapacity() + "\n";
            form.AddField("hardware", hardware);

            WWW www = new WWW(Config.loginServer + "cdplay/log_client_report", form);

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
                Debug.Log("client report not uploaded, " + www.error);
        }

        /// <summary>
        /// Reads latitude and longitude from the Android helper and stores degrees times 100000,
        /// floored, so 31.2345678 gives 3123456. The double passes through float first, so digits
        /// beyond about seven significant ones are lost. With try_default, a 0,0 reading, which is
        /// also what a failed helper call yields, resets both to the start value.
        /// </summary>
        private void FetchCurrentGps(bool try_default = false)
        {
            latitude = Mathf.FloorToInt((float)(callLocationApi<double>("GetLatitude") * 100000));
            longitude = Mathf.FloorToInt((float)(callLocationApi<double>("GetLongitude") * 100000));

            if (try_default && latitude == 0 && longitude == 0)
            {
                latitude = 1879048191;
                longitude = 1879048191;
            }

            // Cleared on every call, which marks the query as finished whatever the reading was.
            queryLocation = false;
        }

        /// <summary>
        /// Sets queryLocation and starts the network location query; queryLocation is cleared once
        /// a result is stored.
        /// </summary>
        public void StartGps()
        {
            queryLocation = true;
            StartCoroutine(QueryNetworkLocation());
        }

        /// <summary>
        /// Waits up to 20 seconds for Unity's location service to leave Initializing, then up to
        /// three seconds while it runs plus one more second. The stored values come from the helper
        /// class, not Input.location, and a timeout or failure stores them with the 0,0 fallback.
        /// </summary>
        private IEnumerator QueryGps()
        {
            Input.location.Start(0.1f, 0.1f);
            int maxWait = 20;
            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
            {
                yield return new WaitForSeconds(1);
                maxWait--;
            }

            // The count only reaches 0 when every one of the 20 waits was spent while still
            // initializing.
            if (maxWait < 1)
            {
                Debug.Log("client location time out");
                FetchCurrentGps(true);
                yield break;
            }

            if (Input.location.status == LocationServiceStatus.Failed)
            {
                Debug.Log("client location failed");
                FetchCurrentGps(true);
                yield break;
            }

            maxWait = 3;
            while (Input.location.status == LocationServiceStatus.Running && maxWait > 0)
            {
                yield return new WaitForSeconds(1);
                maxWait--;
            }
            yield return new WaitForSeconds(1);

            FetchCurrentGps(false);
            Debug.Log("client location queryed: " + latitude + "," + longitude);
            Input.location.Stop();
        }

        /// <summary>
        /// Starts the helper and polls its state once a second while it reports RUNNING, for at
        /// most 20 seconds. Every outcome stops the helper and stores its reading with the 0,0
        /// fallback; only the logged message differs.
        /// </summary>
        private IEnumerator QueryNetworkLocation()
        {
            callLocationApi("Start");
            Debug.Log("Network Location start state " + callLocationApi<string>("GetState"));

            int maxWait = 20;
            while (callLocationApi<string>("GetState") == "RUNNING" && maxWait > 0)
            {
                yield return new WaitForSeconds(1);
                maxWait--;
            }

            if (maxWait < 1)
            {
                Debug.Log("Init GPS service time out with state " + callLocationApi<string>("GetState"));
                callLocationApi("Stop");
                FetchCurrentGps(true);
                yield break;
            }

            // Any state other than OK after polling, such as an error state, is logged with that
            // state.
            if (callLocationApi<string>("GetState") != "OK")
            {
                Debug.Log("Unable to determine device location with state " + callLocationApi<string>("GetState"));
                callLocationApi("Stop");
                FetchCurrentGps(true);
                yield break;
            }
            else
            {
                Debug.Log("N:" + callLocationApi<double>("GetLatitude") + " E:" + callLocationApi<double>("GetLongitude") + " State:" + callLocationApi<string>("GetState"));
                callLocationApi("Stop");
                FetchCurrentGps(true);
                yield break;
            }
        }

        /// <summary>
        /// Calls a static method of the Java helper class by name and returns its result. Any
        /// exception, such as when the class does not exist on the platform, is logged and
        /// default(T) is returned: 0 for double and null for string.
        /// </summary>
        public T callLocationApi<T>(string name)
        {
            try
            {
                using (AndroidJavaClass locationclass = new AndroidJavaClass( "me.dorvavik.LocationHelper" ))
                    return locationclass.CallStatic<T>(name);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return default(T);
        }

        /// <summary>
        /// Same as the generic overload, for helper methods with no result.
        /// </summary>
        public void callLocationApi(string name)
        {
            try
            {
                using (AndroidJavaClass locationclass = new AndroidJavaClass("me.dorvavik.LocationHelper"))
                    locationclass.CallStatic(name);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// One index line. path is the key in every map, sha1 is what DiffVersion compares, deps
        /// lists the paths LoadData opens first and is null when the line has no extra fields, and
        /// check is DiffVersion's scratch mark.
        /// </summary>
        class VersionFile
        {
            public string path;
            public string sha1;
            public int size;
            public bool check;
            public String[] deps;
        };
    }
}
