namespace FSUIPCWebSocketServer.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono writes every user-scoped value that was not assigned in this process as empty, so
        /// each one is assigned its own value before saving.
        /// </summary>
        public override void Save()
        {
            foreach (System.Configuration.SettingsProperty property in Properties)
            {
                if (property.Attributes[typeof(System.Configuration.UserScopedSettingAttribute)] != null)
                {
                    this[property.Name] = this[property.Name];
                }
            }
            base.Save();
        }
    }
}
