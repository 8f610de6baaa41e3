/*
 * GetId returns a device GUID that persists across calls, under a lock shared by the threads of
 * this process. It reads .idgen.s from common application data, decrypts it with
 * Base64StringHelper and takes IdValue from the JSON. If the file is missing, cannot be decrypted
 * or lacks a valid id, a new GUID is generated and written back encrypted. Off Windows, a
 * plain-GUID file replaces that id. On Windows, a per-user backup file is used only when the id is
 * Guid.Empty.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SELMELIO.DataAnalytics.Utility
{
    class DeviceIdHelper
    {
        private static readonly object _syncLock = new object();

        // Read file and return file content
        internal static string GetId()
        {
            lock (_syncLock)
            {
                // CommonApplicationData is shared by all users of the machine, so every account
                // gets the same id.
                var appFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var backupFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                // First check this location for the id text stored with AES 256 encryption
                Guid deviceId;
                var appFileName = Path.Combine(appFilesPath, ".idgen.s");
                if (Directory.Exists(appFilesPath) == false)
                    Directory.CreateDirectory(appFilesPath);

                var jsonText = string.Empty;

                if (File.Exists(appFileName) == true)
                {
                    var file = new StreamReader(appFileName, Encoding.UTF8);
                    var encyText = file.ReadToEnd();
                    file.Close();
                    try
                    {
                        // A failed decrypt leaves jsonText empty, which sends the parse below to
                        // its catch.
                        jsonText = Base64StringHelper.StringDecrypt(encyText);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // JObject.Parse throws on empty text, and a missing IdValue casts to null,
                    // which makes Guid.Parse throw. Either way the catch creates a new id.
                    deviceId = Guid.Parse((string)JObject.Parse(jsonText)["IdValue"]);
                }
                catch
                {
                    deviceId = Guid.NewGuid();
                    var jsonObject = new JObject();

                    jsonObject.Add("IdValue", deviceId.ToString());
                    var encryptedText = Base64StringHelper.StringEncrypt(jsonObject.ToString());
                    File.WriteAllText(appFileName, encryptedText);
                }

                //Create new GUID for device.
                // Write new guid in file as we are here to creating a new guid.
                if (String.Compare(jsonText, "") == 0)
                {
                    // This runs after the catch above, so when jsonText is empty the GUID written
                    // there is replaced by another new one and the file is rewritten.
                    deviceId = Guid.NewGuid();
                    var jsonObject = new JObject();

                    jsonObject.Add("IdValue", deviceId.ToString());
                    var encryptedText = Base64StringHelper.StringEncrypt(jsonObject.ToString());
                    File.WriteAllText(appFileName, encryptedText);
                }

                //incase of Mac
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    // The directory was already created above. This check and the existence check
                    // only matter if it was removed in between.
                    if (Directory.Exists(appFilesPath) == false)
                        Directory.CreateDirectory(appFilesPath);
                    // file location not found so write file
                    if (File.Exists(appFileName) == false)
                        File.WriteAllText(appFileName, Guid.NewGuid().ToString());

                    // Off Windows, this file is read back as plain GUID text if it holds one;
                    // otherwise the id obtained above is kept.
                    var fileid = File.ReadAllText(appFileName);
                    // If the file exists but is empty, a fresh plain GUID is written into it.
                    if (string.IsNullOrEmpty(fileid) == true)
                    {
                        File.WriteAllText(appFileName, Guid.NewGuid().ToString());
                    }
                    Guid plainId;
                    // The file normally holds Base64 ciphertext, which is not a GUID, so TryParse
                    // fails and the decrypted id stays. Only a file holding plain GUID text
                    // overrides it.
                    if (Guid.TryParse(File.ReadAllText(appFileName), out plainId))
                        deviceId = plainId;
                }
                else
                {
                    // Mac completed
                    // Windows started
                    if (deviceId == Guid.Empty)
                    {
                        if (Directory.Exists(backupFilesPath) == false)
                            Directory.CreateDirectory(backupFilesPath);
                        // The backslash separator builds a Windows-style path, and this branch
                        // runs only on Win32NT.
                        var backupFileName = string.Concat(backupFilesPath, @"\jxi.s");
                        if (File.Exists(backupFileName) == false)
                            File.WriteAllText(backupFileName, Guid.NewGuid().ToString());
                        var fileid = File.ReadAllText(backupFileName);
                        if (string.IsNullOrEmpty(fileid) == true)
                        {
                            File.WriteAllText(backupFileName, Guid.NewGuid().ToString());
                        }
                        // Guid.Parse throws if the backup file holds text that is not a GUID, and
                        // nothing here catches it.
                        deviceId = Guid.Parse(File.ReadAllText(backupFileName));
                    }
                }
                // Windows ended
                var strDeviceId = deviceId.ToString();
                return strDeviceId;
            }
        }
    }
}
