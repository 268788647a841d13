using System;
using System.Configuration;

namespace Utility.Extensions
{
    public static class AppSettingsExtensions
    {
        /// <summary>
        /// Excess a box may hold, as a percentage of its expected quantity, before it is rechecked.
        /// </summary>
        public static int GetPorcExcesso()
        {
            return Convert.ToInt32(ConfigurationManager.AppSettings["PorcExcesso"]);
        }
    }
}
