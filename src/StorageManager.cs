/*
 * Handles storage-device selection and saving or loading settings, as a state machine that Update
 * polls each frame. While saving is wanted and there is no device, it opens the device selector
 * once. When the selector completes, it keeps the chosen device, or turns saving off if none was
 * returned. With a connected device it serves one pending request per call, in this order:
 * settings save, settings load, highscore save, highscore load. Highscore requests are only passed
 * on as flags to HighscoreComponent. Settings are stored as XML-serialized SettingsData in one
 * container file.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System;
namespace Paipa
{
    public static class StorageManager
    {
        /// <summary>
        /// SaveSettings always clears this; LoadSettings clears it only after reading a file
        /// successfully.
        /// </summary>
        public static bool OperationPending;
        /// <summary>
        /// Becomes false when the selector returns no device or the device disconnects. Update then
        /// does nothing until Initialize sets it back to true.
        /// </summary>
        public static bool UserWantsSaving = true;
        public static StorageDevice StorageDevice;
        public static bool RequestSaveSettings;
        public static bool RequestLoadSettings;
        public static bool HighscoreSaveRequested;
        public static bool HighscoreLoadRequested;
        /// <summary>
        /// Non-null while a selector call is outstanding, which stops the selector from being
        /// opened a second time.
        /// </summary>
        public static IAsyncResult DeviceAsyncResult = null;

        public static void Initialize()
        {
            StorageDevice = null;
            UserWantsSaving = true;
        }

        public static void Update(GameTime gameTime)
        {
            if (UserWantsSaving) {
                if (StorageDevice == null) {
                    if (DeviceAsyncResult == null) {
                        // The IsVisible check and the catch together handle the Guide already
                        // being up. If opening fails, DeviceAsyncResult stays null and the next
                        // call tries again.
                        if (!Guide.IsVisible) {
                            try {
                                DeviceAsyncResult =
                                        Guide.BeginShowStorageDeviceSelector(null, null);
                            } catch (GuideAlreadyVisibleException e) {
                                System.Diagnostics.Trace.WriteLine(
                                        String.Format("{0}", e.Message));
                            }
                        }
                    } else if (DeviceAsyncResult.IsCompleted) {
                        try {
                            // Any exception here is only traced; StorageDevice then stays null and
                            // saving is switched off just below.
                            StorageDevice = Guide.EndShowStorageDeviceSelector(DeviceAsyncResult);
                        } catch (Exception e) {
                            System.Diagnostics.Trace.WriteLine(
                                        String.Format("{0}", e.Message));
                        }
                        DeviceAsyncResult = null;
                        if (StorageDevice == null) {
                            UserWantsSaving = false;
                            return;
                        }
                    }
                } else if (StorageDevice.IsConnected) {
                    // Each call handles one request. If a save and a load are both pending, the
                    // save runs now and the load waits for the next Update.
                    if (RequestSaveSettings) {
                        SaveSettings();
                        RequestSaveSettings = false;
                        return;
                    } else if (RequestLoadSettings) {
                        LoadSettings();
                        RequestLoadSettings = false;
                        return;
                    } else if (HighscoreSaveRequested) {
                        HighscoreComponent.Global.saveSoon_ = true;
                        HighscoreSaveRequested = false;
                        return;
                    } else if (HighscoreLoadRequested) {
                        HighscoreComponent.Global.userWantsToLoad_ = true;
                        HighscoreLoadRequested = false;
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Overwrites settings.sav with the current volume, tutorial and vibration values. Errors
        /// are traced and swallowed, and the container is disposed in finally. OperationPending is
        /// cleared whether or not the write succeeded. StorageDevice must be non-null.
        /// </summary>
        public static void SaveSettings()
        {
            StorageContainer container = StorageDevice.OpenContainer("PaipaStorage");
            string filename = Path.Combine(container.Path, "settings.sav");
            FileStream file = null;
            try {
                // FileMode.Create truncates any existing file, so the old settings are replaced,
                // not appended to.
                file = File.Open(filename, FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
                SettingsData data = new SettingsData();
                data.SfxVolume = AudioManager.SfxVolume;
                data.AmbientVolume = AudioManager.AmbientVolume;
                data.ShowTutorial = Tutorial.ShowTutorial;
                data.UseVibration = InputManager.UseVibration;

                serializer.Serialize(file, data);
            } catch (Exception e) {
                System.Diagnostics.Trace.WriteLine(
                            String.Format("{0}", e.Message));
            } finally {
                if (file != null) file.Close();
                container.Dispose();
            }

            OperationPending = false;
        }

        public static void LoadSettings()
        {
            StorageContainer container = StorageDevice.OpenContainer("PaipaStorage");
            string filename = Path.Combine(container.Path, "settings.sav");
            // With no settings file, or one that can't be read, current values stay as they are
            // and OperationPending is left unchanged.
            FileStream file = null;
            try {
                if (File.Exists(filename)) {
                    file = File.Open(filename, FileMode.Open);
                    XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
                    SettingsData data = (SettingsData)serializer.Deserialize(file);
                    // Volumes are applied through AudioManager's setters, while SaveSettings reads
                    // the values straight from its fields.
                    AudioManager.SetAmbientVolume(data.AmbientVolume);
                    AudioManager.SetSfxVolume(data.SfxVolume);
                    Tutorial.ShowTutorial = data.ShowTutorial;
                    InputManager.UseVibration = data.UseVibration;
                    OperationPending = false;
                }
            } catch (Exception e) {
                System.Diagnostics.Trace.WriteLine(
                            String.Format("{0}", e.Message));
            } finally {
                if (file != null) file.Close();
                container.Dispose();
            }
        }

        /// <summary>
        /// Has the signature of an event handler. If the selected device is no longer connected, it
        /// drops the device and turns saving off, so Update neither reopens the selector nor serves
        /// requests until Initialize runs again.
        /// </summary>
        public static void StorageDevice_Changed(object sender, EventArgs e)
        {
            if (StorageDevice != null) {
                if (!StorageDevice.IsConnected) {
                    StorageDevice = null;
                    UserWantsSaving = false;
                }
            }
        }
    }
}
