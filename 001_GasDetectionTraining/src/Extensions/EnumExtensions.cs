using System;
using GasDetectionTraining.Resources.Translations;

namespace GasDetectionTraining.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The translation whose key is the enum's full type name and the value's name, e.g.
        /// GasDetectionTraining.Business.Domain.Gas.CO; the name itself where there is none.
        /// </summary>
        public static string LocalizedString(this Enum value)
        {
            return Translation.ResourceManager.GetString($"{value.GetType().FullName}.{value}", Translation.Culture)
                ?? value.ToString();
        }
    }
}
