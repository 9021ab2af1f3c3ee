/*
 * Switches the current AppDomain's application configuration file at runtime. The getter reads the
 * APP_CONFIG_FILE AppDomain data. The setter stores the new path there, then uses reflection on
 * private members of ConfigurationManager to reset its initialization state and discard its cached
 * configuration system, so the next configuration read loads the new file. The reflection step is
 * attempted only when the System.Configuration assembly version is exactly 2.0.0.0.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace Bradeto
{
    public class ConfigurationFile
    {
        /// <summary>
        /// Evaluated once, when the type is first used; any other version string makes every switch
        /// attempt throw.
        /// </summary>
        static bool _RecognizedLibVersion = (Assembly.GetAssembly(typeof(ConfigurationManager)).GetName().Version.ToString().CompareTo("2.0.0.0") == 0);
        public static string CurrentFile
        {
            get
            {
                return AppDomain.CurrentDomain.GetData("APP_CONFIG_FILE").ToString();
            }
            set
            {
                // Assigning the path already in use does nothing, so the loaded configuration is
                // kept.
                if (ConfigurationFile.CurrentFile != value)
                {
                    try
                    {
                        if (_RecognizedLibVersion)
                        {
                            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", value);
                            Type t = typeof(ConfigurationManager).GetNestedType("InitState", BindingFlags.NonPublic);
                            if (t == null)
                            {
                                throw new Exception("InitState class not found");
                            }
                            FieldInfo[] infos = t.GetFields();
                            if (infos == null)
                            {
                                throw new Exception("IniState class has no fields");
                            }
                            FieldInfo stateInfo = typeof(ConfigurationManager).GetField("s_initState", BindingFlags.NonPublic | BindingFlags.Static);
                            if (stateInfo == null)
                            {
                                throw new Exception("s_initState field not found");
                            }
                            FieldInfo configSystemInfo = typeof(ConfigurationManager).GetField("s_configSystem", BindingFlags.NonPublic | BindingFlags.Static);
                            if (configSystemInfo == null)
                            {
                                throw new Exception("s_configSystem field not found");
                            }
                            // Puts the value of the second field returned by the nested type's
                            // GetFields into s_initState, and clears s_configSystem so that
                            // ConfigurationManager builds a new one on its next access.
                            stateInfo.SetValue(null, infos[1].GetValue(null));
                            configSystemInfo.SetValue(null, null);
                        }
                        else
                        {
                            throw new Exception("Requires version 2.0.0.0");
                        }
                    }
                    catch (Exception e)
                    {
                        // Every failure, including the explicit throws above, is rethrown with the
                        // target path in the message and the original exception as the inner
                        // exception.
                        throw new Exception(string.Format("ERR-xxxxx Can't switch the Application Configuration File to {0}", value), e);
                    }
                }
            }
        }
    }
}
