/*
 * Reads and writes persisted app settings as strings through the settings plugin's current store,
 * and each property is bound to its own fixed key. A getter returns an empty string when its key
 * has never been written, so callers get "" rather than null for unset values. Every setting is
 * kept as a string, so callers must convert any value they treat as a number or switch. The file
 * also declares a small struct that pairs a time with a numeric difference.
 */
using System;
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace BookStore.Utility
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// This is the shared fallback for every getter, so an unwritten key reads back as an empty
        /// string.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

        #region Setting Constants

        /// <summary>
        /// The key strings are what the store actually holds. Renaming a property is harmless, but
        /// changing a key string leaves values saved under the old key unreachable.
        /// </summary>
        private const string LastUsedStudentIDSettingsKey = "last_parentid_key";

        private const string LastUsedStudentMaskSettingsKey = "last_mask_key";

        private const string LastUsedStudentEmailSettingsKey = "last_email_key";

        private const string LastShareURLSettingsKey = "last_shreurl_key";

        private const string LastUsedStudentNameSettingsKey = "last_parentname_key";

        private const string LastIsNewNotificationExistSettingsKey = "last_IsNotificationExist_key";

        private const string LastUsedIsVisitorSettingsKey = "last_IsVisitor_key";

        private const string LastUsedSwearSettingsKey = "last_IsSwear_key";

        private const string LastUsedHqualitySettingKey = "last_Hquality_key";

        private const string LastUsedDarkSettingsKey = "last_IsDark_key";

        private const string LastUsedAutoModeSettingsKey = "last_AutoMode_key";

        #endregion


        /// <summary>
        /// The store is resolved on every access rather than cached, so each getter and setter uses
        /// whatever CrossSettings.Current returns at that moment.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        #region Setting Properties

        public static string LastUsedStudentID
        {
            get => AppSettings.GetValueOrDefault(LastUsedStudentIDSettingsKey, SettingsDefault);
            // AddOrUpdateValue overwrites any earlier value for the key, and every property below
            // follows the same get and set pattern.
            set => AppSettings.AddOrUpdateValue(LastUsedStudentIDSettingsKey, value);
        }
        public static string LastUsedStudentName
        {
            get => AppSettings.GetValueOrDefault(LastUsedStudentNameSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedStudentNameSettingsKey, value);
        }

        public static string LastUsedIsNotificationExist
        {
            get => AppSettings.GetValueOrDefault(LastIsNewNotificationExistSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastIsNewNotificationExistSettingsKey, value);
        }

        public static string LastUsedStudentEmail
        {
            get => AppSettings.GetValueOrDefault(LastUsedStudentEmailSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedStudentEmailSettingsKey, value);
        }
        public static string LastUsedStudentMask
        {
            get => AppSettings.GetValueOrDefault(LastUsedStudentMaskSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedStudentMaskSettingsKey, value);
        }
        public static string LastUsedIsVisitor
        {
            get => AppSettings.GetValueOrDefault(LastUsedIsVisitorSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedIsVisitorSettingsKey, value);
        }

        public static string LastUsedSwear
        {
            get => AppSettings.GetValueOrDefault(LastUsedSwearSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedSwearSettingsKey, value);
        }

        public static string LastUsedHquality
        {
            get => AppSettings.GetValueOrDefault(LastUsedHqualitySettingKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedHqualitySettingKey, value);
        }

        public static string LastUsedDark
        {
            get => AppSettings.GetValueOrDefault(LastUsedDarkSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedDarkSettingsKey, value);
        }

        public static string LastAutoMode
        {
            get => AppSettings.GetValueOrDefault(LastUsedAutoModeSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastUsedAutoModeSettingsKey, value);
        }

        public static string LastShareURl
        {
            get => AppSettings.GetValueOrDefault(LastShareURLSettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(LastShareURLSettingsKey, value);
        }

        #endregion
    }

    /// <summary>
    /// Holds a timestamp and a double. As a struct it is copied on assignment, so changing a copy's
    /// Time or Diff leaves the original unchanged.
    /// </summary>
    public struct TimeDiffItem
    {
        public DateTime Time { get; set; }

        public double Diff { get; set; }
    }
}
