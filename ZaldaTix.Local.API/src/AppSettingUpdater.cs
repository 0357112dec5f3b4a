/*
 * Persists setting changes by handing SettingHelper.AddOrUpdateAppSetting an anonymous object
 * whose top-level property names the settings section. For example, SetDataSyncEnable(false)
 * passes { DataSync = { Enable = false } }, and Update(setting) for a CloudApiSetting passes it
 * under CloudApi. How the object is merged into the file is left to SettingHelper.
 */
using ZaldaTix.Local.Common;
using ZaldaTix.Shared.API;

namespace ZaldaTix.Local.API
{
    /// <summary>
    /// Writes settings back into the program's appsettings.json; the configuration reloads on change.
    /// </summary>
    public static class AppSettingUpdater
    {
        public static void Update(CloudApiSetting setting) => SettingHelper.AddOrUpdateAppSetting(new { CloudApi = setting });

        public static void Update(DataStreamSetting setting) => SettingHelper.AddOrUpdateAppSetting(new { DataStream = setting });

        public static void Update(TenantIdentifierSetting setting) => SettingHelper.AddOrUpdateAppSetting(new { TenantIdentifier = setting });

        public static void UpdateDataStatus(DataImportStatus status) => SettingHelper.AddOrUpdateAppSetting(new { DataImportStatus = status });

        public static void SetDataSyncEnable(bool value) => SettingHelper.AddOrUpdateAppSetting(new { DataSync = new { Enable = value } });

        public static void SetDataMessageEnable(bool value) => SettingHelper.AddOrUpdateAppSetting(new { MessageQueue = new { Enable = value } });
    }
}
