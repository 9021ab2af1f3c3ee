/*
 * Switches the application configuration file for the lifetime of a using block, and restores the
 * previous file on Dispose.
 */
namespace Bradeto
{
    public class TemporaryConfigurationFile : System.IDisposable
    {
        /// <summary>
        /// This field initializer runs before the constructor body, so the old path is captured
        /// before the switch.
        /// </summary>
        string _oldConfig = ConfigurationFile.CurrentFile;

        public TemporaryConfigurationFile(string aFileName)
        {            
            ConfigurationFile.CurrentFile = aFileName;
        }

        public void Dispose()
        {
            ConfigurationFile.CurrentFile = this._oldConfig;
        }
    }
}
